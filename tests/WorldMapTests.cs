using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The world map, the race popups and the race start, entry criteria and levelling, from the
// Player's start in the garage.
public class WorldMapTests : GameTest
{
    const string k_marker = "Game/ScreenManager/WorldMapScreen/MapRaceEventElement(Clone)";

    static void Tap(string path)
    {
        Assert.True(PhoneScreen.Tap(path), "nothing to tap at " + path);
        PlayerLoop.RunFrames(30);
    }

    // The garage's race button, through the splash screen, to the world map.
    static void OpenMap()
    {
        PlayerLoop.RunFrames(60);
        Tap("Game/ScreenManager/CarScreen/RaceButton");
        PlayerLoop.RunFrames(60);
    }

    // A race can be run in a car that the player has chosen (the tutorial race done).
    static void DriveCar(string model)
    {
        Current.AddCar(CarDatabase.GetByModel(model));
        Current.CurrentCarIndex = Current.Cars.Count - 1;
        Current.SetFlag(Save.Flag.TutorialRaceFinished);
    }

    static bool Ticked(string condition)
    {
        return PhoneScreen.Find(condition + "/" + char.ToUpper(condition[0]) + condition.Substring(1) + "Tick").GetComponent<HutchImage>().enabled;
    }

    [Fact]
    public void TheWorldMapListsTheFirstTiersEventsWithOnlyTheTutorialRaceOpen()
    {
        StartPlayer();
        // Three easy money races in the last hour lock it until the hour has passed.
        for (int i = 0; i < 3; i++)
        {
            Current.LogRestrictionRaceForTier(1, "EasyMoney");
        }
        OpenMap();

        string shown = Show();
        Assert.Contains("screen WorldMapScreen", shown);
        foreach (string name in new[] { "Easy Money", "Ladder 1", "Boss: Mustang Mike", "120 PP (+20)", "Daily Battle", "Double Payout" })
        {
            Assert.Contains("\"" + name + "\"", shown);
        }
        Assert.DoesNotContain("GT Gina", shown);
        Assert.Single(Regex.Matches(shown, Regex.Escape("[button] " + k_marker)));
        Assert.Matches(new Regex("\"00:59:[0-9]{2}\""), shown);
        try
        {
            TimeUtils.Offset = System.TimeSpan.FromHours(1);
            PlayerLoop.RunFrames(70);
            Assert.DoesNotMatch(new Regex("\"00:[0-9]{2}:[0-9]{2}\""), Show());
        }
        finally
        {
            TimeUtils.Offset = System.TimeSpan.Zero;
        }
        Assert.Empty(m_errors);
    }

    [Fact]
    public void ATierUnlockedByARaceOpensOnTheMap()
    {
        StartPlayer();
        Current.SetFlag(Save.Flag.TutorialRaceFinished);
        Current.UnlockedTier = 2;
        OpenMap();

        Assert.Equal(2, Current.GetCurrentTier());
        Assert.Equal(0, Current.UnlockedTier);
        Assert.Contains("\"Boss: GT Gina\"", Show());
    }

    [Fact]
    public void TheMapCameraPansWithADragAndStopsAtItsBounds()
    {
        StartPlayer();
        OpenMap();
        Transform camera = Camera.main.transform;
        Assert.Equal(0f, camera.position.x, 3);

        Vector2 finger = new Vector2(1900f, 500f);
        Input.SetTouches(new Touch { fingerId = 1, position = finger, phase = TouchPhase.Began });
        PlayerLoop.RunFrames(1);
        for (int i = 0; i < 180; i++)
        {
            finger.x -= 10f;
            Input.SetTouches(new Touch { fingerId = 1, position = finger, phase = TouchPhase.Moved });
            PlayerLoop.RunFrames(1);
        }
        Input.SetTouches();
        PlayerLoop.RunFrames(60);

        Assert.InRange(camera.position.x, 55f, 60f);
    }

    [Fact]
    public void ARaceStartedFromThePopupSpendsItsFuelAndLoadsItsTrackScene()
    {
        StartPlayer();
        OpenMap();
        int fuel = Game.Get.Fuel.GetFuel();

        Tap(k_marker);
        Assert.Contains("popup RacePopup", Show());
        Assert.Contains("overlay RacePopupTutorialOverlay", Show());
        Tap("RacePopupRaceButton");
        PlayerLoop.RunFrames(30);

        Assert.Equal(fuel - 1, Game.Get.Fuel.GetFuel());
        Assert.Equal("Track1", SceneManager.GetActiveScene().name);
        Assert.Equal(RaceEventType.EasyMoney, RaceController.RaceEventPayload.RaceEventType);
    }

