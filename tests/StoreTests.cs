/*
 * Covers the store, opened from the builder or the stage: price labels, a declined purchase, a
 * paid receipt the check refuses, rewarded ads worth 2 credits, retrying a credit after a server
 * failure, and a watermark text costing 50 credits. InStore registers and opens the store with 20
 * credits. Balances are checked in the store, on the top bar and on the server. Tests with their
 * own ServerWith backend stop it in finally.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Ads = UnityEngine.Advertisements.Advertisement;

// Jobs 12, 13 and 14: buying credits, the watermark text, and free credits from a rewarded ad.
public class StoreTests : AppTest
{
    void InStore()
    {
        Registered();
        Do("click StoreButton", "wait 1");
    }

    [Fact]
    public void PricesShowAndADeclinedPurchaseShowsItsReason()
    {
        InStore();
        Assert.Equal(("$0.99", "$3.99"), (TextOf("Buy100/Price"), TextOf("Buy500/Price")));
        Do("click Buy100");
        // Without payNextPurchase the purchase is declined and its reason shown, and the balance
        // stays at 20.
        Assert.Equal("PaymentDeclined", TextOf("FailDialog/Reason"));
        Do("click FailDialog/OkButton");
        Assert.False(Shown("FailDialog/Reason"));
        Assert.Equal(20, Device.credits);
    }

    [Fact]
    public void APaidReceiptIsRefusedByTheReceiptCheck()
    {
        InStore();
        // payNextPurchase makes the next purchase pay so the receipt check is reached; the check
        // refuses it, and no purchase or credit is recorded.
        UnityPurchasing.payNextPurchase = true;
        Do("click Buy500", "wait 1");
        Assert.True(Shown("RootDialog/OkButton"));
        Assert.False(Shown("SuccessDialog/Credits"));
        Assert.Equal((20, 0), (Device.credits, Device.purchases.Count));
    }

    [Fact]
    public void ARewardedAdGivesTwoCreditsAndTheButtonFollowsAdReadiness()
    {
        InStore();
        Do("click FreeCreditButton", "wait 1");
        // The ad's 2 credits raise the balance to 22 in the store, on the top bar and on the
        // server.
        Assert.Equal(("22", "22", 22), (TextOf("StoreCredits"), TextOf("TopBar/Credits"), Device.credits));

        // Toggling ready shows the button and AdLoading following ad readiness within a tenth of a
        // second.
        Ads.ready = false;
        Do("wait 0.1");
        Assert.False(Get<Button>("FreeCreditButton").interactable);
        Assert.True(Shown("AdLoading"));
        Ads.ready = true;
        Do("wait 0.1");
        Assert.True(Get<Button>("FreeCreditButton").interactable);
        Assert.False(Shown("AdLoading"));
    }

    [Fact]
    public void CreditingIsRetriedAfterAServerFailureAndClosingRefreshesTheBalance()
    {
        InStore();
        Offline();
        Do("click FreeCreditButton", "wait 1");
        Assert.True(Shown("RetryDialog/RetryButton"));
        Assert.Equal(20, Device.credits);

        Online(Server);
        Do("click RetryDialog/RetryButton", "wait 1");
        Assert.Equal(("2 credits", 22), (TextOf("SuccessDialog/Credits"), Device.credits));

        // A changed prefs balance shows that closing loads BuildScene alone and reads the balance
        // again.
        ZPlayerPrefs.SetInt("creadit", 42);
        Do("click StoreCanvas/CloseButton");
        Assert.Equal("BuildScene", string.Join("+", Engine.LoadedScenes));
        Assert.Equal("42", TextOf("TopBar/Credits"));
    }

    [Fact]
    public void ClosingTheStoreOnTheStageKeepsAClipThatWaitedForCredit()
    {
        Backend poor = ServerWith(3);
        try
        {
            ToStage();
            // With 3 credits the clip waits for credit; the free ad brings the balance to 5, and
            // closing the store keeps the clip and spends all 5.
            Do("click RecordButton", "click RecordButton", "wait 1", "click NeedCredit/StoreButton", "wait 1", "click FreeCreditButton", "wait 1", "click StoreCanvas/CloseButton", "wait 1");
            Assert.True(Shown("ShareIcons/ShareButton"));
            Assert.Single(Directory.GetFiles(Path.Combine(Data, "persistent", "VideoClips")));
            Assert.Equal(0, poor.devices[SystemInfo.deviceUniqueIdentifier].credits);
        }
        finally
        {
            poor.Stop();
        }
    }

    [Fact]
    public void TheWatermarkTextCostsFiftyCreditsAndShowsOnTheStage()
    {
        Backend rich = ServerWith(60);
        try
        {
            InStore();
            // An empty watermark input is refused by shaking the input field.
            Assert.Contains("* shaken StoreCanvas/WatermarkInput", Do("click WatermarkButton"));
            Do("text WatermarkInput Hello there", "click WatermarkButton");
            Assert.Equal("<color=#ff0000>-50</color> credits are you sure?", TextOf("StoreCanvas/ConfirmBox/Message"));
            Do("click StoreCanvas/ConfirmBox/YesButton", "wait 1");

            Backend.Device device = rich.devices[SystemInfo.deviceUniqueIdentifier];
            // 60 minus 50 leaves 10, and the server stores the text.
            Assert.Equal(("Hello there", 10), (device.watermark, device.credits));
            Assert.Equal(("10", "Hello there"), (TextOf("StoreCredits"), ZPlayerPrefs.GetString("watermarktextvalue")));
            // A second try with only 10 credits shakes the store balance and opens no confirm box.
            Assert.Contains("* shaken StoreCanvas/StoreCredits", Do("click WatermarkButton"));
            Assert.False(Shown("StoreCanvas/ConfirmBox/Message"));

            Do("click StoreCanvas/CloseButton", "click EnvironmentButton", "click GoButton", "wait 1");
            // The stage shows the bought watermark text.
            Assert.Equal("Hello there", Get<TextMesh>("WaterMark").text);
        }
        finally
        {
            rich.Stop();
        }
    }
}
