/*
 * Relays screen and rapid-action calls to other listeners on this GameObject, each found once in
 * Awake through GetAnotherComponent. A call whose listener was not found is dropped. The presence
 * flags start false, so calls made before Awake are dropped too.
 */
using UnityEngine;
using ExtensionMethods;

public class ScreenEventCollector : MonoBehaviour, IScreenEventListener, IRapidActionListener
{
	#region Private Functions
	private void Awake()
	{
		m_screenListener = this.GetAnotherComponent<IScreenEventListener>();
		m_rapidListener = this.GetAnotherComponent<IRapidActionListener>();
		// Caching the lookup results lets each call test a bool instead of the reference.
		m_hasScreen = m_screenListener != null;
		m_hasRapid = m_rapidListener != null;
	}
	#endregion

	#region Implemented Functions	
	public void Open()
	{
		if(m_hasScreen)
		{
			m_screenListener.Open();
		}
	}
	public void Close()
	{
		if(m_hasScreen)
		{
			m_screenListener.Close();
		}
	}
	public void OnBackButton()
	{
		if(m_hasScreen)
		{
			m_screenListener.OnBackButton();
		}
	}
	/// <summary>
	/// Confirm, Cancel, Prev and Next take a source but do not pass it on, while GoToScreen,
	/// OpenPopup, Select and Deselect do pass it.
	/// </summary>
	public void Confirm(GameObject source = null)
	{
		if(m_hasScreen)
		{
			m_screenListener.Confirm();
		}
	}
	public void Cancel(GameObject source = null)
	{
		if(m_hasScreen)
		{
			m_screenListener.Cancel();
		}
	}
	public void Prev(GameObject source = null)
	{
		if(m_hasScreen)
		{
			m_screenListener.Prev();
		}
	}
	public void Next(GameObject source = null)
	{
		if(m_hasScreen)
		{
			m_screenListener.Next();
		}
	}
	public void GoToScreen(ScreenNames target, GameObject source = null)
	{
		if(m_hasScreen)
		{
			m_screenListener.GoToScreen(target, source);
		}
	}

	public void OpenPopup(PopupNames target, GameObject source = null)
	{
		if(m_hasScreen)
		{
			m_screenListener.OpenPopup(target, source);
		}
	}
	public void Select(int index, GameObject source = null)
	{
		if(m_hasScreen)
		{
			m_screenListener.Select(index, source);
		}
	}
	public void Deselect(int index, GameObject source = null)
	{
		if(m_hasScreen)
		{
			m_screenListener.Deselect(index, source);
		}
	}

	public bool RapidActionStart(RapidActionType action, string custom, GameObject source)
	{
		// With no rapid listener this returns true, so the start is allowed; otherwise the
		// listener's answer decides.
		return !m_hasRapid || m_rapidListener.RapidActionStart(action, custom, source);
	}
	public void RapidActionEnd(RapidActionType action, string custom, GameObject source)
	{
		if(m_hasRapid)
		{
			m_rapidListener.RapidActionEnd(action, custom, source);
		}
	}
	public void RapidAction(RapidActionType action, string custom, GameObject source)
	{
		if(m_hasRapid)
		{
			m_rapidListener.RapidAction(action, custom, source);
		}
	}
	public void RapidActionPressure(RapidActionType action, float pressure, string custom, GameObject source)
	{
		if(m_hasRapid)
		{
			m_rapidListener.RapidActionPressure(action, pressure, custom, source);
		}
	}
	#endregion

	#region Private Fields
	IScreenEventListener m_screenListener;
	IRapidActionListener m_rapidListener;
	bool m_hasScreen;
	bool m_hasRapid;
	#endregion
}
