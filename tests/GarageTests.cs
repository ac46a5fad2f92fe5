using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The garage, from the Player's start: its buttons, the hub's hero cars and camera, the car
// inventory with its filters and the car sale, car selection, fuel, and the car images.
public class GarageTests : GameTest
{
    // The Player's start in the garage, with the tutorial done (until then the back button does nothing).
    static void StartGarage()
    {
        StartPlayer();
        PlayerLoop.RunFrames(30);
        Current.SetFlag(Save.Flag.TutorialGoToMap);
    }

    // The car inventory, as the garage's cars button opens it.
    static void OpenInventory()
    {
        UnityEngine.Object.FindObjectOfType<CarScreen>().OnCarsClicked();
        PlayerLoop.RunFrames(10);
    }

    [Fact]
    public void TheGaragesButtonsOpenTheirScreensAndTheBackButtonAsksToQuit()
    {
        StartGarage();

        Execute("tap UpgradesButton");
        Assert.Contains("screen UpgradeScreen", Show());
        Execute("key Escape");
        Execute("tap ShopButton");
        Assert.Contains("screen ShopScreen", Show());
        Execute("key Escape");
        Assert.Contains("screen CarScreen", Show());
        Assert.Contains("overlay TopBar", Show());

        Execute("key Escape");
        Assert.Contains("\"Would you like to quit the game?\"", Show());
    }

    [Fact]
    public void SwitchingTheHeroCarChangesTheCarBar()
    {
        StartGarage();
        Save.CarSaveData mustang = Current.Cars[0];
        Save.CarSaveData gt = Current.AddCar(CarDatabase.GetByModel("Ford_GT_2017"));
        EventRouter.Global.RouteEvent(GameEventCode.Car_Added, gt);
        PlayerLoop.RunFrames(30);
        Assert.Equal(2, Hub.Get.NumHeroCars);

        Execute("tap PrevCarButton");
        Assert.Same(mustang, Current.GetCurrentCar());
        Assert.Contains("\"MUSTANG MACH 1\"", Show());
        Assert.DoesNotContain("PrevCarButton", Show());

        Execute("tap NextCarButton");
        Assert.Same(gt, Current.GetCurrentCar());
        Assert.Contains("\"GT\"\n  \"300 PP\"", Show());
        Assert.DoesNotContain("MUSTANG", Show());
        Assert.Empty(m_errors);
    }

    [Fact]
    public void ACarWonInARaceJoinsTheHeroCarsWhenTheGarageOpensAgain()
    {
        StartGarage();
        CarData gt = CarDatabase.GetByModel("Ford_GT_2017");
        Current.UnlockedCar = gt.Guid;
        EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, new object[] { ScreenNames.SplashScreen, new SplashScreen.Data(SplashScreen.Data.RevealType.FadeIn, "Frontend", ScreenNames.CarScreen) });
        PlayerLoop.RunFrames(120);

