using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game's rules as the Player meets them: a won race's tier unlock, the intro blocker of each race, the
// races counted, an augment applied only with its price, the window tint and ride height paid for, and the
// save manager's debug panel section.
public class GameRulesTests : GameTest
{
    const string k_marker = "Game/ScreenManager/WorldMapScreen/MapRaceEventElement(Clone)";

    public GameRulesTests()
    {
        RaceController.UseRaceStartMechanic = true;
        CarController.UseBoostFillMechanic = true;
    }

    static void Tap(string path)
    {
        Assert.True(PhoneScreen.Tap(path), "nothing to tap at " + path + "\n" + Show());
        PlayerLoop.RunFrames(30);
    }

    // From the garage's race button, the map's Nth race tile to the race's HUD, waiting for its intro.
    static void RaceFromTheMap(int tile)
    {
        Tap("Game/ScreenManager/CarScreen/RaceButton");
        PlayerLoop.RunFrames(30);
        Tap(k_marker + "#" + tile);
        Tap("RacePopupRaceButton");
        RunUntil(() => HUD.Exists && HUD.Get.IsOpen, 300);
        PlayerLoop.RunFrames(30);
    }

    [Fact]
    public void AWonBossRaceUnlocksTheNextTierOnTheMap()
    {
        StartPlayer();
        PlayerLoop.RunFrames(30);
        Current.SetFlag(Save.Flag.TutorialRaceFinished);
        Current.GetTier(1).LadderRacesWon = 1;
        // A car upgraded to its last stages, which meets the boss's entry criteria and outruns its opponents.
        foreach (Save.CarUpgradeLevelSaveData upgrade in Current.GetCurrentCar().UpgradeLevels.Values)
        {
            upgrade.Level = upgrade.Count;
        }
        RaceFromTheMap(3);
        Assert.Equal(RaceEventType.Boss, RaceController.RaceEventPayload.RaceEventType);

        Tap("race_intro_input_blocker");
        Tap("GasPedal");
        RunUntil(() => Show().Contains("screen ResultScreen"), 3000);
        Assert.Contains("\"1ST\"", Show());
        // The boss race offers its super boost challenge first.
        Tap("ContinueButton");
        Tap("SuperBoostRaceChallengePopup/ExitButton");
        Tap("ConfirmExitButton");
        Tap("ContinueButton");
        RunUntil(() => SceneManager.GetActiveScene().name == "Frontend" && Show().Contains("screen CarScreen"), 300);
        Tap("Game/ScreenManager/CarScreen/RaceButton");
        PlayerLoop.RunFrames(30);

        Assert.True(Current.HasUnlockedTier(2));
        Assert.Equal(0, Current.UnlockedTier);
        Assert.Contains("\"Boss: GT Gina\"", Show());
    }

    [Fact]
    public void ASecondRaceInOneRunStartsFromItsIntroBlocker()
    {
        StartPlayer();
        PlayerLoop.RunFrames(30);
        Current.SetFlag(Save.Flag.TutorialRaceFinished);
        RaceFromTheMap(1);
        Tap("race_intro_input_blocker");
        Tap("GasPedal");
        RunUntil(() => RaceController.Get.PlayerCar.RaceState == CarController.eRaceState.Racing, 360);
        Tap("PauseButton");
        Tap("QuitButton");
        RunUntil(() => SceneManager.GetActiveScene().name == "Frontend" && Show().Contains("screen CarScreen"), 300);

        RaceFromTheMap(1);
        Assert.True(RaceController.Get.RaceWaitingForIntro);
        Assert.Contains("\"TAP TO START\"", Show());
        Tap("race_intro_input_blocker");
        Tap("GasPedal");
        RunUntil(() => RaceController.Get.PlayerCar.RaceState == CarController.eRaceState.Racing, 360);
    }

    [Fact]
    public void AFinishedRaceFromTheMapIsCountedAndTheThirdAsksForARating()
    {
        StartPlayer();
        PlayerLoop.RunFrames(30);
        Current.SetFlag(Save.Flag.TutorialRaceFinished);
        Current.GetTier(1).RacesCompleted = 2;
        RaceFromTheMap(1);
        Tap("race_intro_input_blocker");
        Tap("GasPedal");
        RunUntil(() => Show().Contains("screen ResultScreen"), 3000);
        Tap("ContinueButton");
        RunUntil(() => SceneManager.GetActiveScene().name == "Frontend" && Show().Contains("screen CarScreen"), 300);

        Assert.Equal(3, Current.GetNumRacesCompleted());
        Assert.Contains("\"ENJOYING THE GAME? PLEASE RATE US!\"", Show());
    }

