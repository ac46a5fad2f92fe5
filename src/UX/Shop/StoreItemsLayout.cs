/*
 * Arranges up to five IAP products, one large slot followed by four small ones, and routes
 * purchase clicks from its items back to the owning subscreen.
 */
using UnityEngine;
using System.Collections.Generic;
using P31RestKit;

public class StoreItemsLayout : MonoBehaviour
{
    [SerializeField] RectTransform m_large_item_parent;
    [SerializeField] RectTransform m_small_item1_parent;
    [SerializeField] RectTransform m_small_item2_parent;
    [SerializeField] RectTransform m_small_item3_parent;
    [SerializeField] RectTransform m_small_item4_parent;

    StoreItem m_large_item;
    StoreItem m_small_item1;
    StoreItem m_small_item2;
    StoreItem m_small_item3;
    StoreItem m_small_item4;

    ShopIAPSubscreenBase m_shop_subscreen;

    public void Init(ShopIAPSubscreenBase shop_subscreen, StoreItem large_item_prefab, StoreItem small_item_prefab, List<IAPManager.IAP> iaps)
    {
        // The ?? keeps the items from earlier Init calls, so repeated availability changes reuse
        // the same five instances instead of stacking new ones.
        m_large_item = m_large_item ?? Instantiate(large_item_prefab, m_large_item_parent);
        m_small_item1 = m_small_item1 ?? Instantiate(small_item_prefab, m_small_item1_parent);
        m_small_item2 = m_small_item2 ?? Instantiate(small_item_prefab, m_small_item2_parent);
        m_small_item3 = m_small_item3 ?? Instantiate(small_item_prefab, m_small_item3_parent);
        m_small_item4 = m_small_item4 ?? Instantiate(small_item_prefab, m_small_item4_parent);

        if (iaps.Count > 0)
        {
            m_large_item.Init(this, iaps[0]);

            StoreItem[] small_items = new StoreItem[]{ m_small_item1, m_small_item2, m_small_item3, m_small_item4 };
            // Product i+1 goes to small slot i. With 3 products, the large slot gets product 0,
            // the first two small slots get products 1 and 2, and the last two small slots keep
            // their earlier content.
            for (int  i = 0; i < small_items.Length && (i + 1) < iaps.Count; i++)
            {
                small_items[i].Init(this, iaps[i + 1]);
            }
        }

        m_shop_subscreen = shop_subscreen;
    }

    public void OnIAPPurchaseRequest(string iap)
    {
        m_shop_subscreen.OnIAPPurchaseRequest(iap);
    }

}
