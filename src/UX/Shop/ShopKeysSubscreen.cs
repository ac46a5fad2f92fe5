/*
 * Sells crate keys through IAP. When the store is available it picks store-visible products whose
 * game item is one of the four key currency names, orders them by quantity and hands them to the
 * layout. On first use it also creates one KeyLabel per LootCrateType. A completed purchase adds
 * the reward amount to the matching key count in the save and refreshes that label.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Pixelplacement;
using System;

public class ShopKeysSubscreen : ShopIAPSubscreenBase
{
    /// <summary>
    /// Indexes 0 to 3 map in order to Bronze, Silver, Gold and Platinum in ApplyIAPPurchase; a
    /// currency that is not in this array is ignored.
    /// </summary>
    static string[] s_iap_currency = new string[]{ "BronzeKey", "SilverKey", "GoldKey", "PlatinumKey" };
    [SerializeField] RectTransform m_keysParent;
    [SerializeField] KeyLabel m_keyPrefab;

    private Dictionary<LootCrateType, KeyLabel> m_keys = new Dictionary<LootCrateType, KeyLabel>();

    protected override void OnStoreAvailableChanged()
    {
        UpdateStoreItems();
    }

    protected override void ApplyIAPPurchase(string currency, int amount)
    {
        if (currency == s_iap_currency[0])
        {
            HutchSaveManager<Save>.Current.CrateKeys[LootCrateType.Bronze] += amount;
            m_keys[LootCrateType.Bronze].RefreshData();
        }
        else if (currency == s_iap_currency[1])
        {
            HutchSaveManager<Save>.Current.CrateKeys[LootCrateType.Silver] += amount;
            m_keys[LootCrateType.Silver].RefreshData();
        }
        else if (currency == s_iap_currency[2])
        {
            HutchSaveManager<Save>.Current.CrateKeys[LootCrateType.Gold] += amount;
            m_keys[LootCrateType.Gold].RefreshData();
        }
        else if (currency == s_iap_currency[3])
        {
            HutchSaveManager<Save>.Current.CrateKeys[LootCrateType.Platinum] += amount;
            m_keys[LootCrateType.Platinum].RefreshData();
        }
    }

    private void OnEnable()
    {
        // Labels exist only once the store has been available, so an earlier enable skips the
        // refresh instead of failing the dictionary lookup.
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
            foreach (IAPManager.IAP store_iap in IAPManager.Get.m_IAPProducts)
            {
                if (store_iap.m_bShowInStore && Array.Exists(s_iap_currency, element => element == store_iap.m_sGameItem ))
                {
                    products.Add(store_iap);
                }
            }
            // Sorted by quantity, descending, so the largest pack lands in the layout's large
            // slot: quantities 5, 20, 10 become 20, 10, 5.
            products.Sort( (IAPManager.IAP lhs, IAPManager.IAP rhs) =>
                {
                    return -1 * lhs.m_nQuantity.CompareTo(rhs.m_nQuantity);
                }
            );

            m_items_layout.Init(this, m_large_item_prefab, m_small_item_prefab, products);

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
