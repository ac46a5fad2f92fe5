/*
 * Shows the paint records for one paint area (body, hood or roof) as scroller rows of up to
 * s_elements_per_row records, grouped by paint category. Each non-empty category gets a separator
 * row in front of its records. UpdateRecordData picks the option set for the active area, lays out
 * the rows and stores each category's separator row. The row lookups use those stored rows to map
 * a scroller row back to its category, list and start index. Picking an element writes the record
 * into the preview records for the active area, and the selected key is read back from there.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class CustomisationScreenPaintPanel : CustomisationScreenPanelSelectorBase
{
    /// <summary>
    /// Set to Body in Awake; a tab change casts the tab index straight to this enum, so tab order
    /// has to follow the enum's values.
    /// </summary>
    private PaintAreaCategory m_active_paint_area_category;
    private CarCustomisationPaintOptions m_active_paint_options;
    /// <summary>
    /// Total rows including one separator per non-empty category; keeps its last value when the
    /// active options are null.
    /// </summary>
    private int m_scroller_items_required;

    /// <summary>
    /// Both serialized arrays are indexed by (int)PaintCategory, so they need one entry per
    /// category in enum order.
    /// </summary>
    [SerializeField]
    private LocalisationKeysClass[] m_separator_localisation_keys = new LocalisationKeysClass[EnumUtils.Count<PaintCategory>()];

    [SerializeField]
    private Sprite[] m_separator_sprites = new Sprite[EnumUtils.Count<PaintCategory>()];

    /// <summary>
    /// Separator row for each category, indexed by (int)PaintCategory, or -1 when that category has
    /// no records and so no rows.
    /// </summary>
    private int[] m_paint_category_separator_row_indices = new int[EnumUtils.Count<PaintCategory>()];


    private void Awake()
    {
        m_active_paint_area_category = PaintAreaCategory.Body;
    }

    public override void Refresh()
    {
        base.Refresh();

        UpdateRecordData();
    }

    protected override void OnSelectorTabChanged(int index)
    {
        PaintAreaCategory cat = (PaintAreaCategory)index;
        m_active_paint_area_category = cat;

        // The row layout has to be rebuilt before UpdateScrollRect, which reads the row count and
        // selected key from it.
        UpdateRecordData();
        UpdateScrollRect();
    }

    protected override bool OnCustomisationSelected(int row_index, int record_index)
    {
        // record_index is a position inside the row's category list, as produced by
        // CustomisationScrollItemData, not an index across all rows.
        List<CarPaintRecord> record_list = PaintListForRow(row_index);
        if (record_list != null && record_index < record_list.Count)
        {
            CarPaintRecord record = record_list[record_index];
            if (record != null)
            {
                if (m_active_paint_area_category == PaintAreaCategory.Body)
                {
                    PreviewRecords().m_body_paint = record;
                }
                else if (m_active_paint_area_category == PaintAreaCategory.Hood)
                {
                    PreviewRecords().m_hood_paint = record;
                }
                else
                {
                    // Any area other than Body and Hood writes the roof paint.
                    PreviewRecords().m_roof_paint = record;
                }

                return true;
            }
        }

        // Returns false, leaving the preview unchanged, when there are no active options, the
        // index is past the list or the slot is null.
        return false;
    }

    protected override int ScrollerItemsRequired()
    {
        return m_scroller_items_required;
    }

    protected override CustomisationScrollItemData CustomisationScrollItemData(int row_index)
    {
        // Returns null until the first Refresh has run, and for rows at or past the computed
        // count.
        if (m_has_had_refresh && row_index < m_scroller_items_required)
        {
            if (IsSeparatorRow(row_index))
            {
                PaintCategory cat = PaintCategoryForRow(row_index);
                return new CustomisationScrollItemData(new CustomisationScrollItemSeparatorData(m_separator_localisation_keys[(int)cat], m_separator_sprites[(int)cat]));
            }
            else
            {
                List<CarPaintRecord> record_list = PaintListForRow(row_index);
                if (record_list != null)
                {
                    List<CustomisationScrollItemElementData> element_data = new List<CustomisationScrollItemElementData>();
                    // Example: 4 solid and 2 pearlescent paints put separators at rows 0 and 3,
                    // for 5 rows in total; row 2 starts at record (2 - 0 - 1) * 3 = 3, so it shows
                    // only the fourth solid paint.
                    int record_list_start_index = PaintListStartIndexForRow(row_index);
                    for (int i = record_list_start_index; i < record_list_start_index + s_elements_per_row && i < record_list.Count; i++)
                    {
                        CarPaintRecord record = record_list[i];
                        element_data.Add(new CustomisationScrollItemElementData(ModelName(), record.PaintRecord().PaintColour().PreviewColour(), record.PaintCategory(), PurchasedCustomisationOptions().OwnsRecord(record), record.CashCost(), CustomisationSelected, null, i, row_index, record.FactoryOption(), false, record.Key()));
                    }

                    return new CustomisationScrollItemData(element_data);
                }
            }
        }

        return null;
    }

    private bool IsSeparatorRow(int row_index)
    {
        // True when any category's separator sits at this row; unused categories hold -1 and so
        // never match a row.
        return (Array.Exists(m_paint_category_separator_row_indices, (int value) => { return value == row_index; }));
    }

    private List<CarPaintRecord> PaintListForRow(int row_index)
    {
        if (m_active_paint_options != null)
        {
            switch (PaintCategoryForRow(row_index))
            {
                case PaintCategory.Solid: return m_active_paint_options.m_solid_paints;
                case PaintCategory.Matt: return m_active_paint_options.m_matt_paints;
                case PaintCategory.Metallic: return m_active_paint_options.m_metallic_paints;
                case PaintCategory.Pearlescent: return m_active_paint_options.m_pearlescent_paints;
                case PaintCategory.Special: return m_active_paint_options.m_special_paints;
            }
        }

        return null;
    }

    private int PaintListStartIndexForRow(int row_index)
    {
        // Array.FindLast walks the array in enum order and returns the last value that is set and
        // not after the row, or 0 when none matches.
        int category_separator_row_index = Array.FindLast(m_paint_category_separator_row_indices, (int value) => { return (value != -1 && !(value > row_index)); });
        // On the separator row itself the start is 0; otherwise each row after the separator
        // advances by s_elements_per_row records.
        if (category_separator_row_index < row_index)
        {
            int rows_after_separator = (category_separator_row_index + 1);
            int row_index_after_separator = (row_index - rows_after_separator);
            return row_index_after_separator * s_elements_per_row;
        }

        return 0;
    }

    private PaintCategory PaintCategoryForRow(int row_index)
    {
        // Takes the slot with the highest enum value whose separator is set and at or before the
        // row, and casts that slot index to the category; Solid is the fallback when none matches.
        int highest_separator_index = Array.FindLastIndex(m_paint_category_separator_row_indices, (int value) => { return (value != -1 && !(value > row_index)); });
        if (highest_separator_index >= 0)
        {
            return (PaintCategory)highest_separator_index;
        }

        return PaintCategory.Solid;
    }

    private void UpdateRecordData()
    {
        // If the area matches none of the three branches, the previous option set stays active.
        CarCustomisationOptions options = AvailableCustomisationOptions();
        if (m_active_paint_area_category == PaintAreaCategory.Body)
        {
            m_active_paint_options = options.m_body_paints;
        }
        else if (m_active_paint_area_category == PaintAreaCategory.Roof)
        {
            m_active_paint_options = options.m_roof_paints;
        }
        else if (m_active_paint_area_category == PaintAreaCategory.Hood)
        {
            m_active_paint_options = options.m_hood_paints;
        }

        if (m_active_paint_options != null)
        {
            // RowsForRecordCount rounds up to whole rows, so 7 records take 3 rows.
            int solid_rows = RowsForRecordCount(m_active_paint_options.m_solid_paints.Count);
            int matt_rows = RowsForRecordCount(m_active_paint_options.m_matt_paints.Count);
            int metallic_rows = RowsForRecordCount(m_active_paint_options.m_metallic_paints.Count);
            int pearlescent_rows = RowsForRecordCount(m_active_paint_options.m_pearlescent_paints.Count);
            int special_rows = RowsForRecordCount(m_active_paint_options.m_special_paints.Count);

            // Rows are laid out in this order: Solid, Pearlescent, Matt, Metallic, Special.
            int total_rows = 0;
            UpdateSeparatorRowIndex(PaintCategory.Solid, solid_rows, ref total_rows);
            UpdateSeparatorRowIndex(PaintCategory.Pearlescent, pearlescent_rows, ref total_rows);
            UpdateSeparatorRowIndex(PaintCategory.Matt, matt_rows, ref total_rows);
            UpdateSeparatorRowIndex(PaintCategory.Metallic, metallic_rows, ref total_rows);
            UpdateSeparatorRowIndex(PaintCategory.Special, special_rows, ref total_rows);

            m_scroller_items_required = total_rows;
        }
    }

    private void UpdateSeparatorRowIndex(PaintCategory category, int category_rows, ref int total_rows)
    {
        // A non-empty category takes the current total as its separator row, then adds its record
        // rows plus one; an empty category gets no rows.
        if (category_rows > 0)
        {
            m_paint_category_separator_row_indices[(int)category] = total_rows;
            total_rows += (category_rows + 1);
        }
        else
        {
            m_paint_category_separator_row_indices[(int)category] = -1;
        }
    }

    protected override string SelectedElementKey()
    {
        CarCustomisationRecords p_records = PreviewRecords();
        if (p_records != null)
        {
            if (m_active_paint_area_category == PaintAreaCategory.Body && p_records.m_body_paint != null)
            {
                return p_records.m_body_paint.Key();
            }
            else if (m_active_paint_area_category == PaintAreaCategory.Roof && p_records.m_roof_paint != null)
            {
                return p_records.m_roof_paint.Key();
            }
            else if (m_active_paint_area_category == PaintAreaCategory.Hood && p_records.m_hood_paint != null)
            {
                return p_records.m_hood_paint.Key();
            }
        }

        // Empty string when there are no preview records or none is set for the active area.
        return string.Empty;
    }
}
