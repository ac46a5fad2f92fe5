using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Upgrades and augments, from the Player's start: the garage's upgrade button opens the upgrade
// screen, whose upgrade button starts, or skips with gold, the shown type's next stage; its slots take augments.
public class UpgradeTests : GameTest
{
    static Save.CarUpgradeLevelSaveData Intake { get { return Current.GetCurrentCar().UpgradeLevels[CarUpgradeType.Intake]; } }

    static void OpenUpgrades()
    {
        StartPlayer();
        PlayerLoop.RunFrames(30);
        Execute("tap UpgradesButton");
    }

    // The app closes after the save had its second to autosave, and opens again on the same phone, later: the
    // game's button debounce, which outlives the engine's clock, lets a tap through again.
    static void Restart()
    {
        PlayerLoop.RunFrames(70);
        float closed = Time.unscaledTime;
        Commands.Execute("quit", TextWriter.Null);
        string folder = PlayerLoop.PersistentDataPath;
        PlayerLoop.Reset();
        PlayerLoop.PersistentDataPath = folder;
        StartPlayer();
        while (Time.unscaledTime < closed)
        {
            PlayerLoop.RunFrames(30);
        }
    }

    [Fact]
    public void AnUpgradeStartedWithTheCashSpendsItAndRaisesTheLevel()
    {
        OpenUpgrades();
        Assert.Contains("overlay UpgradeScreenTutorialOverlay", Show());
        Assert.Contains("\"Tap UPGRADE to upgrade your car.\"", Show());

        // The tutorial's upgrade needs no confirmation.
        Execute("tap UpgradeButton");
        Assert.Equal(Save.kInitialCash - 500, Current.Cash);
        Assert.Equal(1, Intake.Level);
        Assert.False(Intake.DeliveringNextLevel);
        Assert.True(Current.IsFlagSet(Save.Flag.TutorialUpgradeCar));
        Assert.Contains("\"10 PP\"", Show());
        Assert.Contains("\"Great! Now go back to the garage.\"", Show());

        Execute("tap ExhaustToggle");
        Assert.Contains("\"EXHAUST\"", Show());
        Execute("tap UpgradeButton");
        Assert.Equal(Save.kInitialCash - 500, Current.Cash);
        Execute("tap ConfirmButton");
        Assert.Equal(0, Current.Cash);
        Assert.Equal(1, Current.GetCurrentCar().UpgradeLevels[CarUpgradeType.Exhaust].Level);
        Assert.Empty(m_errors);
    }

    [Fact]
    public void AnUpgradeWithoutTheCashIsNotStarted()
    {
        OpenUpgrades();
        Current.Cash = 499;

        Execute("tap UpgradeButton");
        Assert.Contains("\"Insufficient funds!\"", Show());
        Assert.Equal(499, Current.Cash);
        Assert.Equal(0, Intake.Level);
    }

    [Fact]
    public void ADeliveringUpgradeCountsDownIsSkippedWithGoldOrArrivesWhenDue()
    {
        StartPlayer();
        PlayerLoop.RunFrames(30);
        // Saved while two upgrades were delivering: the intake's for an hour more, the exhaust's due already.
        Intake.DeliveringNextLevel = true;
        Intake.FinishDeliveryTime = DateTime.UtcNow.AddHours(1).ToUnixTimestamp();
        Save.CarUpgradeLevelSaveData exhaust = Current.GetCurrentCar().UpgradeLevels[CarUpgradeType.Exhaust];
        exhaust.DeliveringNextLevel = true;
        exhaust.FinishDeliveryTime = DateTime.UtcNow.AddSeconds(-1).ToUnixTimestamp();
        Restart();

        exhaust = Current.GetCurrentCar().UpgradeLevels[CarUpgradeType.Exhaust];
        Assert.False(exhaust.DeliveringNextLevel);
        Assert.Equal(1, exhaust.Level);

        Execute("tap UpgradesButton");
        Assert.Matches(new Regex("\"0:59:[0-9]+\""), Show());
        Execute("tap UpgradeButton");
        Assert.DoesNotContain("PurchaseConfirmationPopup", Show());

        Current.Gold = 7;
        Execute("tap UpgradeButton");
        Execute("tap ConfirmButton");
        Assert.Equal(2, Current.Gold);
        Assert.Equal(1, Intake.Level);
        Assert.False(Intake.DeliveringNextLevel);
        Assert.Equal(Save.kInitialCash, Current.Cash);

        // The panel's countdown stops: the level-up is told at most once more, not each second.
        int levelUps = 0;
        EventRouter.Global.Subscribe(() => levelUps++, GameEventCode.Upgrades_StageLevelUp);
        for (int i = 0; i < 3; i++)
        {
            System.Threading.Thread.Sleep(1100);
            PlayerLoop.RunFrames(2);
        }
        Assert.InRange(levelUps, 0, 1);
        Assert.Empty(m_errors);
    }

