/*
 * Spends saved crate keys on loot crates rather than real money. Awake sorts the configured
 * purchases by box count, descending, builds the layout with SelectBox as the click callback, and
 * creates a KeyLabel per LootCrateType. SelectBox opens a confirmation popup only when the player
 * holds enough keys. Confirming runs PurchaseBox, which deducts the keys, rolls one reward per box
 * and opens the reward popup.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Pixelplacement;
using System;

public class ShopLootCratesSubscreen : ShopSubscreenBase
{
    [SerializeField] LootCratesItemsLayout m_itemsLayoutPrefab;
    [SerializeField] protected LootCrateItem m_largeItemPrefab;
    [SerializeField] protected LootCrateItem m_smallItemPrefab;

    [SerializeField] RectTransform m_keysParent;
    [SerializeField] KeyLabel m_keyPrefab;

    [SerializeField] List<LootCratePurchase> m_purchases;

    private LootCratesItemsLayout m_items_layout;
    private Dictionary<LootCrateType, KeyLabel> m_keys = new Dictionary<LootCrateType, KeyLabel>();

    public override void SubscreenRefreshContent(object payload)
    {
        base.SubscreenRefreshContent (payload);
    }

    void Awake()
    {
        m_items_layout = Instantiate(m_itemsLayoutPrefab, transform);

        // Largest bundle first in the list passed to the layout: box amounts 1, 10, 5 become 10,
        // 5, 1.
        m_purchases.Sort( (LootCratePurchase lhs, LootCratePurchase rhs) =>
            {
                return -1 * lhs.m_boxesAmount.CompareTo(rhs.m_boxesAmount);
            }
        );
        m_items_layout.Init(m_largeItemPrefab, m_smallItemPrefab, m_purchases, SelectBox);

        foreach(var key in EnumUtils.GetValues<LootCrateType>())
        {
            KeyLabel label = Instantiate(m_keyPrefab, m_keysParent);
            label.Init(key);
            m_keys[key] = label;
        }
    }

    private void OnEnable()
    {
        if(m_keys.Count != 0)
        {
            foreach(var key in EnumUtils.GetValues<LootCrateType>())
            {
                m_keys[key].RefreshData();
            }
        }
    }

    [Serializable]
    public class LootCratePurchase
    {
        public string m_id;
        public string m_crateId;
        public int m_boxesAmount;
    }

    public void SelectBox(LootCratePurchase purchase, LootCrateData crate)
    {
        // Keys required are price times boxes: a 3-key crate bought as 5 boxes needs 15 keys of
        // that crate's type. With fewer keys, or a null crate, the click does nothing.
        if(crate != null && HutchSaveManager<Save>.Current.CrateKeys[crate.m_type] >= crate.m_keyPrice * purchase.m_boxesAmount)
        {
            PurchaseConfirmationPopup.Data data = new PurchaseConfirmationPopup.Data(() =>
                {
                    PurchaseBox(purchase, crate);
                }
            );

            EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, PopupNames.PurchaseConfirmationPopup, data);
        }
    }

    public void PurchaseBox(LootCratePurchase purchase, LootCrateData crate)
    {
        // Deducts the same amount SelectBox checked. The label refreshes at once, so the new key
        // count shows before the reward popup opens.
        HutchSaveManager<Save>.Current.CrateKeys[crate.m_type] -= crate.m_keyPrice * purchase.m_boxesAmount;
        m_keys[crate.m_type].RefreshData();
        LootCrateReward[] rewards = new LootCrateReward[purchase.m_boxesAmount];
        for(int i = 0; i < purchase.m_boxesAmount; i++)
        {
            rewards[i] = crate.Roll();
        }
        LootCrateRewardPopup.Data data = new LootCrateRewardPopup.Data(rewards);
        EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, PopupNames.LootCrateRewardPopup, data);
    }

}
