/*
 * IAP subscreen that, when the store is available, initialises its layout with an empty product
 * list. The first time, it also creates one KeyLabel per LootCrateType, and it refreshes those
 * labels on each enable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Pixelplacement;

public class ShopLootBoxSubscreen : ShopIAPSubscreenBase
{
    [SerializeField] RectTransform m_keysParent;
    [SerializeField] KeyLabel m_keyPrefab;

    private Dictionary<LootCrateType, KeyLabel> m_keys = new Dictionary<LootCrateType, KeyLabel>();

    protected override void OnStoreAvailableChanged()
    {
        UpdateStoreItems();
    }

    protected override void ApplyIAPPurchase(string currency, int amount)
    {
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

    private void UpdateStoreItems()
    {
        if (IsStoreAvailable())
        {
            List<IAPManager.IAP> products = new List<IAPManager.IAP>();

            // With an empty list the layout still instantiates its five item slots but initialises
            // none of them.
            m_items_layout.Init(this, m_large_item_prefab, m_small_item_prefab, products);

            // The guard stops labels from being created again on later availability changes.
            if(m_keys.Count == 0)
            {
                foreach(var key in EnumUtils.GetValues<LootCrateType>())
                {
                    KeyLabel label = Instantiate(m_keyPrefab, m_keysParent);
                    label.Init(key);
                    m_keys[key] = label;
                }
            }
        }
    }


}
