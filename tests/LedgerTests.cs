/*
 * Drives the app with scripted taps and waits through Do, then checks the credit balance in
 * several places at once: the on-screen labels, Device (the record the backend keeps for this
 * device) and the saved prefs or files. Each test starts from Registered, which the asserts show
 * leaves 20 credits, so a save (5) leaves 15 and an add (10) leaves 10. Nothing is charged, saved
 * or written until the server answers. A short balance shakes the counter, a refused spend leaves
 * both sides unchanged, and being offline opens a dialog instead.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 6, 7 and 16: saving and adding characters for credits, and the credits ledger they go through.
public class LedgerTests : AppTest
{
    /// <summary>
    /// Reads the balance label straight off the MoneySystem component on MoneyHelper rather than
    /// through a scene path.
    /// </summary>
    static string Balance => Get<MoneySystem>("MoneyHelper").pointText.text;

    [Fact]
    public void SavingCostsFiveCreditsOnTheAppAndTheServer()
    {
        Registered();
        Do("click CHR2", "click CustomizeButton", "click Hat", "click SaveButton");
        // The confirm prompt shows the cost in red markup, and nothing is spent until YesButton is
        // pressed.
        Assert.Equal("<color=#ff0000>-5</color> credits are you sure?", TextOf("ConfirmBox/Message"));

        // The one-second wait gives the server round trip time to finish before the asserts run.
        Do("click YesButton", "wait 1");

        // 20 credits from registration minus 5 for the save leaves 15 on both the top bar and the
        // helper's second label.
        Assert.Equal(("15", "15"), (TextOf("TopBar/Credits"), Get<MoneySystem>("MoneyHelper").pointText2.text));
        Assert.Equal(15, Device.credits);
        Assert.True(Shown("CharectorSelection/AddButton"));
        Assert.True(File.Exists(Path.Combine(Data, "Assets", "savedGames.gd")));
        // Clearing the in-memory list before Load proves the hat flag is read back from
        // savedGames.gd on disk.
        Charectors.charectors.Clear();
        Charectors.Load();
        // Index 1 is CHR2, and the Hat clicked above is expected in assets slot 0.
        Assert.True(Charectors.charectors[1].assetsList[0]);
    }

    [Fact]
    public void AddingCostsTenCreditsAndListsTheNewCharacter()
    {
        Registered();
        Do("click AddButton");
        Assert.Equal("<color=#ff0000>-10</color> credits are you sure?", TextOf("ConfirmBox/Message"));

        Do("click YesButton", "wait 1");

        Assert.Equal("10", TextOf("TopBar/Credits"));
        Assert.Equal(10, Device.credits);
        // The new character is added after the two starting ones under the name CHR32.
        Assert.Equal(new[] { "CHR", "CHR2", "CHR32" }, Charectors.charectors.Select(c => c.getName()));
        Assert.True(Shown("CHR32"));
        Assert.True(File.Exists(Path.Combine(Data, "Assets", "CHR32_full.png")));
    }

    [Fact]
    public void TooFewCreditsShakeTheBalanceWithNoConfirmOrRequest()
    {
        Registered();
        // Two adds at 10 credits each bring the 20 down to exactly 0.
        Do("click AddButton", "click YesButton", "wait 1", "click AddButton", "click YesButton", "wait 1");
        Assert.Equal(0, Device.credits);

        // At zero the add only shakes the credit counter and opens no confirm box.
        Assert.Contains("* shaken MainCanvas/TopBar/Credits", Do("click AddButton"));
        Assert.False(Shown("ConfirmBox/Message"));

        // The prefs balance (3) and the server balance (20) are set apart, so the refused 5-credit
        // spend shows the check uses the local value and leaves the server's 20 untouched.
        ZPlayerPrefs.SetInt("creadit", 3);
        Device.credits = 20;
        bool? spent = null;
        // The callback writes the outcome into spent; if it never ran, spent stays null and
        // Assert.False fails.
        Get<MoneySystem>("MoneyHelper").AddOrRemoveMoney(ok => spent = ok, 5);
        Do("wait 1");
        Assert.False(spent);
        Assert.Equal(20, Device.credits);
    }

    [Fact]
    public void TheBalanceChangesOnlyOnceTheServerConfirms()
    {
        Registered();
        // The server balance drops to 2, below the 5 a save costs, while the app still shows 20.
        Device.credits = 2;
        Do("click CHR2", "click CustomizeButton", "click SaveButton", "click YesButton", "wait 1");

        // The label and prefs stay at 20 and no save file is written, so a refused spend changes
        // nothing locally.
        Assert.Equal("20", Balance);
        Assert.Equal(20, ZPlayerPrefs.GetInt("creadit"));
        Assert.False(File.Exists(Path.Combine(Data, "Assets", "savedGames.gd")));
        Assert.False(Shown("LoadingBar"));
    }

    [Fact]
    public void SavingOfflineOpensTheInternetDialogAndSpendsNothing()
    {
        Registered();
        Offline();
        // Offline, the confirm leads to the internet dialog instead of a charge.
        Do("click CHR2", "click CustomizeButton", "click SaveButton", "click YesButton");

        Assert.True(Shown("InternetDialog/CloseButton"));
        Assert.Equal(20, Device.credits);
        // The builder's own credits label also stays at 20.
        Assert.Equal("20", TextOf("BuildCanvas/Credits"));
    }
}
