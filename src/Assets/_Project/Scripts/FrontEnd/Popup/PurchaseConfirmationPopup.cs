/*
 * Asks the player to confirm a purchase and, on confirm, runs the given callback before closing.
 */
using UnityEngine;

using System;

public class PurchaseConfirmationPopup : ZalnoviaPopupBase<PurchaseConfirmationPopup.Data>
{
	public class Data : ZalnoviaPopupData
	{
		public Action m_confirmCallback;

        public Data(Action confirmCallback) : base(null, null)
		{
			m_confirmCallback = confirmCallback;
		}
	}

	public override void Confirm(GameObject source)
	{
		// Without a callback, Confirm does nothing and the popup stays open.
		if (m_popupData != null && m_popupData.m_confirmCallback != null)
		{
			m_popupData.m_confirmCallback();

			Close();
		}
	}
}
