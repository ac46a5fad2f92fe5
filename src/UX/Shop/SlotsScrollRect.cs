/*
 * Scroll view of augment slots laid out in rows of m_rowSlots. UpdateValues counts the current
 * car's slots for an upgrade type across all stages, sets the row count, then pushes the save data
 * to every row already instantiated.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Pixelplacement;

public class SlotsScrollRect : HutchScrollRect
{
    [SerializeField] int m_rowSlots = 5;

    private List<SlotsScrollerItem> m_scrollItems = new List<SlotsScrollerItem>();

    public void UpdateValues(CarUpgradeType carUpgradeType)
    {
        int slots = 0;
        var upgradeLevel = HutchSaveManager<Save>.Current.GetCurrentCar().UpgradeLevels[carUpgradeType];
        foreach(var elem in upgradeLevel.AugmentSlots)
        {
            slots += elem.Count;
        }

        // Rounds up so a partial row still shows: 12 slots at 5 per row give 3 rows.
        ItemCount = Mathf.CeilToInt((float)slots / (float)m_rowSlots);

        foreach(var scrollerItem in m_scrollItems)
        {
            scrollerItem.UpdateValues(carUpgradeType, upgradeLevel);
        }

    }

    protected override void OnItemInstantiated (HutchScrollerItem item)
    {
        if(item is SlotsScrollerItem)
        {
            SlotsScrollerItem scrollerItem = item as SlotsScrollerItem;
            scrollerItem.Init(m_rowSlots, HutchSingleton<Game>.Get.CarUpgradesDatabase);
            m_scrollItems.Add(scrollerItem);
        }
    }
}