    [Fact]
    public void AnAugmentAppliedToASlotIsKeptInTheSaveAndRemoved()
    {
        OpenUpgrades();
        const string slot = "Augments/SlotList/SlotViewport/SlotContent/SlotRow(Clone)/SlotItem(Clone)/SlotButton";
        Assert.DoesNotContain("SlotButton", Show());

        // The intake's second stage has the slot.
        Current.Cash = 1700;
        Execute("tap UpgradeButton");
        Execute("tap UpgradeButton");
        Execute("tap ConfirmButton");
        Assert.Equal(2, Intake.Level);
        Current.AddAugment(CarUpgradeType.Intake, Game.Get.CarUpgradesDatabase.Augments[0].ID);

        Execute("tap " + slot + "#1");
        Assert.Contains("popup AugmentsPopup", Show());
        Assert.Contains("\"Intake Tune\"", Show());
        Execute("tap Apply0");
        Assert.Equal(0, Current.Cash);
        Assert.Equal(Game.Get.CarUpgradesDatabase.Augments[0].ID, Intake.AugmentSlots[1][0]);
        Assert.True(Current.Augments[CarUpgradeType.Intake][0].InUse);

        Restart();
        Execute("tap UpgradesButton");
        Assert.Contains("\"Intake Tune\"", Show());
        Assert.Equal(Game.Get.CarUpgradesDatabase.Augments[0].ID, Intake.AugmentSlots[1][0]);

        Current.Gold = 5;
        Execute("tap " + slot + "#1");
        Execute("tap Remove0");
        Assert.Equal(0, Current.Gold);
        Assert.False(Intake.AugmentSlots[1][0].IsValid);
        Assert.False(Current.Augments[CarUpgradeType.Intake][0].InUse);
        Assert.DoesNotContain("\"Intake Tune\"", Show());
        Assert.Empty(m_errors);
    }

    // The car inventory's resources (as the garage's cars button opens it; the garage hides that button): a
    // resource short of its maximum is bought with gold, one at a time.
    [Fact]
    public void AResourceIsBoughtWithGold()
    {
        StartPlayer();
        PlayerLoop.RunFrames(30);
        GUID parts = Game.Get.CarUpgradesDatabase.Resources[0].ID;
        Current.AddResource(CarUpgradeType.Intake, parts, 1);
        Current.Gold = 9;
        UnityEngine.Object.FindObjectOfType<CarScreen>().OnCarsClicked();
        PlayerLoop.RunFrames(10);
        Execute("tap ResourcesTab");
        Assert.Contains("\"1/99\"", Show());
        Assert.Contains("\"5 G\"", Show());

        Execute("tap BuyButton");
        Execute("tap ConfirmButton");
        Assert.Equal(4, Current.Gold);
        Assert.Equal(2, Current.GetResource(CarUpgradeType.Intake, parts).Amount);
        Assert.Contains("\"2/99\"", Show());

        Execute("tap BuyButton");
        Assert.DoesNotContain("PurchaseConfirmationPopup", Show());
        Assert.Empty(m_errors);
    }
}
