/*
 * Launches the app against the backend and checks what registration leaves on screen. A first
 * launch shows the welcome dialog with the server's 20 credits and a notification count of 3. A
 * relaunch of a known device shows no welcome and takes its balance and watermark from the server.
 * The failure paths check the internet dialog and its retry, the timeout dialog for a failing API
 * path, and the update dialogs for a newer version.
 */
using UnityEngine;
using Xunit;

// Job 3: registering the device with the backend.
public class RegistrationTests : AppTest
{
    [Fact]
    public void ANewDeviceIsWelcomedWithTheServersCredits()
    {
        Launch();
        Do("wait 2");

        Assert.Equal("20", TextOf("CongDialog/Credits"));
        Assert.Equal("20", TextOf("TopBar/Credits"));
        Assert.Equal("3", TextOf("TopBar/NotiCount"));
        Assert.Equal(20, Device.credits);
        // Both the loading bar and the updater must be gone once registration completes.
        Assert.False(Shown("LoadingBar") || Shown("AppUpdater"));
        Do("click CongDialog/OkButton");
        Assert.False(Shown("CongDialog/Credits"));
    }

    [Fact]
    public void AKnownDeviceIsNotWelcomedAgainAndKeepsItsWatermark()
    {
        Launch();
        Do("wait 2");
        // Changing the server record between launches shows that the second start reads credits
        // and watermark from the server.
        Device.credits = 7;
        Device.watermark = "ACME";

        // Restarting on the same data folder makes this a known device.
        Host.Start(Data);
        Do("wait 2");

        Assert.False(Shown("CongDialog/Credits"));
        Assert.Equal("7", TextOf("TopBar/Credits"));
        Assert.Equal("ACME", ZPlayerPrefs.GetString("watermarktextvalue"));
    }

    [Fact]
    public void OfflineTheInternetDialogOpensAndItsRetryRegisters()
    {
        Offline();
        Launch();
        Assert.True(Shown("InternetDialog/RetryButton"));

        Online(Server);
        Do("click InternetDialog/RetryButton", "wait 2");
        Assert.False(Shown("InternetDialog/RetryButton"));
        Assert.Equal("20", TextOf("CongDialog/Credits"));
    }

    [Fact]
    public void AServerFailureOpensTheTimeoutDialog()
    {
        // Remote settings switch the API to another base path, and the test expects the call there
        // to fail.
        RemoteSettings("{\"BaseApi\":{\"use\":true,\"basepath\":\"http://backend.example/api/missing.php\"}}");
        Launch();
        Do("wait 2");

        Assert.True(Shown("ServerTimeoutDialog/OkButton"));
        Assert.False(Shown("CongDialog/Credits"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ANewerVersionOpensTheUpdateDialogsForcedOrNot(bool forced)
    {
        // A server holding 5 credits that reports version 1.5, forced or not.
        Backend newer = ServerWith(5, "1.5", forced);
        try
        {
            Launch();
            Do("wait 2");
            Assert.True(Shown("AppUpdater/UpdateButton"));
            // The updater appears either way, and the forced dialog appears only when forced is
            // true.
            Assert.Equal(forced, Shown("ForceUpdateDialog/UpdateButton"));
        }
        finally
        {
            newer.Stop();
        }
    }
}
