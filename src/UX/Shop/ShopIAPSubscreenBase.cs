/*
 * Base for shop subscreens that sell in-app purchases. It builds an item layout and a
 * store-unavailable panel, and switches between them from IAPManager's availability. It also turns
 * IAP router events into screen-blocker calls on the owning ShopScreen. Subscriptions to the five
 * IAP events are taken in SubscreenOnWillTransitionIn and disposed on transition out or destroy,
 * so events reach the subscreen only while it is on screen. Subclasses fill the layout in
 * OnStoreAvailableChanged and credit rewards in ApplyIAPPurchase. SetShopScreen must run before
 * any purchase event arrives, because the handlers use m_shop_screen directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public abstract class ShopIAPSubscreenBase : ShopSubscreenBase
{
    [SerializeField] StoreItemsLayout m_items_layout_prefab;
    [SerializeField] protected StoreItem m_large_item_prefab;
    [SerializeField] protected StoreItem m_small_item_prefab;
    [SerializeField] RectTransform m_store_unavailable_panel_prefab;

    protected StoreItemsLayout m_items_layout;
    RectTransform m_store_unavailable_panel;
    ShopScreen m_shop_screen;

    /// <summary>
    /// Filled on transition in and emptied on transition out or destroy. Clearing after disposal
    /// means OnDestroy, following a transition out, finds nothing left to dispose.
    /// </summary>
    List<RouterSubscription> m_subscriptions = new List<RouterSubscription>();

    protected virtual void Awake ()
    {
        m_items_layout = Instantiate(m_items_layout_prefab, transform);
        m_store_unavailable_panel = Instantiate(m_store_unavailable_panel_prefab, transform);
    }

    void OnDestroy ()
    {
        foreach( RouterSubscription sub in m_subscriptions )
        {
            sub.Dispose();
        }
        m_subscriptions.Clear();
    }

    public override void SubscreenRefreshContent(object payload)
    {
        base.SubscreenRefreshContent (payload);

        // Re-evaluates availability on every content refresh, not only when the IAP_StoreAvailable
        // event fires.
        OnStoreAvailableChangedBase();
    }

    public override void SubscreenOnWillTransitionIn()
    {
        base.SubscreenOnWillTransitionIn ();

        m_subscriptions.Add(EventRouter.Global.Subscribe(OnStoreAvailableChangedBase, GameEventCode.IAP_StoreAvailable));
        m_subscriptions.Add(EventRouter.Global.Subscribe(OnIAPPurchaseStarted, GameEventCode.IAP_PurchaseStarted));
        m_subscriptions.Add(EventRouter.Global.Subscribe(OnIAPPurchaseComplete, GameEventCode.IAP_PurchaseComplete));
        m_subscriptions.Add(EventRouter.Global.Subscribe(OnIAPPurchaseFailed, GameEventCode.IAP_PurchaseFailed));
        m_subscriptions.Add(EventRouter.Global.Subscribe(OnIAPPurchaseCancelled, GameEventCode.IAP_PurchaseCancelled));
    }

    public override void SubscreenOnWillTransitionOut()
    {
        base.SubscreenOnWillTransitionOut ();

        foreach( RouterSubscription sub in m_subscriptions )
        {
            sub.Dispose();
        }
        m_subscriptions.Clear();
    }

    public void SetShopScreen(ShopScreen shop_screen)
    {
        m_shop_screen = shop_screen;
    }

    public void OnIAPPurchaseRequest(string iap)
    {
        IAPManager.Get.StartIAPPurchase(iap);
    }

    protected bool IsStoreAvailable()
    {
        return IAPManager.Get.IsStoreAvailable();
    }

    private void OnStoreAvailableChangedBase()
    {
        bool available = IsStoreAvailable();
        m_store_unavailable_panel.gameObject.SetActive(!available);
        // The panel is shown exactly when the layout component is disabled; subclasses then
        // rebuild their items in OnStoreAvailableChanged.
        m_items_layout.enabled = available;

        OnStoreAvailableChanged();
    }

    void OnIAPPurchaseStarted(System.Enum enum_value, object parameter)
    {
        m_shop_screen.ShowScreenBlocker();
    }

    void OnIAPPurchaseComplete(System.Enum enum_value, object parameter)
    {
        // The payload is expected to be the product id string; any other payload leaves the
        // blocker up and grants nothing.
        if (parameter is string)
        {
            m_shop_screen.DismissScreenBlocker("PURCHASE COMPLETE!");
            string currency;
            int amount = 0;
            IAPManager.Get.GetIAPReward(parameter as string, out currency, out amount);

            ApplyIAPPurchase(currency, amount);
        }
    }

    void OnIAPPurchaseFailed(System.Enum enum_value, object parameter)
    {
        m_shop_screen.DismissScreenBlocker("PURCHASE FAILED!");
    }

    void OnIAPPurchaseCancelled(System.Enum enum_value, object parameter)
    {
        m_shop_screen.DismissScreenBlockerImmediate();
    }

    protected abstract void OnStoreAvailableChanged();
    protected abstract void ApplyIAPPurchase(string currency, int amount);

}