    [Fact]
    public void TryRaceStartWithTooLittleFuelOpensTheOutOfFuelPopupAndStartsNothing()
    {
        StartPlayer();
        OpenMap();
        Game.Get.Fuel.SpendFuel(Game.Get.Fuel.GetFuel());

        Tap(k_marker);
        Tap("RacePopupRaceButton");

        Assert.Contains("popup OutOfFuelPopup", Show());
        Assert.Equal(0, Game.Get.Fuel.GetFuel());
        Assert.Equal("Frontend", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AnEventWhoseEntryCriteriaFailShowsThemUnmetAndAnOrOfAFailingAndAPassingConditionPasses()
    {
        StartPlayer();
        DriveCar("Chevrolet_Camaro_SS_1969");
        Current.GetTier(1).LadderRacesWon = 1;
        OpenMap();
        int fuel = Game.Get.Fuel.GetFuel();

        // The boss asks for Tier 1 And Engine Stage 1: the stock Camaro has no engine stage.
        Tap(k_marker + "#3");
        string shown = Show();
        Assert.Contains("popup RacePopup", shown);
        Assert.Contains("\"Boss: Mustang Mike\"", shown);
        Assert.Contains("\"Tier 1\"\n  \"And\"\n  \"Engine Stage 1\"", shown.Replace("\r", ""));
        Assert.True(Ticked("conditionA"));
        Assert.False(Ticked("conditionB"));
        Tap("RacePopupRaceButton");
        Assert.Contains("popup MessagePopup", Show());
        Assert.Equal(fuel, Game.Get.Fuel.GetFuel());
        Tap("MessagePopup/CloseButton");
        Tap("RacePopup/CloseButton");

        // The second ladder race asks for a Ford Or a 2 stars car.
        Tap(k_marker + "#2");
        Assert.Contains("\"Ladder 2\"", Show());
        Assert.False(Ticked("conditionA"));
        Assert.True(Ticked("conditionB"));
        Tap("LadderRacePopup/RaceButton");
        PlayerLoop.RunFrames(30);

        Assert.Equal("Track1", SceneManager.GetActiveScene().name);
        Assert.Equal(1, RaceController.RaceEventPayload.RaceEventIndex);
        Assert.Equal(fuel - 1, Game.Get.Fuel.GetFuel());
    }

    [Fact]
    public void AnEntryCriteriaUpsellBuysItsCarWithCash()
    {
        StartPlayer();
        Current.SetFlag(Save.Flag.TutorialRaceFinished);
        Current.Cash = 6000;
        OpenMap();

        Tap(k_marker + "#2");
        Assert.Contains("\"Camaro SS\"", Show());
        Tap("upsellEntryCriteria/UpsellBuyButton");
        Tap("PurchaseConfirmationPopup/ConfirmButton");

        Assert.Equal(1000, Current.Cash);
        Assert.NotNull(Current.GetCarByCarDataGuid(CarDatabase.GetByModel("Chevrolet_Camaro_SS_1969").Guid));
        Assert.Single(Current.PurchasedEntryCriteriaUpsells);
        Assert.Null(PhoneScreen.Find("upsellEntryCriteria/UpsellBuyButton"));
    }

    [Fact]
    public void EnoughXPRaisesTheLevelAndTheLevelUpRewardsReachTheSave()
    {
        StartPlayer();
        PlayerLoop.RunFrames(60);
        Levelling levelling = Game.Get.Levelling;

        levelling.AddXP(levelling.GetXPToNextLevel(0));
        PlayerLoop.RunFrames(30);
        Assert.Equal(1, Current.Level);
        Assert.Contains("popup LevelUpRewardPopup", Show());
        Assert.Equal(Save.kInitialCash + 500, Current.Cash);
        Assert.Equal(1, Current.CrateKeys[LootCrateType.Bronze]);
        Tap("LevelUpRewardPopup/CloseButton");

        levelling.AddXP(levelling.GetXPToNextLevel(1));
        PlayerLoop.RunFrames(30);
        Assert.Equal(2, Current.Level);
        Assert.Contains("\"x2 Engine Parts\"", Show());
        Assert.Equal(10, Current.Gold);
        Assert.Equal(2, Current.GetResource(CarUpgradeType.Engine, levelling.GetLevelData(1).m_resources[0].m_id).Amount);
        Assert.Empty(m_errors);
    }
}
