/*
 * Lists wheel, wheel colour, tyre or caliper colour records in rows of s_elements_per_row,
 * depending on which area is active. UpdateRecordData turns the active area's record count into a
 * row count. CustomisationScrollItemData builds one row of element data from the matching option
 * list, and a selection writes the chosen record into the matching preview slot. The area starts
 * as WheelColours, and the tab handler switches only between WheelColours and CaliperColours.
 */
using System.Collections.Generic;

public class CustomisationScreenWheelsPanel : CustomisationScreenPanelSelectorBase
{
    private enum ActiveCustomisationArea
    {
        Wheels,
        WheelColours,
        Tyres,
        CaliperColours,
    }

    /// <summary>
    /// Starts at 0 and is set by UpdateRecordData for the active area.
    /// </summary>
    private int m_scroller_items_required;
    /// <summary>
    /// Drives every switch in this class; each area reads its own list from
    /// AvailableCustomisationOptions.
    /// </summary>
    private ActiveCustomisationArea m_active_customisation_area = ActiveCustomisationArea.WheelColours;


    public override void Refresh()
    {
        base.Refresh();

        // Only the row count is recomputed here; the scroller is redrawn through UpdateScrollRect
        // on a tab change or in OnEnable.
        UpdateRecordData();
    }

    protected override void OnSelectorTabChanged(int index)
    {
        // Tab 0 selects WheelColours and every other index selects CaliperColours, so this handler
        // never picks Wheels or Tyres.
        ActiveCustomisationArea cat = (index == 0) ? ActiveCustomisationArea.WheelColours : ActiveCustomisationArea.CaliperColours;
        m_active_customisation_area = cat;

        // Recomputes the row count before UpdateScrollRect reads it.
        UpdateRecordData();
        UpdateScrollRect();
    }

    protected override bool OnCustomisationSelected(int row_index, int record_index)
    {
        // record_index is an index into the active area's whole list, since rows here have no
        // separators.
        switch (m_active_customisation_area)
        {
            case ActiveCustomisationArea.Wheels: return WheelCustomisationSelected(record_index);
            case ActiveCustomisationArea.WheelColours: return WheelColourCustomisationSelected(record_index);
            case ActiveCustomisationArea.Tyres: return TyreCustomisationSelected(record_index);
            case ActiveCustomisationArea.CaliperColours: return CaliperColourCustomisationSelected(record_index);
        }

        return false;
    }

    protected override int ScrollerItemsRequired()
    {
        return m_scroller_items_required;
    }

    protected override CustomisationScrollItemData CustomisationScrollItemData(int row_index)
    {
        // Returns null before the first Refresh and for rows at or past the row count.
        if (m_has_had_refresh && row_index < m_scroller_items_required)
        {
            List<CustomisationScrollItemElementData> element_data = new List<CustomisationScrollItemElementData>();

            // Rows map straight onto the list: row 2 covers records 6, 7 and 8, clipped to the
            // list length by the loops below.
            int start_index = (s_elements_per_row * row_index);
            switch (m_active_customisation_area)
            {
                case ActiveCustomisationArea.Wheels: CreateWheelCustomisationElementData(element_data, start_index, row_index); break;
                case ActiveCustomisationArea.WheelColours: CreateWheelColourCustomisationElementData(element_data, start_index, row_index); break;
                case ActiveCustomisationArea.Tyres: CreateTyreCustomisationElementData(element_data, start_index, row_index); break;
                case ActiveCustomisationArea.CaliperColours: CreateCaliperColourCustomisationElementData(element_data, start_index, row_index); break;
            }

            return new CustomisationScrollItemData(element_data);
        }
        
        return null;
    }

    private void UpdateRecordData()
    {
        CarCustomisationOptions options = AvailableCustomisationOptions();

        switch (m_active_customisation_area)
        {
            case ActiveCustomisationArea.Wheels: m_scroller_items_required = RowsForRecordCount(options.m_wheels.Count); break;
            case ActiveCustomisationArea.WheelColours: m_scroller_items_required = RowsForRecordCount(options.m_wheel_colours.Count); break;
            case ActiveCustomisationArea.Tyres: m_scroller_items_required = RowsForRecordCount(options.m_tyres.Count); break;
            case ActiveCustomisationArea.CaliperColours: m_scroller_items_required = RowsForRecordCount(options.m_caliper_colours.Count); break;
            // A value outside the four areas leaves no rows.
            default: m_scroller_items_required = 0; break;
        }
    }

    private bool WheelCustomisationSelected(int record_index)
    {
        CarCustomisationOptions options = AvailableCustomisationOptions();
        // An index at or past the list length returns false and leaves the preview unchanged.
        if(record_index < options.m_wheels.Count)
        {
            CarWheelRecord record = options.m_wheels[record_index];
            // Writes into the screen's preview records; the base CustomisationSelected then
            // notifies the screen.
            PreviewRecords().m_wheel = record;
            return true;
        }

        return false;
    }

    private bool WheelColourCustomisationSelected(int record_index)
    {
        CarCustomisationOptions options = AvailableCustomisationOptions();
        if (record_index < options.m_wheel_colours.Count)
        {
            CarWheelColourRecord record = options.m_wheel_colours[record_index];
            PreviewRecords().m_wheel_colour = record;
            return true;
        }

        return false;
    }

