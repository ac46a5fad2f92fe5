/*
 * One row of resource slots. Init creates a fixed number of slot items from the prefab, and each
 * index change maps the row index onto positions in the shared resource list, filling slots past
 * the end of the list with an empty id.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourcesScrollerItem : HutchScrollerItem
{
    [SerializeField] GameObject m_resourcePrefab;

    private List<Save.CarResourceSaveData> m_resources;
    private int m_colResources;

    private int m_resourcesIndex;

    private List<UpgradeResourceItem> m_resourcesItems = new List<UpgradeResourceItem>();

    /// <summary>
    /// Only stores the list; the slots show it at the next index change.
    /// </summary>
    public void UpdateValues (List<Save.CarResourceSaveData> resources)
    {
        m_resources = resources;
    }

    protected override void OnIndexChanged(int index)
    {
        base.OnIndexChanged(index);

        m_resourcesIndex = index;

        if (m_resources != null) {
            for (int i = 0; i < m_resourcesItems.Count; i++) {
                // Row index times columns plus slot: row 2 with 2 columns covers resources 4 and
                // 5. If there are only 5 resources, slot 1 gets an empty GUID.
                int resourceIndex = m_resourcesIndex * m_colResources + i;
                if (resourceIndex < m_resources.Count) {
                    m_resourcesItems [i].UpdateValues (m_resources [resourceIndex].ID, 0);
                } else {
                    m_resourcesItems [i].UpdateValues (new GUID (string.Empty), 0);
                }
            }
        }
    }

    public void Init(int colResources, CarUpgradesDatabase carUpgradesDatabase){
        m_colResources = colResources;
        for (int i = 0; i < colResources; i++) {
            // Each slot is parented to this row, so the row's layout positions it.
            var go = Instantiate (m_resourcePrefab, Vector3.zero, Quaternion.identity, this.transform);
            UpgradeResourceItem resourceItem = go.GetComponent<UpgradeResourceItem> ();
            resourceItem.Init (carUpgradesDatabase);
            m_resourcesItems.Add (resourceItem);
        }
    }
}
