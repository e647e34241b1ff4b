/*
 * Runs the app with the platform set to Android and checks the AndroidJavaObject call log, where
 * each entry records a target, a method and its arguments. Each test starts the app, drives it
 * with Do steps and remote settings, and then compares the arguments of the latest matching call
 * with the expected values. Some steps stand in for the native side answering: SendMessage is sent
 * to the objects the helper calls back, such as RootHelper, BackPressHandler, Recorder and
 * Gallery. The activity object captured from the first checkIsReal call is reused as the expected
 * first argument of later calls.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 18: with the platform set to Android, the native helper gets each call with its arguments.
public class AndroidTests : AppTest
{
    // The native helper as the builder, store and gallery ask for it, and as the stage's recorder does.
    const string Helper = "com.cyrarex.mylibrary.Helper.instance", StageHelper = "com.tbc.mylibrary.Helper.instance";

    /// <summary>
    /// Takes the most recent matching call. Enumerable.Last with a predicate throws when nothing
    /// matches, so a call that never happened fails the test.
    /// </summary>
    static object[] Last(string method, string target = Helper) => AndroidJavaObject.calls.Last(c => c.target == target && c.method == method).args;
    /// <summary>
    /// Counts every matching call since start, so an expected count of 1 also fails when the same
    /// call is made twice.
    /// </summary>
    static int Count(string method, string target) => AndroidJavaObject.calls.Count(c => c.target == target && c.method == method);

    /// <summary>
    /// The platform is set only after Host.Start returns, so it applies to everything the Do steps
    /// drive afterwards; the three-second wait lets CongDialog appear before its OK button is
    /// clicked.
    /// </summary>
    void StartOnAndroid()
    {
        Host.Start(Data);
        Application.platform = RuntimePlatform.Android;
        Do("wait 3", "click CongDialog/OkButton");
    }

    [Fact]
    public void TheBuildersNativeCallsCarryTheirArguments()
    {
        // The settings later assertions rely on: the banner opens the promo path, and update true
        // with version 2.0 brings up ForceUpdateDialog.
        RemoteSettings("{\"AppAds\":{\"useAds\":true,\"path\":\"com.example.promo\",\"img\":\"http://ads.example/banner.png\"},\"ForceUpdate\":{\"update\":true,\"version\":\"2.0\"}}");
        StartOnAndroid();
        // The startup check passes the activity first and a data path second; that activity object
        // is the expected first argument of the later builder calls.
        AndroidJavaObject activity = (AndroidJavaObject)Last("checkIsReal")[0];
        Assert.Equal("com.unity3d.player.UnityPlayer.currentActivity", activity.className);
        Assert.Equal("/data/user/0/", Last("checkIsReal")[1]);

        Do("click HelpButton", "click Banner");
        Assert.Equal(new object[] { activity, "makejokeofcreator" }, Last("openYoutubeChannel"));
        Assert.Equal(new object[] { activity, "com.example.promo" }, Last("openAppStore"));
        Do("click ForceUpdateDialog/UpdateButton");
        // The update button opens the app's own package, not the promo path set in remote
        // settings.
        Assert.Equal("com.cyrarex.makejokeofcreator", Last("openAppStore")[1]);
        Get<RootHelper>("RootHelper").checkRoot();
        // The root check passes no arguments at all.
        Assert.Empty(Last("checkRootDevice"));
        // The reply "1" must be stored as Rooted = 1; the reply "false" to onAppIsReal must bring
        // up the fake-app dialog.
        Host.Find("RootHelper").SendMessage("RootedDevice", "1");
        Assert.Equal(1, ZPlayerPrefs.GetInt("Rooted"));
        Host.Find("BackPressHandler").SendMessage("onAppIsReal", "false");
        Assert.True(Shown("FakeAppDialog/ExitButton"));

        // The half-second wait lets the bell's panel open before its two entries are clicked by
        // their text.
        Do("click BellButton", "wait 0.5", "click Watch how to make a clip", "click Try our other app");
        Assert.Equal(new object[] { activity, "dQw4w9WgXcQ" }, Last("watchYoutubeVideo"));
        Assert.Equal(new object[] { activity, "com.example.otherapp" }, Last("openAppStore"));
    }

    [Fact]
    public void TheStageAndGalleryNativeCallsCarryTheClipsPaths()
    {
        StartOnAndroid();
        Do("click EnvironmentButton", "click GoButton", "wait 1");
        // Entering the stage mutes audio through the stage helper exactly once.
        Assert.Equal(1, Count("MuteAudio", StageHelper));
        Do("click RecordButton", "click RecordButton", "wait 1", "click ShareButton", "click EditButton");
        // Single fails unless exactly one mp4 was recorded, searching every session subfolder.
        string session = Directory.GetFiles(Path.Combine(Data, "cache", "sessions"), "*.mp4", SearchOption.AllDirectories).Single();
        // Skip(1) drops the activity, so the list compares only the path and the values after it.
        Assert.Equal(new object[] { session, "all", "Make Joke of Creator", "Joke video", 5 }, Last("shareVideo", StageHelper).Skip(1));
        Assert.Equal(session, Last("editVideo", StageHelper)[1]);
        // Pausing the app is expected to unmute through the stage helper exactly once.
        Host.Find("Recorder").SendMessage("OnApplicationPause", true);
        Assert.Equal(1, Count("UnMuteAudio", StageHelper));

        Do("click HomeButton", "wait 1", "click GalleryButton", "wait 1");
        // Going home and opening the gallery is expected to unmute through the builder's helper,
        // which is a separate target from the stage's.
        Assert.Equal(1, Count("UnMuteAudio", Helper));
        string clip = Directory.GetFiles(Path.Combine(Data, "persistent", "VideoClips")).Single(), name = Path.GetFileName(clip);
        Assert.Equal(244, Get<UnityEngine.UI.RawImage>("vidHolder(Clone)").texture.width);
        Do("click Controls/SaveButton", "click Controls/ShareButton", "click Controls/EditButton");
        Assert.Equal(new object[] { clip, name }, Last("copy"));
        // The gallery's share passes the saved clip and different trailing values from the stage's
        // share.
        Assert.Equal(new object[] { clip, "dd", "Make Joke of Creator", "test", 0 }, Last("shareVideo").Skip(1));
        Assert.Equal(clip, Last("editVideo")[1]);
        Host.Find("Gallery").SendMessage("videoSaved", "Saved to gallery");
        Assert.Equal("Saved to gallery", Last("showToast")[1]);
    }
}
