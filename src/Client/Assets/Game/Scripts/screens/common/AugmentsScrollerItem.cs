using System.Collections.Generic;
using UnityEngine;

//one row of AugmentsScrollRect: shows the augments of its row, one a column, with their apply and remove buttons
public class AugmentsScrollerItem : HutchScrollerItem
{
    [SerializeField] HutchText[] m_augmentNames;
    [SerializeField] HutchButton[] m_applyButtons;
    [SerializeField] HutchButton[] m_removeButtons;

    private List<Save.CarAugmentSaveData> m_augments;
    private bool m_isInventory;
    private bool m_isEmptySlot;
    private int m_colAugments;
    private int m_augmentsIndex;
    private CarUpgradesDatabase m_carUpgradesDatabase;

    public void Init(int colAugments, CarUpgradesDatabase carUpgradesDatabase)
    {
        m_colAugments = colAugments;
        m_carUpgradesDatabase = carUpgradesDatabase;
    }

    public void UpdateValues(List<Save.CarAugmentSaveData> augments, bool isInventory, bool isEmptySlot)
    {
        m_augments = augments;
        m_isInventory = isInventory;
        m_isEmptySlot = isEmptySlot;
        RefreshData();
    }

    protected override void OnIndexChanged(int index)
    {
        base.OnIndexChanged(index);
        m_augmentsIndex = index;
        RefreshData();
    }

    // In the inventory the augments are only listed. Over a slot, an empty slot takes any of them, and a filled
    // slot's augment, listed first, can be removed.
    private void RefreshData()
    {
        for (int i = 0; i < m_colAugments && i < m_augmentNames.Length; i++)
        {
            Save.CarAugmentSaveData augment = GetAugment(i);
            m_augmentNames[i].gameObject.SetActive(augment != null);
            if (augment != null)
            {
                UpgradeAugmentsData augmentData = m_carUpgradesDatabase.GetAugment(augment.ID);
                m_augmentNames[i].text = augmentData.Displayname;
                m_applyButtons[i].interactable = augmentData.Cashinstallprice <= HutchSaveManager<Save>.Current.Cash;
                m_removeButtons[i].interactable = augmentData.Golduninstallprice <= HutchSaveManager<Save>.Current.Gold;
            }

            bool isCurrent = !m_isEmptySlot && m_augmentsIndex * m_colAugments + i == 0;
            m_applyButtons[i].gameObject.SetActive(augment != null && !m_isInventory && m_isEmptySlot);
            m_removeButtons[i].gameObject.SetActive(augment != null && !m_isInventory && isCurrent);
        }
    }

    private Save.CarAugmentSaveData GetAugment(int column)
    {
        int augmentIndex = m_augmentsIndex * m_colAugments + column;
        if (m_augments != null && augmentIndex < m_augments.Count)
        {
            return m_augments[augmentIndex];
        }
        return null;
    }

    public void OnApplyClicked(int column)
    {
        EventRouter.Global.RouteEvent(GameUIEventCode.AugmentApply, GetAugment(column));
    }

    public void OnRemoveClicked(int column)
    {
        EventRouter.Global.RouteEvent(GameUIEventCode.AugmentRemove, GetAugment(column));
    }
}
