using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game's start into the garage, the save, fuel, purchases and the store's
// currency protection.
public class GameCoreTests : GameTest
{
    [Fact]
    public void ThePlayersStartOpensTheGarageOnANewSave()
    {
        StartPlayer();
        PlayerLoop.RunFrames(60);

        Assert.True(Game.Get.IsInitialised);
        Assert.Contains("screen CarScreen (Game/ScreenManager/CarScreen)", Show());
        Assert.Contains("[button] Game/ScreenManager/CarScreen/RaceButton", Show());
        Assert.Equal(Save.kInitialCash, Current.Cash);
        Assert.Equal("Ford_Mustang_Mach1_1971", Current.GetCurrentCarData().ModelName);
        Assert.Equal(1, Current.GetCurrentTier());
        Assert.True(File.Exists(Path.Combine(PlayerLoop.PersistentDataPath, "rebelracing.sav")));
        Assert.Empty(m_errors);
    }

    [Fact]
    public void CashSpentAndACarAddedSurviveASaveAndALoad()
    {
        StartPlayer();
        Current.Cash -= 300;
        Save.CarSaveData added = Current.AddCar(CarDatabase.GetByModel("Ford_GT_2017"));
        Reopen();

        Assert.Equal(Save.kInitialCash - 300, Current.Cash);
        Assert.Equal(2, Current.Cars.Count);
        Assert.Equal(added.ID, Current.Cars[1].ID);
        Assert.Equal("Ford_GT_2017", CarDatabase.GetByGuid(Current.Cars[1].CarDataGuid).ModelName);
        Assert.Contains("screen CarScreen", Show());
        Assert.Empty(m_errors);
    }

    [Fact]
    public void ASaveOfAnOlderVersionResets()
    {
        StartPlayer();
        Current.Cash -= 300;
        ZalnoviaPlayerPrefs.SetInt("SaveManagerVersion", 8, true);
        Reopen();

        Assert.Contains("SaveManager:Load - version changed from 8 to 9, resetting!", m_logs);
        Assert.Equal(Save.kInitialCash, Current.Cash);
        Assert.Single(Current.Cars);
        Assert.Equal(9, ZalnoviaPlayerPrefs.GetInt("SaveManagerVersion", 0, true));
    }

    [Fact]
    public void FuelSpentRefillsAPipEachReplenishTimeUpToFull()
    {
        StartPlayer();
        Fuel fuel = Game.Get.Fuel;
        int max = fuel.MaxFuel();
        fuel.SpendFuel(2);
        Assert.Equal(max - 2, fuel.GetFuel());
        Assert.False(fuel.CanSpendFuel(max));
        try
        {
            TimeUtils.Offset = TimeSpan.FromSeconds(fuel.FuelReplenishTime() - 5);
            Assert.Equal(max - 2, fuel.GetFuel());
            Assert.InRange(fuel.TimeUntilFuelAdded().TotalSeconds, 1, 5);

            TimeUtils.Offset = TimeSpan.FromSeconds(fuel.FuelReplenishTime() + 5);
            Assert.Equal(max - 1, fuel.GetFuel());
            Assert.InRange(fuel.TimeUntilFuelAdded().TotalSeconds, fuel.FuelReplenishTime() - 10, fuel.FuelReplenishTime() - 1);

            TimeUtils.Offset = TimeSpan.FromSeconds(fuel.FuelReplenishTime() * 5);
            Assert.Equal(max, fuel.GetFuel());
            Assert.Equal(TimeSpan.Zero, fuel.TimeUntilFuelAdded());
        }
        finally
        {
            TimeUtils.Offset = TimeSpan.Zero;
        }
    }

    [Fact]
    public void APurchaseStartedWithTheStoreUnavailableFailsAndChangesNothing()
    {
        StartPlayer();
        List<object> failed = new List<object>();
        int completed = 0;
        using RouterSubscription failures = EventRouter.Global.Subscribe((Enum e, object p) => failed.Add(p), GameEventCode.IAP_PurchaseFailed);
        using RouterSubscription completions = EventRouter.Global.Subscribe(() => completed++, GameEventCode.IAP_PurchaseComplete);
        PlayerLoop.RunFrames(70);
        string saved = File.ReadAllText(Path.Combine(PlayerLoop.PersistentDataPath, "rebelracing.sav"));

        IAPManager store = HutchSingleton<IAPManager>.Get;
        Assert.False(store.IsStoreAvailable());
        store.StartIAPPurchase("rebel_racing_permanent_fuel");
        store.StartIAPPurchase("rebel_racing_cash_1");
        PlayerLoop.RunFrames(70);

        Assert.Equal(new object[] { "rebel_racing_permanent_fuel", "rebel_racing_cash_1" }, failed);
        Assert.Equal(0, completed);
        Assert.False(Game.Get.Fuel.IsUpgraded);
        Assert.Equal(Save.kInitialCash, Current.Cash);
        Assert.Equal(saved, File.ReadAllText(Path.Combine(PlayerLoop.PersistentDataPath, "rebelracing.sav")));
    }

    [Fact]
    public void TheStoreDetectsACurrencyBalanceAlteredInMemoryAndRestoresIt()
    {
        StartPlayer();
        HutchStore store = HutchSingleton<HutchStore>.Get;
        HutchStore.Currency gold = new HutchStore.Currency { m_sName = "Gold", m_products = new HutchStore.Product[0] };
        store.AddCurrency(gold);
        store.CurrencyAddToBalance("Gold", 40);
        List<HutchStore.CurrencyChangeType> detected = new List<HutchStore.CurrencyChangeType>();
        store.CurrencyChangeDetected += (sender, args) => detected.Add(args.ChangeType);
        PlayerLoop.RunFrames(2);
        Assert.Empty(detected);

        object balance = typeof(HutchStore.Currency).GetField("m_balance", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gold);
        FieldInfo value = typeof(HutchCheckedInt).GetField("m_val", BindingFlags.Instance | BindingFlags.NonPublic);
        value.SetValue(balance, (ulong)value.GetValue(balance) ^ (1000UL << 13));
        Assert.NotEqual(40, store.GetBalance("Gold"));
        PlayerLoop.RunFrames(1);

        Assert.Equal(new[] { HutchStore.CurrencyChangeType.k_eMemory }, detected);
        Assert.Equal(40, store.GetBalance("Gold"));
        Assert.Contains("Currency memory value altered!", m_errors);
    }
}
