using UnityEngine;

/// <summary>
/// The base of the popups: takes the popup's data from the payload it is opened with
/// (new object[] { PopupNames, data }) and shows the data's title and body.
/// </summary>
public class ZalnoviaPopupBase<T> : HutchScreenBase where T : ZalnoviaPopupData
{
	[SerializeField]
	private HutchText m_titleText;

	[SerializeField]
	private HutchText m_bodyText;

	protected T m_popupData;

	public override void RefreshContent(object payload)
	{
		base.RefreshContent(payload);

		object[] blob = payload as object[];
		m_popupData = blob != null && blob.Length > 1 ? blob[1] as T : null;

		if (m_popupData != null)
		{
			SetText(m_titleText, m_popupData.Title);
			SetText(m_bodyText, m_popupData.Body);
		}
	}

	private static void SetText(HutchText text, string value)
	{
		if (text != null && value != null)
		{
			text.text = value;
		}
	}
}
