/*
 * Manages a row of tab toggles above a customisation scroll view: it labels the tabs, tracks which
 * index is current and reports changes through a callback. Init must run first. It shows and
 * labels one tab per key, switches the first tab on and passes the row data callback on to the
 * scroll view.
 */
using UnityEngine;

public class CustomisationSelector : MonoBehaviour
{
	public delegate void OnToggleSelectedCallback(int index);

	[SerializeField] private HutchToggle[] m_tab_toggles;
	[SerializeField] private CustomisationScrollRect m_scroll_rect;

	private int m_current_selection = 0;

	private OnToggleSelectedCallback m_toggle_selected_callback;

	public void OnToggleSelected(int index)
	{
		// The call is ignored when the index is out of range, already current or its tab is
		// hidden, so repeated clicks on the same tab raise no callback.
		if(index >= 0 && index < m_tab_toggles.Length && index != m_current_selection && m_tab_toggles[index].gameObject.activeSelf)
		{
			m_tab_toggles[index].isOn = true;
			m_current_selection = index;

			if(m_toggle_selected_callback != null)
			{
				m_toggle_selected_callback(m_current_selection);
			}
		}
	}

	/// <summary>
	/// Re-asserts the current tab and fires the callback even though the index has not changed.
	/// </summary>
	public void RefreshSelectedToggle()
	{
		if(m_current_selection < m_tab_toggles.Length && m_tab_toggles[m_current_selection].gameObject.activeSelf)
		{
			m_tab_toggles[m_current_selection].isOn = true;

			if(m_toggle_selected_callback != null)
			{
				m_toggle_selected_callback(m_current_selection);
			}
		}
	}

	public void Init(LocalisationKeysClass[] tab_keys, OnToggleSelectedCallback toggle_selected_callback, CustomisationScreenPanelSelectorBase.RowDataAccessorCallback row_data_accessor_callback)
	{
		for(int i = 0; i < tab_keys.Length && i < m_tab_toggles.Length; i ++)
		{
			m_tab_toggles[i].gameObject.SetActive(true);

			HutchText tab_text = m_tab_toggles[i].gameObject.GetComponentInChildren<HutchText>();
			if(tab_text != null)
			{
				tab_text.text = HutchCore.Localise(tab_keys[i].Value.ToString());
			}
		}

		// Assumes at least one tab toggle is assigned.
		m_tab_toggles[0].isOn = true;

		m_scroll_rect.SetDataAccessorCallback(row_data_accessor_callback);

		m_toggle_selected_callback = toggle_selected_callback;
	}

	public CustomisationScrollRect ScrollRect()
	{
		return m_scroll_rect;
	}
}
