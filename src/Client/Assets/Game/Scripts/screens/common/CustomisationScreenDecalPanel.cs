/*
 * Builds the decal customisation grid with two tabs: decals on tab 0 and decal colours on any
 * other tab. Choosing an item writes it into the preview records. The decal tab ends with one
 * extra "no decal" entry, so its row count is computed from the decal count plus one. Rows are
 * generated on demand from the available options, each holding up to s_elements_per_row elements.
 * Each element's record index is the same one OnCustomisationSelected later receives.
 * SelectedElementKey reports the key of the previewed choice for the active tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CustomisationScreenDecalPanel : CustomisationScreenPanelSelectorBase
{
    /// <summary>
    /// Row count for the active tab, recomputed by UpdateRecordData on refresh and on tab change.
    /// </summary>
    int m_scroller_items_required;
    bool m_editing_decals = true;

    /// <summary>
    /// Given to the no decal element and returned by SelectedElementKey when no decal is previewed,
    /// so the two keys match.
    /// </summary>
    private const string c_no_decal_key = "no_decal_key";

    #region CustomisationScreenPanelSelectorBase

    public override void Refresh()
    {
        base.Refresh();

        UpdateRecordData();
    }

    protected override void OnSelectorTabChanged(int index)
    {
        // Tab 0 edits decals, and every other index edits decal colours.
        m_editing_decals = (index == 0);

        UpdateRecordData();
        // UpdateRecordData runs first so m_scroller_items_required already reflects the new tab.
        UpdateScrollRect();
    }

    protected override bool OnCustomisationSelected(int row_index, int record_index)
    {
        CarCustomisationOptions customisation_options = AvailableCustomisationOptions();

        if (m_editing_decals != false)
        {
            // Record indices cover the decals, and the index equal to the decal count means no
            // decal. With 3 decals, 0 to 2 pick a decal, 3 clears it and larger indices return
            // false.
            if (record_index < customisation_options.m_decals.Count)
            {
                CarDecalRecord record = customisation_options.m_decals[record_index];

                // m_decal and m_no_decal are set as a pair so they never both mark a choice.
                PreviewRecords().m_decal = record;
                PreviewRecords().m_no_decal = false;

                return true;
            }
            else if (record_index == customisation_options.m_decals.Count)
            {
                PreviewRecords().m_no_decal = true;
                PreviewRecords().m_decal = null;

                return true;
            }
        }
        else if (m_editing_decals == false)
        {
            if (record_index < customisation_options.m_decal_colours.Count)
            {
                CarDecalColourRecord record = customisation_options.m_decal_colours[record_index];

                PreviewRecords().m_decal_colour = record;

                return true;
            }
        }

        return false;
    }

    protected override int ScrollerItemsRequired()
    {
        return m_scroller_items_required;
    }

    protected override CustomisationScrollItemData CustomisationScrollItemData(int row_index)
    {
        // Returns null before the first refresh and for rows at or past the required count.
        if (m_has_had_refresh != false && row_index < m_scroller_items_required)
        {
            CarCustomisationOptions customisation_options = AvailableCustomisationOptions();
            List<CustomisationScrollItemElementData> elements = new List<CustomisationScrollItemElementData>();

            // For example, with 4 elements per row, row 2 covers record indices 8 to 11.
            int start_record_index = CustomisationScreenPanelSelectorBase.s_elements_per_row * row_index;

            // If we are selecting a decal
            if (m_editing_decals != false)
            {
                int decal_index = start_record_index;
                // decal_index is declared outside the loop so that its final value shows whether
                // this row reached the end of the decal list.
                for (; decal_index < start_record_index + CustomisationScreenPanelSelectorBase.s_elements_per_row && decal_index < customisation_options.m_decals.Count; ++decal_index)
                {
                    CarDecalRecord decal = customisation_options.m_decals[decal_index];

                    elements.Add(new CustomisationScrollItemElementData(
                                    ModelName(),
                                    Color.white,
                                    PaintCategory.Solid,
                                    PurchasedCustomisationOptions().OwnsRecord(decal),
                                    decal.CashCost(),
                                    CustomisationSelected,
                                    decal.Decal().Thumbnail(),
                                    decal_index,
                                    row_index,
                                    decal.FactoryOption(),
                                    false,
                                    decal.Key()));
                }

                // Build the "no decal" item
                if (decal_index == customisation_options.m_decals.Count && elements.Count < CustomisationScreenPanelSelectorBase.s_elements_per_row)
                {
                    // Added only in the row where the decals end and a slot remains. With 4 per
                    // row and 4 decals, row 0 is full, so this element lands alone in row 1 at
                    // index 4, which RowsForRecordCount(count + 1) provides.
                    elements.Add(new CustomisationScrollItemElementData(
                                    ModelName(),
                                    Color.white,
                                    PaintCategory.Solid,
                                    false,
                                    0,
                                    CustomisationSelected,
                                    null,
                                    decal_index,
                                    row_index,
                                    false,
                                    true,
                                    c_no_decal_key));
                }
            }
            else
            {
                // Otherwise we are selecting a decal colour
                for (int decal_colour_index = start_record_index; decal_colour_index < start_record_index + CustomisationScreenPanelSelectorBase.s_elements_per_row && decal_colour_index < customisation_options.m_decal_colours.Count; ++decal_colour_index)
                {
                    CarDecalColourRecord decal_colour = customisation_options.m_decal_colours[decal_colour_index];

                    elements.Add(new CustomisationScrollItemElementData(ModelName(), decal_colour.Colour1().PreviewColour(),
                                    PaintCategory.Solid,
                                    PurchasedCustomisationOptions().OwnsRecord(decal_colour),
                                    decal_colour.CashCost(),
                                    CustomisationSelected,
                                    null,
                                    decal_colour_index,
                                    row_index,
                                    decal_colour.FactoryOption(),
                                    false,
                                    decal_colour.Key()));
                }
            }

            return new CustomisationScrollItemData(elements);
        }

        return null;
    }

    #endregion

    #region internal Methods

    void UpdateRecordData()
    {
        CarCustomisationOptions customisation_options = AvailableCustomisationOptions();

        if (m_editing_decals != false)
        {
            // The extra record makes room for the no decal element.
            m_scroller_items_required = RowsForRecordCount(customisation_options.m_decals.Count + 1);
        }
        else
        {
            m_scroller_items_required = RowsForRecordCount(customisation_options.m_decal_colours.Count);
        }
    }

    protected override string SelectedElementKey()
    {
        CarCustomisationRecords records = PreviewRecords();
        if (records != null)
        {
            // On the decal tab, a previewed decal takes precedence over the no decal flag.
            if (m_editing_decals == true)
            {
                if (records.m_decal != null)
                {
                    return records.m_decal.Key();
                }
                else if (records.m_no_decal == true)
                {
                    return c_no_decal_key;
                }
            }
            else if (m_editing_decals == false)
            {
                if (records.m_decal_colour != null)
                {
                    return records.m_decal_colour.Key();
                }
            }
        }

        // An empty string means nothing is previewed for the active tab.
        return string.Empty;
    }

    #endregion
}
