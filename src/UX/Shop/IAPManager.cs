using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's in-app purchases: the products it sells, each the game item and quantity it gives,
/// bought through the HutchStore, with the store's answers routed as IAP events.
/// </summary>
public class IAPManager : HutchSingleton<IAPManager>
{
    [Serializable]
    public class IAP
    {
        public string m_sProductIdentifier;
        public string m_sTitle;
        public string m_sGameItem;
        public int m_nQuantity = 1;
        public bool m_bShowInStore = true;

        [NonSerialized]
        public string m_sFormattedPrice;
    }

    public List<IAP> m_IAPProducts = new List<IAP>();

    private HutchStore Store
    {
        get { return HutchSingleton<HutchStore>.Get; }
    }

    private void Start()
    {
        foreach (IAP iap in m_IAPProducts)
        {
            Store.AddProduct(iap.m_sProductIdentifier, iap.m_nQuantity, true);
        }

        Store.StoreSetup += OnStoreSetup;
        Store.PurchaseStart += OnPurchaseStart;
        Store.PurchaseComplete += OnPurchaseComplete;
        Store.PurchaseHasFailed += OnPurchaseFailed;
        Store.PurchaseIsCancelled += OnPurchaseCancelled;
        Store.RequestProductList();
    }

    public bool IsStoreAvailable()
    {
        return Store.IsStoreSetup;
    }

    public void GetIAPFormattedPrice(string productId, out string price)
    {
        price = Store.GetProductFormattedPrice(productId, true);
    }

    public void GetIAPReward(string productId, out string currency, out int amount)
    {
        IAP iap = m_IAPProducts.Find(x => x.m_sProductIdentifier == productId);
        currency = iap != null ? iap.m_sGameItem : null;
        amount = iap != null ? iap.m_nQuantity : 0;
    }

    public void StartIAPPurchase(string productId)
    {
        if (!Store.StartPurchaseStoreProduct(productId))
        {
            EventRouter.Global.RouteEvent(GameEventCode.IAP_PurchaseFailed, productId);
        }
    }

    private void OnStoreSetup()
    {
        foreach (IAP iap in m_IAPProducts)
        {
            iap.m_sFormattedPrice = Store.GetProductFormattedPrice(iap.m_sProductIdentifier, true);
        }
        EventRouter.Global.RouteEvent(GameEventCode.IAP_StoreAvailable);
    }

    private void OnPurchaseStart(string productId)
    {
        EventRouter.Global.RouteEvent(GameEventCode.IAP_PurchaseStarted, productId);
    }

    private void OnPurchaseComplete(string productId, bool isActualSale)
    {
        EventRouter.Global.RouteEvent(GameEventCode.IAP_PurchaseComplete, productId);
    }

    private void OnPurchaseFailed()
    {
        EventRouter.Global.RouteEvent(GameEventCode.IAP_PurchaseFailed);
    }

    private void OnPurchaseCancelled()
    {
        EventRouter.Global.RouteEvent(GameEventCode.IAP_PurchaseCancelled);
    }
}