    [Fact]
    public void AnAugmentIsNotAppliedWithoutTheCashForItsInstallPrice()
    {
        StartPlayer();
        PlayerLoop.RunFrames(30);
        Tap("UpgradesButton");
        Current.GetCurrentCar().UpgradeLevels[CarUpgradeType.Intake].Level = 2;
        Current.AddAugment(CarUpgradeType.Intake, Game.Get.CarUpgradesDatabase.Augments[0].ID);
        Current.Cash = 199;
        Tap("IntakeToggle");

        Tap("Augments/SlotList/SlotViewport/SlotContent/SlotRow(Clone)/SlotItem(Clone)/SlotButton#1");
        Assert.Contains("popup AugmentsPopup", Show());
        Assert.Contains("[disabled] Game/ScreenManager/AugmentsPopup", Show());
        Tap("Apply0");

        Assert.Equal(199, Current.Cash);
        Assert.False(Current.GetCurrentCar().UpgradeLevels[CarUpgradeType.Intake].AugmentSlots[1][0].IsValid);
        Assert.False(Current.Augments[CarUpgradeType.Intake][0].InUse);
    }

    [Fact]
    public void AWindowTintIsPaidForAndKeptAfterAReload()
    {
        StartPlayer();
        PlayerLoop.RunFrames(60);
        Tap("CustomiseButton");
        Tap("WindowsTab");
        Tap("WindowsPanel/CustomisationSelector(Clone)/scroll_rect/Viewport/Content/Item(Clone)/item_element_row/element_positions1/CustomisationScrollItemElement(Clone)/toggle");
        Assert.Contains("\"BUY\"", Show());
        Tap("BuyButton");
        Assert.Equal(Save.kInitialCash - 300, Current.Cash);

        Reopen();
        Assert.Equal(Save.kInitialCash - 300, Current.Cash);
        Assert.Equal("Ford_Mustang_Mach1_1971_Window_Dark", Current.GetCurrentCar().Customisation.m_window_colour);
        Assert.Contains("Ford_Mustang_Mach1_1971_Window_Dark", Current.GetCurrentCar().PurchasedCustomisations.m_window_colours);
    }

    [Fact]
    public void TheRaisedRideHeightAloneIsPaidForAndKeptAfterAReload()
    {
        StartPlayer();
        PlayerLoop.RunFrames(60);
        Tap("CustomiseButton");
        Tap("BodyTab");
        Execute("drag BodyPanel/height_slider 300 0");
        // The game animates a ride height change on the wall clock.
        for (int i = 0; i < 400 && !Show().Contains("\"BUY\""); i++)
        {
            PlayerLoop.RunFrames(1);
            Thread.Sleep(5);
        }
        Assert.Contains("\"250\"", Show());
        Tap("BuyButton");
        Assert.Equal(Save.kInitialCash - 250, Current.Cash);

        Reopen();
        Assert.Equal(Save.kInitialCash - 250, Current.Cash);
        Assert.Equal(-0.5f, Current.GetCurrentCar().Customisation.m_front_ride_height, 3);
    }

    [Fact]
    public void TheSaveManagersDebugSectionStepsTheNthNumberByItsButtons()
    {
        StartPlayer();
        PlayerLoop.RunFrames(30);
        Tap("Open Button");
        Tap("SaveManager - static");
        Tap("+1000#2");

        Assert.Equal(Save.kInitialGold + 1000, Current.Gold);
        Assert.Equal(Save.kInitialCash, Current.Cash);
    }

    [Fact]
    public void TheSaveManagersDebugSectionSetsAFlag()
    {
        StartPlayer();
        PlayerLoop.RunFrames(30);
        Tap("Open Button");
        Tap("NotificationsManager - 1 instance");
        Assert.Contains("\"Please set LocalNotificationsEnabled in SaveManager/Flags first!\"", Show());

        Tap("SaveManager - static");
        Tap("Flags");
        Tap("LocalNotificationsEnabled");

        Assert.True(Current.IsFlagSet(Save.Flag.LocalNotificationsEnabled));
        Assert.Contains("gui button \"Send test notification in 10 seconds time\"", Show());
        Assert.DoesNotContain(m_logs, log => log.Contains("No static information to display for static-only debuggable class SaveManager"));
    }
}
