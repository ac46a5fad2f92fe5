/*
 * Shows a heading row between groups of options: a localised title and an optional icon. The icon
 * is hidden when the record has no sprite, and an unassigned text or image reference is skipped.
 */
using UnityEngine;

public class CustomisationScrollItemSeparatorData
{
	public CustomisationScrollItemSeparatorData(LocalisationKeysClass separator_name, Sprite sprite)
	{
		m_separator_name = separator_name;
		m_sprite = sprite;
	}

	public LocalisationKeysClass m_separator_name;
	public Sprite m_sprite;
};

public class CustomisationScrollItemSeparatorRow : MonoBehaviour
{
	[SerializeField] private HutchText m_text;
	[SerializeField] private HutchImage m_image;

	public void Activate(CustomisationScrollItemSeparatorData data)
	{
		gameObject.SetActive(true);

		if(m_text != null)
		{
			// The key's Value, converted to text, is what gets passed to the localiser.
			m_text.text = HutchCore.Localise(data.m_separator_name.Value.ToString());
		}

		if(m_image != null)
		{
			m_image.gameObject.SetActive(data.m_sprite != null);

			if(data.m_sprite != null)
			{
				m_image.sprite = data.m_sprite;
			}
		}
	}

	public void Deactivate()
	{
		gameObject.SetActive(false);
	}
}