    private bool TyreCustomisationSelected(int record_index)
    {
        CarCustomisationOptions options = AvailableCustomisationOptions();
        if (record_index < options.m_tyres.Count)
        {
            CarTyreRecord record = options.m_tyres[record_index];
            PreviewRecords().m_tyre = record;
            return true;
        }

        return false;
    }

    private bool CaliperColourCustomisationSelected(int record_index)
    {
        CarCustomisationOptions options = AvailableCustomisationOptions();
        if (record_index < options.m_caliper_colours.Count)
        {
            CarCaliperColourRecord record = options.m_caliper_colours[record_index];
            PreviewRecords().m_caliper_colour = record;
            return true;
        }

        return false;
    }

    private void CreateWheelCustomisationElementData(List<CustomisationScrollItemElementData> element_data, int start_index, int row_index)
    {
        CarCustomisationOptions options = AvailableCustomisationOptions();

        // Wheel and tyre rows show a thumbnail with a white tint, while the colour areas pass
        // their preview colour and no thumbnail; every area passes PaintCategory.Solid.
        for (int i = start_index; i < start_index + s_elements_per_row && i < options.m_wheels.Count; i++)
        {
            CarWheelRecord record = options.m_wheels[i];
            // Stores the list index i, the row index and the record key alongside the
            // CustomisationSelected callback.
            element_data.Add(new CustomisationScrollItemElementData(ModelName(), UnityEngine.Color.white, PaintCategory.Solid, PurchasedCustomisationOptions().OwnsRecord(record), record.CashCost(), CustomisationSelected, record.Wheel().Thumbnail(), i, row_index, record.FactoryOption(), false, record.Key()));
        }
    }

    private void CreateWheelColourCustomisationElementData(List<CustomisationScrollItemElementData> element_data, int start_index, int row_index)
    {
        CarCustomisationOptions options = AvailableCustomisationOptions();

        for (int i = start_index; i < start_index + s_elements_per_row && i < options.m_wheel_colours.Count; i++)
        {
            CarWheelColourRecord record = options.m_wheel_colours[i];
            element_data.Add(new CustomisationScrollItemElementData(ModelName(), record.Colour().PreviewColour(), PaintCategory.Solid, PurchasedCustomisationOptions().OwnsRecord(record), record.CashCost(), CustomisationSelected, null, i, row_index, record.FactoryOption(), false, record.Key()));
        }
    }

    private void CreateTyreCustomisationElementData(List<CustomisationScrollItemElementData> element_data, int start_index, int row_index)
    {
        CarCustomisationOptions options = AvailableCustomisationOptions();

        for (int i = start_index; i < start_index + s_elements_per_row && i < options.m_tyres.Count; i++)
        {
            CarTyreRecord record = options.m_tyres[i];
            // Same layout as the wheel rows, reading the tyre list and each tyre's thumbnail.
            element_data.Add(new CustomisationScrollItemElementData(ModelName(), UnityEngine.Color.white, PaintCategory.Solid, PurchasedCustomisationOptions().OwnsRecord(record), record.CashCost(), CustomisationSelected, record.Tyre().Thumbnail(), i, row_index, record.FactoryOption(), false, record.Key()));
        }
    }

    private void CreateCaliperColourCustomisationElementData(List<CustomisationScrollItemElementData> element_data, int start_index, int row_index)
    {
        CarCustomisationOptions options = AvailableCustomisationOptions();

        for (int i = start_index; i < start_index + s_elements_per_row && i < options.m_caliper_colours.Count; i++)
        {
            CarCaliperColourRecord record = options.m_caliper_colours[i];
            // Same layout as the wheel colour rows, reading the caliper colour list.
            element_data.Add(new CustomisationScrollItemElementData(ModelName(), record.Colour().PreviewColour(), PaintCategory.Solid, PurchasedCustomisationOptions().OwnsRecord(record), record.CashCost(), CustomisationSelected, null, i, row_index, record.FactoryOption(), false, record.Key()));
        }
    }

    protected override string SelectedElementKey()
    {
        // Returns the active area's preview record key, or an empty string when there are no
        // preview records or that slot is null.
        CarCustomisationRecords p_records = PreviewRecords();
        if (p_records != null)
        {
            switch (m_active_customisation_area)
            {
                case ActiveCustomisationArea.Wheels:
                    {
                        if (p_records.m_wheel != null)
                        {
                            return p_records.m_wheel.Key();
                        }
                        break;
                    }

                case ActiveCustomisationArea.WheelColours:
                    {
                        if (p_records.m_wheel_colour != null)
                        {
                            return p_records.m_wheel_colour.Key();
                        }
                        break;
                    }

                case ActiveCustomisationArea.Tyres:
                    {
                        if (p_records.m_tyre != null)
                        {
                            return p_records.m_tyre.Key();
                        }
                        break;
                    }

                case ActiveCustomisationArea.CaliperColours:
                    {
                        if (p_records.m_caliper_colour != null)
                        {
                            return p_records.m_caliper_colour.Key();
                        }
                        break;
                    }
            }
        }

        return string.Empty;
    }
}
