/*
 * A recycled scroller row: when it moves to a new index, it fetches that row's data from the
 * panel's callback and shows either the element row or the separator row. It then refreshes the
 * element selection highlight.
 */
using UnityEngine;

public class CustomisationScrollItem : HutchScrollerItem
{
    [SerializeField]
    private CustomisationScrollItemElementRow m_item_element_row;

    [SerializeField]
    private CustomisationScrollItemSeparatorRow m_item_separator_row;

    /// <summary>
    /// Set by ItemInstantiated; until then RefreshData does nothing.
    /// </summary>
    private CustomisationScreenPanelSelectorBase.RowDataAccessorCallback m_data_callback;


    public void ItemInstantiated(CustomisationScreenPanelSelectorBase.RowDataAccessorCallback callback, CustomisationScrollRect.ScrollRectToggleGroup toggle_group)
    {
        m_data_callback = callback;
        m_item_element_row.ItemInstantiated(toggle_group);
    }

    protected override void OnIndexChanged(int index)
    {
        base.OnIndexChanged(index);
        RefreshData(index);
        SelectedElementChanged();
    }

    public void SelectedElementChanged()
    {
        // Only an active element row is updated; separator rows have no elements.
        if (m_item_element_row.gameObject.activeSelf)
        {
            m_item_element_row.SelectedElementChanged();
        }
    }

    private void RefreshData(int index)
    {
        if (m_data_callback != null)
        {
            CustomisationScrollItemData data = m_data_callback(index);
            // A null result, as before the panel's first Refresh, leaves both rows as they were.
            if(data != null)
            {
                // A data object with an empty element list is treated as a separator row.
                bool is_element_row = data.m_element_data != null && data.m_element_data.Count > 0;
                if (is_element_row)
                {
                    m_item_element_row.Activate(data.m_element_data);
                    m_item_separator_row.Deactivate();
                }
                else
                {
                    m_item_element_row.Deactivate();
                    m_item_separator_row.Activate(data.m_separator_data);
                }
            }
        }
    }
}
