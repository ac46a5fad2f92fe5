/*
 * Shows a yes/no prompt whose data carries a confirm callback and an optional cancel callback.
 */
using UnityEngine;

using System;

public class ConfirmationPopup : ZalnoviaPopupBase<ConfirmationPopup.Data>
{
	public class Data : ZalnoviaPopupData
	{
		public Action m_confirmCallback;
		public Action m_cancelCallback;

		public Data(string title, string description, Action confirmCallback, Action cancelCallback = null) : base(title, description)
		{
			m_confirmCallback = confirmCallback;
			m_cancelCallback = cancelCallback;
		}
	}

	public override void Confirm(GameObject source)
	{
		if (m_popupData != null && m_popupData.m_confirmCallback != null)
		{
			m_popupData.m_confirmCallback();
			
			// Calls base.Close directly, so the overridden Close below doesn't also fire the
			// cancel callback. If no confirm callback is set, the popup stays open.
			base.Close();
		}
	}

	public override void Close()
	{
		base.Close();

		if (m_popupData != null && m_popupData.m_cancelCallback != null)
		{
			m_popupData.m_cancelCallback();
		}
	}
}
