/*
 * Opens the notification panel from the bell and follows three notifications through listing,
 * opening, marking read and the empty state, reading the rows straight from the panel's Content
 * children. The count badge on the top bar drops with each read, and it pulses while a count is
 * waiting.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 15: the notification panel.
public class NotificationTests : AppTest
{
    /// <summary>
    /// Each child of Content is one row whose Text child holds the title, so the array follows
    /// on-screen order.
    /// </summary>
    static string[] Rows() => Host.Find("NotificationPanel/Content").transform.Cast<Transform>().Select(t => t.Find("Text").GetComponent<Text>().text).ToArray();

    [Fact]
    public void NotificationsAreListedOpenedMarkedReadAndClosed()
    {
        Registered();
        Do("click BellButton", "wait 0.5");

        // After the half-second slide the panel sits at y 500.
        Assert.Equal(new Vector2(0, 500), ((RectTransform)Host.Find("NotificationPanel").transform).anchoredPosition);
        Assert.Equal(new[] { "New backdrops are here", "Watch how to make a clip", "Try our other app" }, Rows());
        Assert.Equal(new[] { "\uF05A", "\uF167", "\uF358" }, Host.Find("NotificationPanel/Content").transform.Cast<Transform>().Select(t => t.Find("Icon").GetComponent<Text>().text));

        // Opening a row records its id, 2, in Device.read, removes the row and lowers the badge
        // from 3 to 2.
        Do("click Watch how to make a clip", "wait 1");
        Assert.Contains("2", Device.read);
        Assert.Equal(new[] { "New backdrops are here", "Try our other app" }, Rows());
        Assert.Equal("2", TextOf("TopBar/NotiCount"));
        Assert.False(Shown("NotFound"));

        // Once all three are read the NotFound placeholder shows and the badge reads 0.
        Do("click New backdrops are here", "click Try our other app", "wait 1");
        Assert.True(Shown("NotFound"));
        Assert.Equal("0", TextOf("TopBar/NotiCount"));

        Do("click BackLayer", "wait 0.5");
        Assert.False(Shown("NotificationPanel/BackLayer"));
        // Closing slides the panel back to y -600 and removes its rows, so reopening builds them
        // again and, with all read, shows NotFound.
        Assert.Equal(new Vector2(0, -600), ((RectTransform)Get<RootHelper>("RootHelper").notifiPanel.transform).anchoredPosition);
        Assert.Equal(0, Get<RootHelper>("RootHelper").notifiPanel.transform.Find("Content").childCount);

        Do("click BellButton", "wait 0.5");
        Assert.True(Shown("NotFound"));
    }

    [Fact]
    public void TheCountPulsesWhileNotificationsWait()
    {
        Launch();
        Do("wait 2");
        // The count is put into prefs and reqNotiC is sent as a message, so the badge refreshes
        // from that value.
        ZPlayerPrefs.SetInt("notificationIdCount", 4);
        Host.Find("RootHelper").SendMessage("reqNotiC", null);
        Do("wait 0.3");
        Assert.Equal("4", TextOf("TopBar/NotiCount"));
        // A scale above 1.05 shows the badge is mid-pulse.
        Assert.True(Host.Find("TopBar/NotiCount").transform.localScale.x > 1.05f);
    }
}
