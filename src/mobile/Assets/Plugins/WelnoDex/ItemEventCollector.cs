/*
 * Forwards item toggles to another IItemEventListener on this object, found once in Awake. Without
 * one, the toggles do nothing, Index reads 0 and IsSelected is false.
 */
using UnityEngine;
using ExtensionMethods;

public class ItemEventCollector : MonoBehaviour, IItemEventListener
{
	#region Public Functions
	public int Index { get { if(m_hasItem) return m_item.Index; return 0; }  }
	public bool IsSelected { get { return m_hasItem && m_item.IsSelected; } }
	#endregion
	#region Private Functions
	private void Awake()
	{
		m_item = this.GetAnotherComponent<IItemEventListener>();
		// The flag is fixed in Awake, so a listener added later is never used.
		m_hasItem = m_item != null;

	}
	#endregion
	#region IItemEvents Functions

	public void ToggleExpanded()
	{
		if(m_hasItem)
		{
			m_item.ToggleExpanded();
		}
	}
	public void ToggleSelected()
	{
		if(m_hasItem)
		{
			m_item.ToggleSelected();
		}
	}
	#endregion
	#region Private Fields
	IItemEventListener m_item;
	bool m_hasItem;
	#endregion
}
