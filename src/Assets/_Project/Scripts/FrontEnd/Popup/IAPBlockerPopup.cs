/*
 * Covers the screen while a store purchase is pending and listens for completion, failure and
 * cancellation. Completion and failure show a message and start a one-second countdown, which
 * Update runs down before closing. Cancellation closes at once.
 */
using UnityEngine;

using System;

public class IAPBlockerPopup : ZalnoviaPopupBase<IAPBlockerPopup.Data>
{
    public class Data : ZalnoviaPopupData
    {
        public Data() : base(null, null)
        {

        }
    }

    [SerializeField]
    private HutchText m_blockerPanelText;

    /// <summary>
    /// Cleared on transition-out so that Update stops counting once the popup is leaving.
    /// </summary>
    private bool m_open = false;
    /// <summary>
    /// A negative value means no countdown is running; Update only counts while the value is above
    /// zero.
    /// </summary>
    private float m_blockerPanelDismissTimer = -1.0f;

    public override void OnWillTransitionIn()
    {
        base.OnWillTransitionIn();

        m_open = true;

        SubscribeTo(GameEventCode.IAP_PurchaseComplete, OnIAPPurchaseComplete);
        SubscribeTo(GameEventCode.IAP_PurchaseFailed, OnIAPPurchaseFailed);
        SubscribeTo(GameEventCode.IAP_PurchaseCancelled, OnIAPPurchaseCancelled);

        m_blockerPanelText.text = "WAITING FOR STORE";
    }

    public override void OnWillTransitionOut()
    {
        base.OnWillTransitionOut();

        m_open = false;
    }

    protected void OnIAPPurchaseComplete(System.Enum enum_value, object parameter)
    {
        DismissScreenBlocker("PURCHASE COMPLETE!");
    }

    protected void OnIAPPurchaseFailed(System.Enum enum_value, object parameter)
    {
        DismissScreenBlocker("PURCHASE FAILED!");
    }

    protected void OnIAPPurchaseCancelled(System.Enum enum_value, object parameter)
    {
        DismissScreenBlockerImmediate();
    }

    protected void DismissScreenBlocker(string text)
    {
        m_blockerPanelText.text = text;
        m_blockerPanelDismissTimer = 1.0f;
    }

    protected void DismissScreenBlockerImmediate()
    {
        Close();
    }

    protected virtual void Update()
    {
        // At 60 frames per second, a 1.0 timer lasts about 60 frames. The frame that takes it to
        // zero or below closes the popup.
        if (m_open && m_blockerPanelDismissTimer > 0.0f)
        {
            m_blockerPanelDismissTimer -= Time.deltaTime;
            if (m_blockerPanelDismissTimer <= 0.0f)
            {
                Close();
            }
        }
    }
}
