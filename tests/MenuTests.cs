/*
 * UI tests that start the program on a fresh engine through the Play helper, then click named
 * buttons, wait, swipe and step frames, and check the scene, on-screen texts and the static state
 * of the game classes. Every test begins with Play.Start, which resets the engine, the random seed
 * and those statics, so no test depends on the one before. Saved preferences outlive a restart
 * only when the same prefs file path is passed to Start again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void TeamChoiceWrapsRoundDressesTheKitAndIsRememberedAtTheNextStart()
    {
        // The temp file is deleted right after creation, so the first Start opens empty prefs
        // while later Starts with this path reopen what was saved.
        var prefs = Play.TempPrefs();
        Play.Start(prefs);
        Assert.Equal("ALBANIA", Play.Text("TeamName"));
        // Going back from the first team wraps to the last, number 24; two steps forward then pass
        // ALBANIA and land on AUSTRIA, number 2.
        Play.Click("PrevTeam");
        Assert.Equal("WALES", Play.Text("TeamName"));
        Assert.Equal("24/24", Play.Text("TeamNumber"));
        Play.Click("NextTeam");
        Play.Click("NextTeam");
        Assert.Equal("AUSTRIA", Play.Text("TeamName"));
        Assert.Equal("2/24", Play.Text("TeamNumber"));
        var selection = Play.Find<TeamSelection>("TeamSelection");
        Assert.Equal("Austria shirt", selection.tShirt.mainTexture.name);
        Assert.Equal(TeamSelection.currentTeam.flag, selection.teamFlag.sprite);

        // A restart with the same prefs file must bring back the team chosen last.
        Play.Start(prefs);
        Assert.Equal("AUSTRIA", Play.Text("TeamName"));

        // A saved team that is no longer among the teams gives way to the first one.
        PlayerPrefs.SetString("PlayerTeam", "Yugoslavia");
        Play.Start(prefs);
        Assert.Equal("ALBANIA", Play.Text("TeamName"));
    }

    [Fact]
    public void ModeButtonsSetTheModeAndLoadTheGameThroughLoading()
    {
        Play.Start();
        Play.Click("Balls");
        Assert.Equal(GameMode.Balls, MissionManager.gameMode);
        // The mode click is expected to reach the Loading scene within 0.02 seconds.
        Play.Wait(0.02f);
        Assert.Equal("Loading", Play.Scene);
        var bar = Play.Find<Image>("ProgressBar");
        var fills = new System.Collections.Generic.List<float>();
        // Stepping one frame at a time records every fill value until the Game scene replaces
        // Loading.
        while (Play.Scene == "Loading")
        {
            Engine.Step();
            fills.Add(bar.fillAmount);
        }
        Assert.Equal("Game", Play.Scene);
        // Distinct drops frames where the bar did not move, so the fill must rise in exactly three
        // steps: one third, two thirds, full.
        Assert.Equal(new[] { 0.333f, 0.667f, 1f }, fills.Distinct().Select(f => (float)System.Math.Round(f, 3)));
        Assert.Equal(60, Application.targetFrameRate);

        Play.Start();
        Play.Click("Training");
        // Training and then Mission2 select training index 2, whose mission is named "2".
        Play.ToGame("Mission2");
        Assert.Equal(GameMode.Training, MissionManager.gameMode);
        Assert.Equal(2, MissionManager.trainingIndex);
        Assert.Equal("2", Mission.current.name);
    }

    [Fact]
    public void RestartsReloadTheGameNowOrAfterTheirDelayAndAGoalStillCountsOnce()
    {
        Play.Start();
        Play.ToGame("Balls");
        Play.Click("PauseButton");
        Play.Click("RestartButton");
        // Restarting from the pause menu must set the time scale back to 1.
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Play.Shown("MatchPreview"));
        Play.Click("KickOff");
        Play.Shoot(wait: 2);
        Assert.Equal(1, GameManager.Goals);

        // With a 1 second delay the preview is still hidden at 0.9 seconds and shown by 1.1.
        Play.Find<Restart>("GameManager").RestartLevel(1f);
        Play.Wait(0.9f);
        Assert.False(Play.Shown("MatchPreview"));
        Play.Wait(0.2f);
        Assert.True(Play.Shown("MatchPreview"));
        Assert.Equal("Game", Play.Scene);
    }

    [Fact]
    public void ShopShowsPricesRefusesUnpaidPurchasesAndReportsRestore()
    {
        Play.Start();
        Play.Click("OpenShop");
        Assert.Equal("$2.99", Play.Text("Price infinity_energy"));
        var item = Resources.LoadAll<ShopItem>("IAP").First(i => i.id == Scenes.InfinityEnergy);
        bool? result = null;
        // With no approval the purchase reports false and leaves no receipt, and a restore then
        // fails.
        item.Buy(success => result = success);
        Assert.False(result);
        Assert.False(item.HasReceipt);
        Play.Click("Restore");
        Assert.True(Play.Shown("RestoreFailed"));
        Assert.False(Play.Shown("RestoreSucceeded"));

        // Each approval covers one store request, so another is given before the restore.
        UnityPurchasing.ApproveNextForTest();
        item.Buy(success => result = success);
        Assert.True(result);
        Assert.True(item.HasReceipt);
        UnityPurchasing.ApproveNextForTest();
        Play.Click("Restore");
        Assert.True(Play.Shown("RestoreSucceeded"));
        Assert.False(Play.Shown("RestoreFailed"));
    }

    [Fact]
    public void AnAdThatEndsGivesOneMoreChanceAndOneSkippedGivesNothing()
    {
        Play.Start();
        Play.ToGame("OneMiss");
        // A short, slow swipe that must not score; this mode gives one ball, so the game ends with
        // none left.
        Play.Miss();
        Assert.True(Play.Shown("GameOverPanel"));
        Assert.Equal(0, GameManager.Balls);

        Advertisement.nextResult = ShowResult.Skipped;
        Play.Click("Watch");
        Assert.True(Play.Shown("AdFailed"));
        Assert.Equal(0, GameManager.Balls);

        // With no result set, this second click is expected to finish the ad and grant exactly one
        // ball.
        Play.Click("Watch");
        Assert.False(Play.Shown("GameOverPanel"));
        Assert.Equal(1, GameManager.Balls);
        Play.Shoot();
        Assert.Equal(1, GameManager.Goals);
    }

    [Fact]
    public void WatchingIsNotOfferedOnceInfinityEnergyIsOwned()
    {
        Play.Start();
        Play.ToGame("OneMiss");
        Play.Miss();
        var watch = Play.Find<Button>("Watch");
        Assert.True(watch.interactable);
        UnityPurchasing.ApproveNextForTest();
        Resources.LoadAll<ShopItem>("IAP").First(i => i.id == Scenes.InfinityEnergy).Buy(success => { });
        // Raising the energy event by hand makes the game over panel recheck ownership and disable
        // Watch.
        Energy.onValueChanged.Invoke();
        Assert.False(watch.interactable);
    }

    [Fact]
    public void ShareOpensTheSheetWithTheTextTheLinkAndAScreenshot()
    {
        Play.Start();
        Play.Click("Championship");
        Play.Click("StartOriginal");
        Play.Click("ShareResult");
        var sheet = NPBinding.Sharing.lastSheet;
        Assert.StartsWith("Albania plays the championship!\nhttps://", sheet.Text);
        Assert.NotNull(sheet.Image);

        Play.ToGame("TimeTrial");
        Play.Shoot();
        GameManager.EndGame();
        Play.Find<ShareButton>("GameManager").ShareBestScores();
        Assert.StartsWith("My best scores is " + GameManager.GetBestScores(GameMode.TimeTrial) + "!\nhttps://", NPBinding.Sharing.lastSheet.Text);
    }

    [Fact]
    public void PauseStopsTheClockAndResumeRestartsIt()
    {
        Play.Start();
        Play.ToGame("TimeTrial");
        Play.Click("PauseButton");
        // The clock counts down, so one second after resuming it must be about one second lower,
        // within 0.1.
        var time = GameManager.Time;
        Play.Wait(2);
        Assert.Equal(time, GameManager.Time);
        Play.Click("Resume");
        Play.Wait(1);
        Assert.InRange(GameManager.Time, time - 1.1f, time - 0.9f);
    }
}
