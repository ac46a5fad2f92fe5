/*
 * Fills a fixed layout of one large and four small loot crate slots from a list of purchases. Item
 * views are created from the prefabs on the first Init and kept, so later calls only re-run Init
 * on them. The first purchase goes to the large slot and the next four, in order, go to the small
 * slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI display responsible for populating products to be purchased in the ShopPanel.
/// For each item, see LootCrateItem.cs.
/// </summary>
public class LootCratesItemsLayout : MonoBehaviour
{
	[SerializeField] private RectTransform m_large_item_parent;
	[SerializeField] private RectTransform m_small_item1_parent;
	[SerializeField] private RectTransform m_small_item2_parent;
	[SerializeField] private RectTransform m_small_item3_parent;
	[SerializeField] private RectTransform m_small_item4_parent;

    private LootCrateItem m_large_item;
	private LootCrateItem m_small_item1;
	private LootCrateItem m_small_item2;
	private LootCrateItem m_small_item3;
	private LootCrateItem m_small_item4;

	public void Init( LootCrateItem large_item_prefab, LootCrateItem small_item_prefab, List<ShopLootCratesSubscreen.LootCratePurchase> purchases, System.Action<ShopLootCratesSubscreen.LootCratePurchase, LootCrateData> purchaseCallback )
    {
		m_large_item = m_large_item ?? Instantiate( large_item_prefab, m_large_item_parent );
		m_small_item1 = m_small_item1 ?? Instantiate( small_item_prefab, m_small_item1_parent );
		m_small_item2 = m_small_item2 ?? Instantiate( small_item_prefab, m_small_item2_parent );
		m_small_item3 = m_small_item3 ?? Instantiate( small_item_prefab, m_small_item3_parent );
		m_small_item4 = m_small_item4 ?? Instantiate( small_item_prefab, m_small_item4_parent );

		// With an empty list no view is initialised, although all five views are still created.
		if( purchases.Count > 0 )
		{
			m_large_item.Init( purchases[ 0 ], purchaseCallback);

			LootCrateItem[] smallItems = { m_small_item1, m_small_item2,
                                  m_small_item3, m_small_item4 };

			// The loop stops when it runs out of either slots or purchases. For example, with 3
			// purchases, small slots 1 and 2 get purchases 1 and 2, and slots 3 and 4 are not
			// initialised by this call.
			for( int i = 0; i < smallItems.Length && ( i + 1 ) < purchases.Count; ++i )
			{
				smallItems[ i ].Init( purchases[ i + 1 ], purchaseCallback );
			}
		}
    }
}
