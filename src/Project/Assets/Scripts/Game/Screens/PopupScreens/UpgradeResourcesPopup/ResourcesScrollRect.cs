/*
 * A scroll list of car resources laid out in rows. UpdateValues hands the list to every existing
 * row and sets the row count; each new row gets its slots and the current list when it is
 * instantiated.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourcesScrollRect : HutchScrollRect
{
    [SerializeField] int m_columnResources = 2;

    private List<Save.CarResourceSaveData> m_resources;
    private bool m_isEmptySlot;

    /// <summary>
    /// Holds every row created so far, so UpdateValues can reach them all.
    /// </summary>
    List<ResourcesScrollerItem> m_scrollItems = new List<ResourcesScrollerItem>();

    public void UpdateValues (List<Save.CarResourceSaveData> resources) {
        m_resources = resources;

        if (m_scrollItems != null) {
            foreach (ResourcesScrollerItem item in m_scrollItems)
            {
                item.UpdateValues(m_resources);
            }
        }

        // Two resources per row, rounded up: 5 resources give 5 / 2 + 5 % 2 = 2 + 1 = 3 rows.
        this.ItemCount = m_resources.Count / 2 + m_resources.Count % 2;
    }

    protected override void OnItemInstantiated(HutchScrollerItem item)
    {
        if (item is ResourcesScrollerItem) {
            var scrollItem = item as ResourcesScrollerItem;
            scrollItem.Init (m_columnResources, HutchSingleton<Game>.Get.CarUpgradesDatabase);
            // New rows take the latest list, including rows created after UpdateValues has run.
            scrollItem.UpdateValues (m_resources);
            m_scrollItems.Add (scrollItem);
        }
    }
}
