/*
 * Base for popups that sell store items. On transition-in it subscribes to store availability,
 * purchase start, purchase completion and popup closing. Each refresh and each availability event
 * hides the unavailable panel and asks the subclass to update its items. Starting a purchase opens
 * the IAP blocker popup, and when that blocker closes, the IAPBlockerPopupClosed hook runs.
 */
using UnityEngine;
using familyname.WelnoDex;

using System;

public abstract class IAPPopupBase<T> : ZalnoviaPopupBase<T> where T : ZalnoviaPopupData
{
    [SerializeField]
    private RectTransform m_storeUnavailablePanel;

    protected abstract void OnIAPPurchaseComplete(System.Enum enum_value, object parameter);
    protected abstract void UpdateStoreItems();

    public override void RefreshContent(object parameter)
    {
        base.RefreshContent(parameter);

        OnStoreAvailableChanged();
    }

    public override void OnWillTransitionIn()
    {
        base.OnWillTransitionIn();

        SubscribeTo(GameEventCode.IAP_StoreAvailable, OnStoreAvailableChanged);
        SubscribeTo(GameEventCode.IAP_PurchaseStarted, OnIAPPurchaseStarted);
        SubscribeTo(GameEventCode.IAP_PurchaseComplete, OnIAPPurchaseComplete);
        SubscribeTo(WelnoDexEventCode.PopupClosed, OnPopupClosed);
    }

    protected virtual void OnStoreAvailableChanged()
    {
        if (m_storeUnavailablePanel != null)
        {
            m_storeUnavailablePanel.gameObject.SetActive(false);
        }

        UpdateStoreItems();
    }

    protected void OnIAPPurchaseStarted(System.Enum enum_value, object parameter)
    {
        // The OpenPopup event takes a two-item array: the popup name, then its data.
        EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.IAPBlockerPopup, new IAPBlockerPopup.Data() });        
    }

    protected void OnPopupClosed(System.Enum enum_value, object parameter)
    {
        // Only a closing popup whose name matches the blocker triggers the hook; other screens and
        // non-popups are ignored.
        if (parameter is HutchScreenBase)
        {
            HutchScreenBase popup = (HutchScreenBase)parameter;

            if (popup.IsPopup)
            {
                if (popup.PopupName == PopupNames.IAPBlockerPopup)
                {
                    IAPBlockerPopupClosed();
                }
            }
        }
    }

    protected bool IsStoreAvailable()
    {
        return HutchSingleton<IAPManager>.Get.IsStoreAvailable();
    }
 
    protected virtual void IAPBlockerPopupClosed()
    {

    }
}
