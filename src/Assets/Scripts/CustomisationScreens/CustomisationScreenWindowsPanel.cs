/*
 * Lists the car's window colour records in rows of s_elements_per_row with no separators; picking
 * one writes it into the preview window colour, and the selected key is read back from there.
 */
using System.Collections.Generic;

public class CustomisationScreenWindowsPanel : CustomisationScreenPanelSelectorBase
{
    private int m_scroller_items_required;

    public override void Refresh()
    {
        base.Refresh();

        UpdateRecordData();
    }

    /// <summary>
    /// Every tab shows the same list, so a tab change only redraws the scroller without recomputing
    /// the row count.
    /// </summary>
    protected override void OnSelectorTabChanged(int index)
    {
        UpdateScrollRect();
    }

    protected override bool OnCustomisationSelected(int row_index, int record_index)
    {
        CarCustomisationOptions options = AvailableCustomisationOptions();
        // An index at or past the list length returns false and leaves the preview unchanged.
        if (record_index < options.m_window_colours.Count)
        {
            CarWindowColourRecord record = options.m_window_colours[record_index];
            PreviewRecords().m_window_colour = record;
            return true;
        }

        return false;
    }

    protected override int ScrollerItemsRequired()
    {
        return m_scroller_items_required;
    }

    protected override CustomisationScrollItemData CustomisationScrollItemData(int row_index)
    {
        if (m_has_had_refresh && row_index < m_scroller_items_required)
        {
            List<CustomisationScrollItemElementData> element_data = new List<CustomisationScrollItemElementData>();

            // Row r covers records 3r to 3r + 2, clipped to the list length by the loop.
            int start_index = (s_elements_per_row * row_index);
            CarCustomisationOptions options = AvailableCustomisationOptions();

            for (int i = start_index; i < start_index + s_elements_per_row && i < options.m_window_colours.Count; i++)
            {
                CarWindowColourRecord record = options.m_window_colours[i];
                element_data.Add(new CustomisationScrollItemElementData(ModelName(), record.Colour().PreviewColour(), PaintCategory.Solid, PurchasedCustomisationOptions().OwnsRecord(record), record.CashCost(), CustomisationSelected, null, i, row_index, record.FactoryOption(), false, record.Key()));
            }

            return new CustomisationScrollItemData(element_data);
        }

        return null;
    }

    private void UpdateRecordData()
    {
        CarCustomisationOptions options = AvailableCustomisationOptions();
        // The row count changes only on Refresh; for example, 5 window colours give 2 rows.
        m_scroller_items_required = RowsForRecordCount(options.m_window_colours.Count);
    }

    protected override string SelectedElementKey()
    {
        CarCustomisationRecords p_records = PreviewRecords();
        // Empty string when there are no preview records or no window colour is set.
        if(p_records != null && p_records.m_window_colour != null)
        {
            return p_records.m_window_colour.Key();
        }

        return string.Empty;
    }
}
