/*
 * Runs the loading scene and checks how remote settings reach the builder. Each value is copied
 * into prefs under its name with 2 added, and then drives the banner, the API path, and the
 * server-error and update dialogs. The first test steps frames by hand to catch every loading
 * percentage.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Jobs 1 and 2: the loading screen, and the remote configuration it hands to the builder.
public class StartupTests : AppTest
{
    /// <summary>
    /// Ad settings shared by the tests; the copied prefs value must match this text exactly.
    /// </summary>
    const string Promo = "{\"useAds\":true,\"path\":\"com.example.promo\",\"img\":\"http://ads.example/banner.png\"}";

    [Fact]
    public void LoadingCountsUpThenTheBuilderLoadsWithTheRemoteValuesCopied()
    {
        RemoteSettings("{\"AppAds\":" + Promo + ",\"BaseApi\":{\"use\":false,\"basepath\":\"\"},\"ServerError\":false,\"ForceUpdate\":\"\"}");
        Host.Start(Data);
        List<string> shown = new List<string>();
        // Engine.Frame advances one frame at a time, so every loading text is seen before the
        // scene changes.
        while (SceneManager.GetActiveScene().name == "Startup")
        {
            shown.Add(TextOf("LoadingText"));
            Engine.Frame();
        }

        // Distinct drops the repeats across frames; the count rises in steps of 30 up to 90.
        Assert.Equal(new[] { "Loading... 0%", "Loading... 30%", "Loading... 60%", "Loading... 90%" }, shown.Distinct());
        Assert.Equal("BuildScene", SceneManager.GetActiveScene().name);
        Assert.Equal(Promo, ZPlayerPrefs.GetString("AppAds2"));
        Assert.Equal("{\"use\":false,\"basepath\":\"\"}", ZPlayerPrefs.GetString("BaseApi2"));
        // ServerError false is stored as its C# text, False.
        Assert.Equal("False", ZPlayerPrefs.GetString("ServerError2"));
        // An empty ForceUpdate is copied as an empty string; the default unset would mean it was
        // never written.
        Assert.Equal("", ZPlayerPrefs.GetString("ForceUpdate2", "unset"));
    }

    [Fact]
    public void RemoteValuesShowTheBannerPointTheApiAndOpenTheirDialogs()
    {
        RemoteSettings("{\"AppAds\":" + Promo + ",\"BaseApi\":{\"use\":true,\"basepath\":\"http://backend.example/api/index.php\"},\"ServerError\":true,\"ForceUpdate\":{\"update\":true,\"version\":\"1.0.1\"}}");
        Launch();
        Do("wait 1");

        // With ads in use the banner is placed at (-125, 30).
        Assert.Equal(new Vector2(-125f, 30), ((RectTransform)Host.Find("Banner").transform).anchoredPosition);
        // With use set to true, the basepath is stored as the forced server URL.
        Assert.Equal("http://backend.example/api/index.php", ZPlayerPrefs.GetString(BackPressHandler.Constants.FORCE_SERVER_URL));
        Assert.True(Shown("ServerErrorDialog/ExitButton"));
        // Here update true with 1.0.1 opens the force-update dialog, while in the next test update
        // true with 1.0 does not, so the version decides.
        Assert.True(Shown("ForceUpdateDialog/UpdateButton"));
    }

    [Fact]
    public void ValuesNotInUseHideTheBannerClearTheApiAndAskForNoUpdate()
    {
        // An old URL is stored before launch, so the test can show that use false clears it.
        ZPlayerPrefsBefore(BackPressHandler.Constants.FORCE_SERVER_URL, "http://old.example/api");
        RemoteSettings("{\"AppAds\":{\"useAds\":false},\"BaseApi\":{\"use\":false},\"ForceUpdate\":{\"update\":true,\"version\":\"1.0\"}}");
        Launch();

        Assert.False(Shown("Banner"));
        // The key is set to an empty string rather than removed; unset would mean it is gone.
        Assert.Equal("", ZPlayerPrefs.GetString(BackPressHandler.Constants.FORCE_SERVER_URL, "unset"));
        Assert.False(Shown("ServerErrorDialog/ExitButton"));
        Assert.False(Shown("ForceUpdateDialog/UpdateButton"));
    }

    void ZPlayerPrefsBefore(string key, string value)
    {
        // Resets the engine on the data folder before writing, so the value is in place when
        // Launch starts.
        Engine.Reset(Data);
        ZPlayerPrefs.SetString(key, value);
    }
}
