/*
 * Tab that tints its label and icon with the on colour when switched on and the off colour when
 * switched off, after the base tab has handled the change. Missing text or icon references are
 * skipped.
 */
using UnityEngine;

public class CustomisationTab: HutchTab
{
	[SerializeField] private HutchText m_text;
	[SerializeField] private HutchImage m_icon;

	[SerializeField] private Color m_toggle_off_colour;
	[SerializeField] private Color m_toggle_on_colour;

	protected override void OnToggle(bool state)
	{
		base.OnToggle(state);

		if(state)
		{
			if(m_text != null)
			{
				m_text.color = m_toggle_on_colour;
			}

			if(m_icon != null)
			{
				m_icon.color = m_toggle_on_colour;
			}
		}
		else
		{
			if(m_text != null)
			{
				m_text.color = m_toggle_off_colour;
			}

			if(m_icon != null)
			{
				m_icon.color = m_toggle_off_colour;
			}
		}			
	}
}
