/*
 * Gold version of the IAP shop subscreen: it keeps the products shown in the store whose game item
 * is Gold, orders them by descending quantity for the items layout, and credits Gold when an
 * applied purchase is in that currency.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopGoldSubscreen : ShopIAPSubscreenBase
{
    static string s_iap_currency = "Gold";

    // protected overrides
    protected override void OnStoreAvailableChanged()
    {
        UpdateStoreItems();
    }

    protected override void ApplyIAPPurchase(string currency, int amount)
    {
        // A purchase applied in any other currency does not change Gold.
        if ( currency == s_iap_currency )
        {
            HutchSaveManager<Save>.Current.Gold += amount;
        }
    }

    // private
    private void UpdateStoreItems()
    {
        if ( IsStoreAvailable () )
        {
            List<IAPManager.IAP> gold_products = new List<IAPManager.IAP> ();
            foreach ( IAPManager.IAP product in HutchSingleton<IAPManager>.Get.m_IAPProducts ) 
            {
                if ( product.m_bShowInStore && product.m_sGameItem == s_iap_currency ) {
                    gold_products.Add ( product );
                }
            }
            gold_products.Sort ( delegate ( IAPManager.IAP lhs, IAPManager.IAP rhs ) 
            {
                // Flipping the sign of the comparison puts the largest gold packs first;
                // quantities 100, 50 and 500 are shown as 500, 100 and 50.
                return -1 * lhs.m_nQuantity.CompareTo(rhs.m_nQuantity);
            }
            );
            m_items_layout.Init(this, m_large_item_prefab, m_small_item_prefab, gold_products);
        }
    }
}
