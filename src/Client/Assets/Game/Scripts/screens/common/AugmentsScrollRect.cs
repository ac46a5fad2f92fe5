/*
 * Feeds a list of car augment save data into a scrolling list laid out in rows. UpdateValues
 * stores the list and flags, pushes them to every row item created so far and resets the row
 * count. OnItemInstantiated gives rows created later the same current data.
 */
using System.Collections.Generic;
using UnityEngine;

//has a list of AugmentsScrollerItem and populates with data
public class AugmentsScrollRect : HutchScrollRect
{
    [SerializeField]
    private int m_columnAugments = 2;

    private List<Save.CarAugmentSaveData> m_augments;
    private List<AugmentsScrollerItem> m_scrollItems = new List<AugmentsScrollerItem>();
    private bool m_isEmptySlot;
    private bool m_isInventory;

    public void UpdateValues(List<Save.CarAugmentSaveData> augments, bool isInventory, bool isEmptySlot = true)
    {
        m_augments = augments;
        m_isInventory = isInventory;
        m_isEmptySlot = isEmptySlot;

        if (m_scrollItems != null)
        {
            // Update the contents of all scroll items.
            foreach (AugmentsScrollerItem augmentItem in m_scrollItems)
            {
                augmentItem.UpdateValues(m_augments, m_isInventory, m_isEmptySlot);
            }
        }
        // Row count is the augment count halved and rounded up, so 5 augments give 5/2 + 5%2 = 2 +
        // 1 = 3 rows.
        ItemCount = m_augments.Count / 2 + m_augments.Count % 2;
    }

    protected override void OnItemInstantiated(HutchScrollerItem item)
    {
        if (item is AugmentsScrollerItem)
        {
            AugmentsScrollerItem augItem = (item as AugmentsScrollerItem);
            // Init receives the serialized column count and the upgrades database before
            // UpdateValues supplies the data.
            augItem.Init(m_columnAugments, Game.Get.CarUpgradesDatabase);
            augItem.UpdateValues(m_augments, m_isInventory, m_isEmptySlot);
            m_scrollItems.Add(augItem);
        }
    }
}
