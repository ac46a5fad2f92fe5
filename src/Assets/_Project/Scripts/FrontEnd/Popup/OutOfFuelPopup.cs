/*
 * Offers ways to refill fuel: a fill-all paid in gold, a fixed-amount add, and a store-bought
 * permanent fuel upgrade, along with a countdown to the next fuel unit. Refresh hides the offer
 * items, and Update hides the fill items when they no longer apply and rewrites the countdown
 * every frame. Gold and store purchases both go through the purchase confirmation popup, whose
 * callback does the actual work.
 */
using UnityEngine;

using System;

public class OutOfFuelPopup : IAPPopupBase<OutOfFuelPopup.Data>
{
    public class Data : ZalnoviaPopupData
    {
        public Data(LocalisationKeys title) : base(title, LocalisationKeys.None)
        {

        }
    }

    [SerializeField]
    private GameObject m_permanentFuelUpgradePanel;

    [SerializeField]
    private GameObject m_nextFuelItem;
    [SerializeField]
    private HutchText m_nextFuelText;
    [SerializeField]
    private HutchText m_nextFuelButtonText;

    [SerializeField]
    private GameObject m_fillItem;
    [SerializeField]
    private int m_fillAmount;
    [SerializeField]
    private HutchText m_fillAmountText;

    [SerializeField]
    private GameObject m_fillAllItem;
    [SerializeField]
    private int m_fillAllPrice;
    [SerializeField]
    private HutchText m_fillAllPriceText;

    [SerializeField]
    private HutchText m_fillAllAmountText;

    [SerializeField]
    private HutchText m_permanentFuelPriceText;

    private string m_iapId = "rebel_racing_permanent_fuel";

    public override void RefreshContent(object parameter)
    {
        // The base refresh already calls OnStoreAvailableChanged, which may show the upgrade
        // panel. The code below hides it again, so it stays hidden until the next
        // IAP_StoreAvailable event.
        base.RefreshContent(parameter);

        Fuel fuel = HutchSingleton<Game>.Get.Fuel;

        if (m_fillAllItem != null)
        {
            m_fillAllItem.SetActive(false);
        }

        if (m_fillItem != null)
        {
            m_fillItem.SetActive(false);
        }

        if (m_nextFuelText != null && fuel.GetFuel() == fuel.MaxFuel())
        {
            m_nextFuelText.text = "MAX FUEL";
            m_nextFuelButtonText.text = "CLOSE";
        }

        if (m_permanentFuelUpgradePanel != null)
        {
            m_permanentFuelUpgradePanel.SetActive(false);
        }
    }

    protected override void OnStoreAvailableChanged()
    {
        base.OnStoreAvailableChanged();

        if (m_permanentFuelUpgradePanel != null)
        {
            // Hidden once the upgrade is owned; otherwise shown only while the store is available.
            if (HutchSingleton<Game>.Get.Fuel.IsUpgraded)
            {
                m_permanentFuelUpgradePanel.SetActive(false);
            }
            else if (IsStoreAvailable())
            {
                m_permanentFuelUpgradePanel.SetActive(true);
            }
            else
            {
                m_permanentFuelUpgradePanel.SetActive(false);
            }
        }
    }

    protected override void OnIAPPurchaseComplete(System.Enum enum_value, object parameter)
    {
        // Only a string parameter equal to this popup's IAP id counts; other purchases are
        // ignored.
        if(parameter is string && ((string)parameter) == m_iapId)
        {
            HutchSingleton<Game>.Get.Fuel.IsUpgraded = true;

            m_permanentFuelUpgradePanel.SetActive(false);
        }
    }

    protected override void UpdateStoreItems()
    {
        if (IsStoreAvailable() && m_permanentFuelPriceText != null)
        {
            string priceString;
            // The price comes back through the out parameter and is written to the label as given.
            HutchSingleton<IAPManager>.Get.GetIAPFormattedPrice(m_iapId, out priceString);
            m_permanentFuelPriceText.text = priceString;
        }
    }

    public void OnFillAllButtonClicked()
    {
        // Gold is checked here, before the confirmation, and not again when FillAllFuel runs.
        if (HutchSaveManager<Save>.Current.Gold >= m_fillAllPrice)
        {
            Fuel fuel = HutchSingleton<Game>.Get.Fuel;

            if (fuel.GetFuel() < fuel.MaxFuel())
            {
                PurchaseConfirmationPopup.Data data = new PurchaseConfirmationPopup.Data(FillAllFuel);
                EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.PurchaseConfirmationPopup, data });
            }
        }
    }

    public void OnAddFuelButtonClicked()
    {
        AddFuel();
    }

    public void OnPermanentFuelUpgradeClicked()
    {
        if (!HutchSingleton<Game>.Get.Fuel.IsUpgraded)
        {
            PurchaseConfirmationPopup.Data data = new PurchaseConfirmationPopup.Data(PurchasePermanentUpgrade);
            EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.PurchaseConfirmationPopup, data });
        }
    }

    protected void Update()
    {
        Fuel fuel = HutchSingleton<Game>.Get.Fuel;

        // Update only hides these items; no code in this class shows them again.
        if (fuel.GetFuel() != 0)
        {
            if (m_fillAllItem.activeInHierarchy)
            {
                m_fillAllItem.SetActive(false);
            }
        }

        // The add item hides when the room left is less than the add amount. With max 10, fuel 8
        // and an amount of 5, the room left is 2, so it hides.
        if (fuel.MaxFuel() - fuel.GetFuel() < m_fillAmount)
        {
            if (m_fillItem.activeInHierarchy)
            {
                m_fillItem.SetActive(false);
            }
        }

        if(HutchSingleton<Game>.Get.Fuel.GetFuel() == HutchSingleton<Game>.Get.Fuel.MaxFuel())
        {
            m_nextFuelText.text = "MAX FUEL";
            m_nextFuelButtonText.text = "CLOSE";
        }
        else
        {
            TimeSpan timeUntilFuelAdded = HutchSingleton<Game>.Get.Fuel.TimeUntilFuelAdded();

            // TimeSpan.Minutes and Seconds are components, so hours are dropped: 1 h 2 min 5 s
            // shows "02:05".
            m_nextFuelText.text = string.Format("1 Fuel In: {0:D2}:{1:D2}", timeUntilFuelAdded.Minutes, timeUntilFuelAdded.Seconds);
            m_nextFuelButtonText.text = "WAIT";
        }
    }

    private void FillAllFuel()
    {
        HutchSaveManager<Save>.Current.Gold -= m_fillAllPrice;

        Fuel fuel = HutchSingleton<Game>.Get.Fuel;
        // Adds exactly the missing amount: with max 10 and fuel 3, it adds 7.
        fuel.AddFuel(fuel.MaxFuel() - fuel.GetFuel());

        m_fillAllItem.SetActive(false);
        m_fillItem.SetActive(false);
    }

    private void AddFuel()
    {
        Fuel fuel = HutchSingleton<Game>.Get.Fuel;
        // Costs nothing. Once fuel reaches max, both fill items are hidden.
        fuel.AddFuel(m_fillAmount);

        if (fuel.GetFuel() == fuel.MaxFuel())
        {
            m_fillAllItem.SetActive(false);
            m_fillItem.SetActive(false);
        }
    }

    private void PurchasePermanentUpgrade()
    {
        // Only starts the store purchase; OnIAPPurchaseComplete applies the upgrade.
        HutchSingleton<IAPManager>.Get.StartIAPPurchase(m_iapId);
    }
}
