/*
 * Mirrors the slider's value into an optional HutchText label, formatted with a precision string
 * that Awake sets to zero or two decimals depending on wholeNumbers. SetText attaches a label and
 * places it just right of the slider through AlignText. m_hasText caches whether a label exists
 * and is refreshed wherever m_text changes.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HutchSlider : Slider
{
	[SerializeField]
	HutchText m_text = null;

	bool m_hasText = false;

	string m_precision = "#0.00";

	protected override void Awake ()
	{
		base.Awake ();

		m_hasText = m_text != null;
		SetPrecision ( wholeNumbers ? 0 : 2 );
	}

	public void SetText ( HutchText text )
	{
		m_text = text;
		m_hasText = m_text != null;
		if ( m_hasText == true )
		{
			AlignText ( text.rectTransform );
			text.alignment = TextAnchor.MiddleLeft;
		}
	}

	/// <summary>
	/// Values above 3 fall to four decimals; for example 2 gives "#0.00", so 3.14159 shows as 3.14.
	/// </summary>
	public void SetPrecision ( int precision = 0 )
	{
		switch ( precision )
		{
		case 0:
			m_precision = "#0";
			break;
		case 1:
			m_precision = "#0.0";
			break;
		case 2:
			m_precision = "#0.00";
			break;
		case 3:
			m_precision = "#0.000";
			break;
		default:
			m_precision = "#0.0000";
			break;
		}
	}

	public override void OnDrag ( PointerEventData eventData )
	{
		base.OnDrag ( eventData );

		// Only drags refresh the label here; other value changes need an explicit
		// RefreshShownValue call.
		RefreshShownValue ();
	}

	public void AlignText ( RectTransform textRect )
	{
		RectTransform rectTransform = GetComponent<RectTransform> ();

		//set the parents
		textRect.SetParent ( rectTransform );

		//set the anchors
		textRect.anchorMin = new Vector2 ( 1, 0 );
		textRect.anchorMax = new Vector2 ( 1, 1 );

		//pivot
		textRect.pivot = new Vector2 ( 0, 0.5f );

		//set the offset
		textRect.anchoredPosition = new Vector2 ( 5, 0 );
	}

	public void RefreshShownValue ()
	{
		if ( m_hasText == true )
		{
			m_text.text = value.ToString ( m_precision );
		}
	}
}
