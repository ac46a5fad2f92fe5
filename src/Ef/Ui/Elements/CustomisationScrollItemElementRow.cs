/*
 * Lays out a fixed row of option elements, created once from a prefab at the row's slot positions
 * and refilled from a list of records each time the row is reused. ItemInstantiated must run
 * before Activate or SelectedElementChanged, since both walk the element array it fills.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomisationScrollItemElementRow : MonoBehaviour
{
	[SerializeField] private CustomisationScrollItemElement m_element_prefab;
	[SerializeField] private RectTransform[] m_element_positions = new RectTransform[CustomisationScreenPanelSelectorBase.s_elements_per_row];

	private CustomisationScrollItemElement[] m_elements = new CustomisationScrollItemElement[CustomisationScreenPanelSelectorBase.s_elements_per_row];

	public void ItemInstantiated(CustomisationScrollRect.ScrollRectToggleGroup toggle_group)
	{
		// Creates as many elements as the smaller of the slot count and the element capacity.
		for(int i = 0; i < m_element_positions.Length && i < m_elements.Length; i ++)
		{
			m_elements[i] = Instantiate(m_element_prefab, m_element_positions[i]);
			m_elements[i].ItemInstantiated(toggle_group);
		}
	}

	public void Activate(List<CustomisationScrollItemElementData> data)
	{
		gameObject.SetActive(true);

		for (int i = 0; i < m_elements.Length; i ++)
		{
			// Records beyond the row's capacity are ignored, and slots without a record are
			// hidden.
			if(i < data.Count)
			{
				m_elements[i].Activate(data[i]);
			}
			else
			{
				m_elements[i].Deactivate();
			}
		}
	}

	public void Deactivate()
	{
		gameObject.SetActive(false);
	}

	public void SelectedElementChanged()
	{
		foreach(var element in m_elements)
		{
			if(element.gameObject.activeSelf)
			{
				element.SelectionChanged();
			}
		}
	}
}
