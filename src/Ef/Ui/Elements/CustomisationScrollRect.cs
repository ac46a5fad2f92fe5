/*
 * Scroll view for customisation rows that keeps one shared selection group and a list of every row
 * item it has created. Selecting or clearing a key updates the group first, then tells each
 * tracked item to refresh, so every visible element re-reads whether it is selected.
 */
using System.Collections.Generic;

public class CustomisationScrollRect : HutchScrollRect
{
	/// <summary>
	/// Holds a single selected key, where the empty string means none, so IsSelected("") returns
	/// true when nothing is chosen.
	/// </summary>
	public class ScrollRectToggleGroup
	{
		private string m_selected_element_key = string.Empty;

		public void SetSelected(string selected_element_key)
		{
			m_selected_element_key = selected_element_key;
		}

		public bool IsSelected(string selected_element_key)
		{
			return m_selected_element_key == selected_element_key;
		}

		public void ClearSelected()
		{
			m_selected_element_key = string.Empty;
		}
	}

	private CustomisationScreenPanelSelectorBase.RowDataAccessorCallback m_callback;
	private ScrollRectToggleGroup m_toggle_group = new ScrollRectToggleGroup();

	private List<CustomisationScrollItem> m_scroll_items = new List<CustomisationScrollItem>();

	public void SetDataAccessorCallback(CustomisationScreenPanelSelectorBase.RowDataAccessorCallback callback)
	{
		m_callback = callback;
	}

	public void ClearToggleSelection()
	{
		m_toggle_group.ClearSelected();
		SelectedElementChanged();
	}

	public void SetSelectedElement(string selected_element_key)
	{
		m_toggle_group.SetSelected(selected_element_key);
		SelectedElementChanged();
	}

	private void SelectedElementChanged()
	{
		foreach(var scroll_item in m_scroll_items)
		{
			scroll_item.SelectedElementChanged();
		}
	}

	protected override void OnItemInstantiated(HutchScrollerItem item)
	{
		if(item is CustomisationScrollItem)
		{
			CustomisationScrollItem customisation_item = item as CustomisationScrollItem;
			m_scroll_items.Add(customisation_item);
			// Each item gets the callback held at the moment it is created; a later
			// SetDataAccessorCallback does not reach it through this call. Items of other types
			// are neither tracked nor notified.
			customisation_item.ItemInstantiated(m_callback, m_toggle_group);
		}
	}
}
