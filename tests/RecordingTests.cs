/*
 * Records a clip on the stage and checks when it is kept. Stopping a recording charges 5 credits
 * and writes one video and one image under persistent storage; Kept lists those files. When the
 * charge cannot be made, through too few credits or no connection, nothing is written until a
 * retry or the store succeeds. Each test starts with ToStage, and a server made by ServerWith is
 * stopped in finally even when an assert fails.
 */
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Job 10: recording a clip on the stage, kept for 5 credits.
public class RecordingTests : AppTest
{
    /// <summary>
    /// Returns an empty array when the folder was never created, so Assert.Empty holds before any
    /// clip is kept.
    /// </summary>
    string[] Kept(string folder)
    {
        string path = Path.Combine(Data, "persistent", folder);
        return Directory.Exists(path) ? Directory.GetFiles(path) : new string[0];
    }

    [Fact]
    public void ARecordingIsTimedPausedStoppedAndKeptForFiveCredits()
    {
        ToStage();
        Do("click RecordButton");
        // Starting a recording swaps both buttons to their active icons; the glyph codes are
        // compared as they are.
        Assert.Equal(("\uF04D", "\uF04C"), (TextOf("RecordButton/Icon"), TextOf("PauseButton/Icon")));
        // A real sleep of just over a second lets the timer pass one whole second.
        Thread.Sleep(1100);
        Do("click PauseButton");
        // Pausing freezes the timer at 00:00:01 and changes the pause icon again.
        Assert.Equal(("00:00:01", "\uF04B"), (TextOf("Timer"), TextOf("PauseButton/Icon")));
        Assert.True(Everyplay.IsPaused);

        Do("click PauseButton", "click RecordButton", "wait 1");

        Assert.False(Everyplay.IsRecording);
        Assert.Equal("\uF111", TextOf("RecordButton/Icon"));
        // The share dialog gets a thumbnail 244 pixels wide and slides to the origin.
        Assert.Equal(244, Get<RawImage>("ShareDialog/Thumbnail").texture.width);
        Assert.Equal(Vector2.zero, ((RectTransform)Host.Find("ShareDialog").transform).anchoredPosition);
        // 20 minus the 5 for keeping the clip leaves 15.
        Assert.Equal(("15", 15), (TextOf("StageCanvas/Credits"), Device.credits));
        Assert.Single(Kept("VideoClips"));
        Assert.Single(Kept("imageClips"));
        Assert.True(Shown("ShareIcons/ShareButton"));
        Assert.False(Shown("NeedCredit/RetrySaveButton"));
    }

    [Fact]
    public void BelowFiveCreditsTheNeedCreditPanelShowsAndNothingIsKept()
    {
        Backend poor = ServerWith(3);
        try
        {
            ToStage();
            // RetrySaveButton is clicked to show that a retry still fails while the balance is 3.
            Do("click RecordButton", "click RecordButton", "wait 1", "click RetrySaveButton");
            Assert.True(Shown("NeedCredit/RetrySaveButton"));
            Assert.False(Shown("ShareIcons/ShareButton"));
            Assert.Empty(Kept("VideoClips"));
            // The server balance stays at 3, so the failed keep charges nothing.
            Assert.Equal(3, poor.devices[SystemInfo.deviceUniqueIdentifier].credits);
        }
        finally
        {
            poor.Stop();
        }
    }

    [Fact]
    public void OfflineTheSaveIsRetriedOnceTheInternetIsBack()
    {
        ToStage();
        Offline();
        Do("click RecordButton", "click RecordButton", "wait 1");
        Assert.True(Shown("StageCanvas/InternetDialog/RetryButton"));
        Assert.Empty(Kept("VideoClips"));

        // Once back online the retry keeps the clip and charges 5, leaving 15.
        Online(Server);
        Do("click InternetDialog/RetryButton", "wait 1");
        Assert.Single(Kept("VideoClips"));
        Assert.Equal(15, Device.credits);
    }

    [Fact]
    public void TheShareDialogPlaysSharesAndClosesAndHomeStopsTheRecording()
    {
        ToStage();
        string told = Do("click RecordButton", "click RecordButton", "wait 1", "click PlayButton", "click ShareButton");
        // Do returns a log of what happened, and the play and share steps are checked through its
        // lines.
        Assert.Contains("* recorder plays the last recording\n* recorder shows the share sheet", told);
        Do("click CloseButton", "wait 1");
        Assert.False(Shown("ShareDialog/PlayButton"));

        // Going home in mid-recording stops the recorder and returns to BuildScene.
        Do("click RecordButton", "click HomeButton", "wait 1");
        Assert.False(Everyplay.IsRecording);
        Assert.Equal("BuildScene", SceneManager.GetActiveScene().name);
    }
}
