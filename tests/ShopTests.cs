using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The shop from the Player's start: the garage's shop button, the car tiers, the in-app purchase tabs
// against the billing stand-in, and the loot crates.
public class ShopTests : GameTest
{
    public override void Dispose()
    {
        GooglePlayBilling.CloseStore();
        Application.internetReachability = NetworkReachability.NotReachable;
        base.Dispose();
    }

    static void Execute(string command)
    {
        StringWriter output = new StringWriter();
        Assert.True(Commands.Execute(command, output));
        Assert.Equal("", output.ToString());
        PlayerLoop.RunFrames(10);
    }

    // Taps the button that shows this text, as the Player's tap does (a list's items share one path).
    static void TapText(string text)
    {
        Text label = Array.Find(UnityEngine.Object.FindObjectsOfType<Text>(), t => t.text == text && t.GetComponent<Selectable>() != null);
        ExecuteEvents.ExecuteHierarchy(label.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        PlayerLoop.RunFrames(10);
    }

    // The Player's start into the garage, then its shop button.
    static void OpenShop()
    {
        StartPlayer();
        PlayerLoop.RunFrames(60);
        Execute("tap ShopButton");
        PlayerLoop.RunFrames(30);
        Assert.Contains("screen ShopScreen", Show());
    }

    [Fact]
    public void ACarIsBoughtWithEnoughCashAndRefusedWithout()
    {
        OpenShop();
        Execute("tap Tier1Tab");
        TapText("Camaro SS");
        CarData camaro = CarDatabase.GetByModel("Chevrolet_Camaro_SS_1969");
        Assert.Contains("\"$5000\"", Show());
        Assert.Equal(camaro.Acceleration, PhoneScreen.Find("acceleration_fill").GetComponent<Image>().fillAmount);
        Assert.Contains("[disabled] Game/ScreenManager/ShopScreen/Subscreens/ShopCarTierSubscreen(Clone)/BuyCashButton", Show());
        Execute("tap BuyCashButton");
        Assert.DoesNotContain("PurchaseConfirmationPopup", Show());
        Assert.Null(Current.GetCarByCarDataGuid(camaro.Guid));

        Current.Cash = 6000;
        TapText("Camaro SS");
        Execute("tap BuyCashButton");
        Execute("tap ConfirmButton");
        Assert.Equal(1000, Current.Cash);
        Assert.NotNull(Current.GetCarByCarDataGuid(camaro.Guid));
        Assert.Empty(m_errors);
    }

    [Fact]
    public void ATierTabShowsTheChosenCarBesideTheHeroCarUntilTheShopCloses()
    {
        OpenShop();
        Execute("tap Tier1Tab");
        TapText("Camaro SS");
        PlayerLoop.RunFrames(30);
        Transform preview = Hub.Get.CarNode.GetChild(1);
        Assert.Equal("Chevrolet_Camaro_SS_1969 [Frontend]", preview.name);
        Assert.Equal(Hub.Get.CarShopPreviewPosition.x, preview.localPosition.x);

        Execute("tap BackButton");
        Assert.Equal(1, Hub.Get.CarNode.childCount);
        Assert.Empty(m_errors);
    }

    [Fact]
    public void TheValidationShopSaysWhyACarCannotBeBoughtAndBuysItWithEnoughCash()
    {
        StartPlayer();
        HutchScreenManager manager = UnityEngine.Object.FindObjectOfType<HutchScreenManager>();
        string settings = File.ReadAllText(Path.Combine(Resources.Folder, "ScreenManager.json"));
        JsonUtility.FromJsonOverwrite(settings.Replace("UI/Screens/ShopScreen", "UI/Screens/ValidationShopScreen"), manager);
        PlayerLoop.RunFrames(60);
        Execute("tap ShopButton");
        PlayerLoop.RunFrames(30);
        TapText("Camaro SS");
        Assert.Contains("\"CAMARO SS\"\n  \"$5000\"\n  [disabled]", Show());
        Execute("tap BuyCashButton");
        Assert.Contains("\"You need more cash to buy this car.\"", Show());
        Execute("tap CloseButton");

        Current.Cash = 6000;
        TapText("Camaro SS");
        Execute("tap BuyCashButton");
        Execute("tap ConfirmButton");
        Assert.Equal(1000, Current.Cash);
        Execute("tap BuyCashButton");
        Assert.Contains("\"You already own this car.\"", Show());
        Assert.NotNull(Current.GetCarByCarDataGuid(CarDatabase.GetByModel("Chevrolet_Camaro_SS_1969").Guid));
        Assert.Empty(m_errors);
    }

    [Fact]
    public void WithoutTheStoreTheCashTabShowsItUnavailableAndOffersNothingToBuy()
    {
        OpenShop();
        Execute("tap CashTab");
        string shown = Show();
        Assert.Contains("\"STORE UNAVAILABLE\"", shown);
        Assert.DoesNotContain("StoreItem", shown);
        Assert.False(HutchSingleton<IAPManager>.Get.IsStoreAvailable());
    }

    [Fact]
    public void TheCashTabListsTheStoresPacksLargestFirstAndOnlyAPaidPurchaseAddsItsCash()
    {
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        GooglePlayBilling.OpenStore(
            new GooglePlayBilling.Product { ProductId = "rebel_racing_cash_1", Price = "$0.99", PriceMicros = 990000 },
            new GooglePlayBilling.Product { ProductId = "rebel_racing_cash_2", Price = "$4.99", PriceMicros = 4990000 });
        OpenShop();
        Execute("tap CashTab");
        string shown = Show();
        Assert.DoesNotContain("STORE UNAVAILABLE", shown);
        Assert.Contains("\"STACK OF CASH\"\n  \"$4.99\"\n  [button] Game/ScreenManager/ShopScreen/Subscreens/ShopCashSubscreen(Clone)/StoreItemsLayout(Clone)/large_item_parent", shown);
        Assert.Contains("\"PILE OF CASH\"\n  \"$0.99\"\n  [button] Game/ScreenManager/ShopScreen/Subscreens/ShopCashSubscreen(Clone)/StoreItemsLayout(Clone)/small_item1_parent", shown);

        Execute("tap large_item_parent/StoreItem(Clone)/BuyButton");
        Assert.Contains("\"WAITING FOR STORE\"", Show());
        PlayerLoop.RunFrames(60);
        Assert.Contains("\"PURCHASE FAILED!\"", Show());
        Assert.Equal(Save.kInitialCash, Current.Cash);
        PlayerLoop.RunFrames(60);
        Assert.DoesNotContain("PURCHASE FAILED!", Show());

        GooglePlayBilling.ApproveNextPurchase();
        Execute("tap large_item_parent/StoreItem(Clone)/BuyButton");
        Assert.Contains("\"WAITING FOR STORE\"", Show());
        Assert.Equal(Save.kInitialCash, Current.Cash);
        PlayerLoop.RunFrames(60);
        Assert.Contains("\"PURCHASE COMPLETE!\"", Show());
        Assert.Equal(Save.kInitialCash + 25000, Current.Cash);
        PlayerLoop.RunFrames(60);
        Assert.DoesNotContain("PURCHASE COMPLETE!", Show());
        Assert.Contains("\"Cash\":26000", File.ReadAllText(Path.Combine(PlayerLoop.PersistentDataPath, "rebelracing.sav")));
    }

    [Fact]
    public void ACrateBoughtWithKeysRevealsItsRolledRewardsOneByOneAndGrantsThemAllAndWithoutKeysIsRefused()
    {
        OpenShop();
        Execute("tap CratesTab");
        Assert.Contains("\"3 Bronze Keys\"", Show());
        Execute("tap large_item_parent/LootCrateItem(Clone)/BuyButton");
        Assert.DoesNotContain("PurchaseConfirmationPopup", Show());

        LootCrateReward[] rewards = null;
        using RouterSubscription opened = EventRouter.Global.Subscribe((Enum e, object p) =>
            rewards = p is object[] args && args[1] is LootCrateRewardPopup.Data data ? data.m_rewards : rewards, WelnoDexEventCode.OpenPopup);
        Current.CrateKeys[LootCrateType.Bronze] = 4;
        UnityEngine.Random.InitState(4);
        Execute("tap large_item_parent/LootCrateItem(Clone)/BuyButton");
        Execute("tap ConfirmButton");
        Assert.Equal(1, Current.CrateKeys[LootCrateType.Bronze]);
        Assert.Equal(3, rewards.Length);

        List<string> revealed = new List<string>();
        for (int taps = 0; taps < 20 && Show().Contains("popup LootCrateRewardPopup"); taps++)
        {
            Execute("tap rewardPanel");
            PlayerLoop.RunFrames(120);
            LootCrateRewardPopup popup = UnityEngine.Object.FindObjectOfType<LootCrateRewardPopup>();
            string text = popup == null ? "" : popup.GetComponentInChildren<HutchText>().text;
            if (revealed.Count == 0 || revealed[revealed.Count - 1] != text)
            {
                revealed.Add(text);
            }
        }
        Assert.DoesNotContain("popup LootCrateRewardPopup", Show());
        List<string> expected = new List<string>();
        foreach (LootCrateReward reward in rewards)
        {
            reward.m_cars.ForEach(car => expected.Add(car.DisplayName));
            reward.m_augments.ForEach(augment => expected.Add(augment.Displayname));
            reward.m_resources.ForEach(resource => expected.Add(resource.Displayname));
            expected.AddRange(Array.ConvertAll(new[] { reward.m_gold, reward.m_cash, reward.m_XP }, n => n.ToString()).Where(n => n != "0"));
            reward.m_cars.ForEach(car => Assert.NotNull(Current.GetCarByCarDataGuid(car.Guid)));
            reward.m_augments.ForEach(augment => Assert.NotNull(Current.GetAugment(augment.CARUPGRADETYPE, augment.ID)));
            reward.m_resources.ForEach(resource => Assert.NotNull(Current.GetResource(resource.CARUPGRADETYPE, resource.ID)));
        }
        Assert.Equal(new[] { "1000", "5", "Boost Tune" }, expected);
        Assert.Equal(expected, revealed);
        Assert.Equal(Save.kInitialCash + rewards.Sum(r => r.m_cash), Current.Cash);
        Assert.Equal(rewards.Sum(r => r.m_gold), Current.Gold);
        Assert.Equal(rewards.Sum(r => r.m_XP), Current.XP);
        Assert.Empty(m_errors);
    }
}
