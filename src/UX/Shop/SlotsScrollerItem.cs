/*
 * One scroller row holding m_rowSlots SlotItems. Row index times row size, plus position in the
 * row, gives each slot's flat index, which SlotItem turns into a stage and slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SlotsScrollerItem : HutchScrollerItem
{
    [SerializeField] GameObject m_slotPrefab;

    private List<SlotItem> m_slots = new List<SlotItem>();

    private Save.CarUpgradeLevelSaveData m_upgradeLevel;
    private int m_rowSlots;

    private int m_slotIndex;

    public void UpdateValues(CarUpgradeType carUpgradeType, Save.CarUpgradeLevelSaveData upgradeLevel)
    {
        m_upgradeLevel = upgradeLevel;
        for(int i = 0; i < m_slots.Count; i++)
        {
            m_slots[i].UpdateValues(carUpgradeType, m_upgradeLevel);
            // Row 2 with 5 slots per row feeds its slots flat indexes 10 to 14.
            m_slots[i].OnIndexChanged(m_slotIndex * m_rowSlots + i);
        }
    }
    
    protected override void OnIndexChanged(int index)
    {
        base.OnIndexChanged(index);
        m_slotIndex = index;

        // Before the first UpdateValues no save data is set, so an index change is only stored in
        // m_slotIndex for later use.
        if(m_upgradeLevel != null)
        {
            for(int i = 0; i < m_slots.Count; i++)
            {
                m_slots[i].OnIndexChanged(index * m_rowSlots + i);
            }
            
        }
    }

    public void Init(int rowSlots, CarUpgradesDatabase carUpgradesDatabase)
    {
        m_rowSlots = rowSlots;
        // Called once per row by the scroll rect; each call adds rowSlots more slot objects.
        for(int i = 0; i < rowSlots; i++)
        {
            GameObject slotObject = Instantiate(m_slotPrefab, Vector3.zero, Quaternion.identity, transform);
            SlotItem slotItem = slotObject.GetComponent<SlotItem>();
            slotItem.Init(carUpgradesDatabase);
            m_slots.Add(slotObject.GetComponent<SlotItem>());
        }
    }

}