        Assert.False(Current.UnlockedCar.IsValid);
        Assert.Same(Current.GetCarByCarDataGuid(gt.Guid), Current.GetCurrentCar());
        Assert.Equal(2, Hub.Get.NumHeroCars);
        Assert.Same(gt, Hub.Get.SelectedHeroCar.CarData);
        Assert.Contains("\"GT\"", Show());
    }

    // Fingers down where they start, moved by their steps for 15 frames, then lifted.
    static void MoveFingers(Vector2[] fingers, Vector2[] steps)
    {
        for (int frame = 0; frame <= 15; frame++)
        {
            Touch[] touches = new Touch[fingers.Length];
            for (int i = 0; i < fingers.Length; i++)
            {
                touches[i] = new Touch { fingerId = i, position = fingers[i] + steps[i] * frame, phase = frame == 0 ? TouchPhase.Began : TouchPhase.Moved };
            }
            Input.SetTouches(touches);
            PlayerLoop.RunFrames(1);
        }
        Input.SetTouches();
        PlayerLoop.RunFrames(60);
    }

    [Fact]
    public void TheHubCameraOrbitsAndZoomsWithTouchesWithinTheScreensCameraArea()
    {
        StartGarage();
        Execute("tap UpgradesButton");
        Transform camera = Camera.main.transform;
        Vector3 target = Hub.Get.HubCamera.Target.position;
        Vector3 start = camera.position;
        float distance = Vector3.Distance(start, target);

        MoveFingers(new[] { new Vector2(100f, 540f) }, new[] { new Vector2(10f, 0f) });
        Assert.True(Vector3.Distance(start, camera.position) < 0.01f, "moved by a drag outside: " + camera.position);

        MoveFingers(new[] { new Vector2(930f, 540f) }, new[] { new Vector2(4f, 0f) });
        Assert.True(Vector3.Distance(start, camera.position) > 0.3f, "not orbited: " + camera.position);
        Assert.Equal(distance, Vector3.Distance(camera.position, target), 2);

        MoveFingers(new[] { new Vector2(940f, 540f), new Vector2(970f, 540f) }, new[] { new Vector2(-2f, 0f), new Vector2(2f, 0f) });
        Assert.InRange(Vector3.Distance(camera.position, target), Hub.Get.HubCamera.ZoomMinTargetDist, distance - 0.1f);
    }

    [Fact]
    public void AnEmptyTankIsFilledOnceForFreeWhenTheGarageOpens()
    {
        StartGarage();
        Game.Get.Fuel.SpendFuel(Game.Get.Fuel.MaxFuel());
        Execute("tap UpgradesButton");
        Execute("key Escape");

        Assert.Contains("\"HERE'S SOME FREE FUEL!\"", Show());
        Execute("tap ConfirmButton");
        Assert.Equal(Game.Get.Fuel.MaxFuel(), Game.Get.Fuel.GetFuel());
        Assert.True(Current.IsFlagSet(Save.Flag.ReceivedFreeFuelRefil));

        Game.Get.Fuel.SpendFuel(Game.Get.Fuel.MaxFuel());
        Execute("tap UpgradesButton");
        Execute("key Escape");
        Assert.DoesNotContain("FREE FUEL", Show());
    }

    [Fact]
    public void TheInventoryFilterByTierListsOnlyThatTiersCars()
    {
        StartGarage();
        Current.AddCar(CarDatabase.GetByModel("Ford_GT_2017"));
        Current.AddCar(CarDatabase.GetByModel("Chevrolet_Camaro_SS_1969"));
        OpenInventory();
        Assert.Contains("\"Mustang Mach 1\"", Show());
        Assert.Contains("\"GT\"", Show());

        Execute("tap Tier1");
        Assert.Contains("\"Mustang Mach 1\"", Show());
        Assert.Contains("\"Camaro SS\"", Show());
        Assert.DoesNotContain("\"GT\"", Show());

        Execute("tap Tier2");
        Assert.Contains("\"GT\"", Show());
        Assert.DoesNotContain("\"Mustang Mach 1\"", Show());

        Execute("tap AllTiers");
        Execute("tap ManufacturersFilterButton");
        Execute("tap ManufactureItem02");
        Assert.Contains("\"Camaro SS\"", Show());
        Assert.DoesNotContain("\"GT\"", Show());
        Assert.DoesNotContain("\"Mustang Mach 1\"", Show());
    }

    [Fact]
    public void SellingACarRemovesItFromTheSaveAndAddsItsPriceButTheLastCarStays()
    {
        StartGarage();
        Save.CarSaveData mustang = Current.Cars[0];
        OpenInventory();
        Execute("tap CarItem(Clone)");
        Execute("tap SellButton");
        Execute("tap SellButton");
        Assert.Contains("\"You need to have at least on hero car set!\"", Show());
        Assert.Equal(new[] { mustang }, Current.Cars);
        Assert.Equal(Save.kInitialCash, Current.Cash);
        Execute("tap MessagePopup/CloseButton");
        Execute("tap CarInventoryPopup/CloseButton");

        Save.CarSaveData gt = Current.AddCar(CarDatabase.GetByModel("Ford_GT_2017"));
        // The current car is listed after the one sold, and stays current.
        Save.CarSaveData camaro = Current.AddCar(CarDatabase.GetByModel("Chevrolet_Camaro_SS_1969"));
        Current.CurrentCarIndex = 2;
        OpenInventory();
        Execute("tap Tier2");
        Execute("tap CarItem(Clone)");
        Assert.Contains("popup CarInfoPopup", Show());
        Execute("tap SellButton");
        Assert.Contains("\"$10000\"", Show());
        Execute("tap SellButton");

        Assert.Equal(new[] { mustang, camaro }, Current.Cars);
        Assert.Same(camaro, Current.GetCurrentCar());
        Assert.Equal(Save.kInitialCash + CarDatabase.GetByModel("Ford_GT_2017").SaleCost, Current.Cash);
        Assert.DoesNotContain("popup", Show());
    }

    [Fact]
    public void TheCarSelectPopupListsTheOtherCarsOfItsTiersAndSelectsOne()
    {
        StartGarage();
        Current.AddCar(CarDatabase.GetByModel("Ford_GT_2017"));
        Save.CarSaveData camaro = Current.AddCar(CarDatabase.GetByModel("Chevrolet_Camaro_SS_1969"));
        EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.CarSelectPopup, new CarSelectPopup.Data(CarSelectPopup.Data.Source.SaveGame, 1, 1) });
        PlayerLoop.RunFrames(10);

        Assert.Contains("\"PLEASE SELECT A TIER 1 CAR.\"", Show());
        Assert.Contains("\"Camaro SS\"", Show());
        Assert.DoesNotContain("\"GT\"", Show());
        Assert.DoesNotContain("\"Mustang Mach 1\"", Show());
        Execute("tap CarItem(Clone)");

        Assert.Same(camaro, Current.GetCurrentCar());
        Assert.DoesNotContain("popup", Show());
    }

    [Fact]
    public void TheOutOfFuelPopupCountsDownToTheNextFuel()
    {
        StartGarage();
        Fuel fuel = Game.Get.Fuel;
        fuel.SpendFuel(1);
        Execute("tap FuelButton");
        Assert.Matches("\"1 Fuel In: (10:00|09:5.)\"", Show());
        Assert.Contains("\"WAIT\"", Show());

        try
        {
            TimeUtils.Offset = TimeSpan.FromSeconds(fuel.FuelReplenishTime() - 150);
            PlayerLoop.RunFrames(2);
            Assert.Matches("\"1 Fuel In: 02:[234].\"", Show());

            TimeUtils.Offset = TimeSpan.FromSeconds(fuel.FuelReplenishTime() + 5);
            PlayerLoop.RunFrames(2);
            Assert.Contains("\"MAX FUEL\"", Show());
            Execute("tap NextFuelButton");
            Assert.DoesNotContain("OutOfFuelPopup", Show());
        }
        finally
        {
            TimeUtils.Offset = TimeSpan.Zero;
        }
    }

    [Fact]
    public void ACapturedThumbnailIsAPngOfTheAskedSizeThatTheImageCacheServes()
    {
        StartGarage();
        Save.CarSaveData car = Current.AddCar(CarDatabase.GetByModel("Ford_GT_2017"));
        UnityEngine.Object.FindObjectOfType<CarImageCapture>().CapturePanel(car, new GameObject("Car").transform);
        PlayerLoop.RunFrames(2);

        byte[] png = File.ReadAllBytes(Path.Combine(Application.temporaryCachePath, "Thumbnails", car.ID + "_Thumb.png"));
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
        Assert.Equal(128, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
        Assert.Equal(128, (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]);

        Sprite thumbnail = null;
        Game.Get.CarImageCache.GetThumbnail(car.ID, car.CarDataGuid, (key, sprite) => thumbnail = sprite);
        PlayerLoop.RunFrames(2);
        Assert.Equal(128, thumbnail.texture.width);

        EventRouter.Global.RouteEvent(GameEventCode.Car_Removed, car);
        Assert.False(File.Exists(Path.Combine(Application.temporaryCachePath, "Thumbnails", car.ID + "_Thumb.png")));
    }
}
