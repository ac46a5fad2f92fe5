/*
 * Gives a panel a tabbed CustomisationSelector. Init spawns it from a prefab and hands it the tab
 * labels, a tab-change hook and the row-data accessor. Derived panels supply row counts, row data,
 * selection handling and the selected key through the abstract members.
 */
using UnityEngine;

public abstract class CustomisationScreenPanelSelectorBase : CustomisationScreenPanelBase
{
    [SerializeField]
    private CustomisationSelector m_customisation_selector_prefab;

    [SerializeField]
    private LocalisationKeysClass[] m_tab_keys;

    /// <summary>
    /// False until the first Refresh; derived panels return no row data before then.
    /// </summary>
    protected bool m_has_had_refresh;
    private CustomisationSelector m_customisation_selector;

    public delegate CustomisationScrollItemData RowDataAccessorCallback(int index);

    public static readonly int s_elements_per_row = 3;

    protected abstract void OnSelectorTabChanged(int index);
    protected abstract bool OnCustomisationSelected(int row_index, int record_index);
    protected abstract int ScrollerItemsRequired();
    protected abstract CustomisationScrollItemData CustomisationScrollItemData(int row_index);
    protected abstract string SelectedElementKey();


    private void OnEnable()
    {
        // Uses the selector created in Init, so Init has to run before the panel is enabled.
        UpdateScrollRect();
    }

    public override void Init(CustomisationScreen customisation_screen)
    {
        base.Init(customisation_screen);
        m_customisation_selector = Instantiate(m_customisation_selector_prefab, gameObject.transform);
        m_customisation_selector.Init(m_tab_keys, OnSelectorTabChangedBase, CustomisationScrollItemData);
    }

    public override void Refresh()
    {
        m_has_had_refresh = true;
        m_customisation_selector.RefreshSelectedToggle();
    }

    protected void UpdateScrollRect()
    {
        // Clears the toggles, sets the row count and redraws, and only then restores the highlight
        // from SelectedElementKey, so the selection matches the preview after the content changes.
        m_customisation_selector.ScrollRect().ClearToggleSelection();
        m_customisation_selector.ScrollRect().ItemCount = ScrollerItemsRequired();
        m_customisation_selector.ScrollRect().RefreshContent();
        m_customisation_selector.ScrollRect().SetSelectedElement(SelectedElementKey());
    }

    protected bool CustomisationSelected(int row_index, int record_index)
    {
        // The screen is notified even when the subclass returns false.
        bool return_value = OnCustomisationSelected(row_index, record_index);
        m_customisation_selector.ScrollRect().SetSelectedElement(SelectedElementKey());
        CustomisationSelected();
        return return_value;
    }

    protected int RowsForRecordCount(int records_count)
    {
        // Rounds up to whole rows: 0 gives 0, 3 gives 1, 4 gives 2.
        return (records_count == 0) ? 0 : ((records_count - 1) / s_elements_per_row) + 1;
    }

    private void OnSelectorTabChangedBase(int index)
    {
        OnSelectorTabChanged(index);
    }
}
