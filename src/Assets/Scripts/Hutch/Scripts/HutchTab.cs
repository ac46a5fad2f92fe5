using UnityEngine;
using UnityEngine.UI;
using System.Linq.Expressions;

/// <summary>
/// Tabs need to behave differently to a normal toggle so thus has its own class. 
/// </summary>
public class HutchTab : HutchToggle
{
	public GameObject m_panel = null; // linked panel, turned on when the tab is turned on
	
	protected override void OnToggle( bool state )
	{
		// SetActive is only called when the panel's state actually differs.
		if ( m_panel != null && m_panel.activeSelf != state )
		{
			m_panel.SetActive ( state );
		}

		base.OnToggle ( state );
	}

	/// <summary>
	/// This is for instances when you want to manipulate a tab with out managing any events.
	/// It toggles the linked panel and triggers the animation without raising the value changed event.
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void Toggle ( bool enable )
	{
		// Calls OnToggle directly, so isOn is left unchanged and onValueChanged listeners are not
		// invoked.
		OnToggle ( enable );
	}
}
