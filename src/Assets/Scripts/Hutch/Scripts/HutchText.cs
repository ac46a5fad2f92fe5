/*
 * Extends Unity's UI Text with localisation and with Truncate and Ellipsis horizontal overflow.
 * Localisation goes through two static delegates installed once by SetLocalisationSystem and
 * shared by every instance. LocaliseCurrent resolves the enum or custom key, writes the text, and
 * turns it magenta when the key check fails; it runs at Start in play mode and whenever the key,
 * custom key or parameter is set. For Truncate and Ellipsis, SetupWrapping switches Unity to
 * overflow and moves the pivot to match the alignment. OnPopulateMesh then rebuilds the mesh,
 * dropping characters past the rect width and appending the ellipsis quads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class HutchText : Text
{
	public enum HorizontalOverflow
	{
		Wrap,
		Overflow,
		Truncate,
		Ellipsis,
	}

	public enum VeritcalOverflow
	{
		Truncate,
		Overflow,
	}

	/// <summary>
	/// The key check reports whether a key exists; the second delegate returns the localised string
	/// for a key.
	/// </summary>
	public delegate bool LocalizationSystemKeyCheck ( string key );
	public delegate string LocalizationSystem ( string key );

	[SerializeField]
	bool m_isLocalised = false;

	[SerializeField]
	LocalisationKeysClass m_localisationKey = new LocalisationKeysClass ();

	[SerializeField]
	string m_customKey = null;

	[SerializeField]
	HorizontalOverflow m_horizontalWrapping = HorizontalOverflow.Wrap;

	[SerializeField]
	VeritcalOverflow m_verticalWrapping = VeritcalOverflow.Truncate;

	[SerializeField]
	bool m_useUnicode = false;

	[SerializeField]
	float m_ellipsisKerning = -2;

	[SerializeField]
	bool m_overrideColor = false;

	[SerializeField]
	Color32 m_ellipsisColor = new Color32 ( 255, 255, 255, 255 );

	/// <summary>
	/// Static, so one installation serves every HutchText; null until SetLocalisationSystem runs.
	/// </summary>
	private static LocalizationSystem m_localisationSystem = null;

	private static LocalizationSystemKeyCheck m_localisationSystemKeyCheck = null;

	/// <summary>
	/// Inserted at {0} of the localised string by String.Format in LocaliseCurrent.
	/// </summary>
	private string m_localistatonParameter = null;

	/// <summary>
	/// Captured in Awake so LocaliseCurrent can restore the colour after a missing key turned it
	/// magenta.
	/// </summary>
	private Color m_originalColour = Color.white;

	public virtual LocalisationKeys LocalisationKey
	{
		get 
		{ 
			return m_localisationKey.Value; 
		}
		// Setting a key marks the text as localised and re-localises it at once.
		set
		{
			m_isLocalised = true;
			m_localisationKey.Value = value;
			LocaliseCurrent ();
		}
	}

	public string CustomKey
	{
		get
		{
			return m_customKey;
		}
		// Switches the enum to Custom so LocaliseCurrent reads m_customKey instead of the enum
		// name.
		set
		{
			m_isLocalised = true;
			m_localisationKey.Value = LocalisationKeys.Custom;
			m_customKey = value;
			LocaliseCurrent ();
		}
	}

	public HorizontalOverflow HorizontalWrapping
	{
		get { return m_horizontalWrapping; }
		set
		{
			m_horizontalWrapping = value;
			SetupWrapping ();
		}
	}

	public override string text
	{
		get
		{
			return base.text;
		}
		set
		{
			base.text = value;
		}
	}

	public VeritcalOverflow VerticalWrapping
	{
		get { return m_verticalWrapping; }
		// Unlike HorizontalWrapping this only stores the value; it takes effect at the next
		// SetupWrapping call.
		set{ m_verticalWrapping = value; }
	}

	public bool IsLocalised
	{
		get { return m_isLocalised; }
		set{ m_isLocalised = value; }
	}

	public string LocalisationParameter
	{
		set
		{
			m_localistatonParameter = value;
			LocaliseCurrent ();
		}
	}

	public static void SetLocalisationSystem ( LocalizationSystem localisationSystem, LocalizationSystemKeyCheck localisationSystemKeyCheck )
	{
		m_localisationSystem = localisationSystem;
		m_localisationSystemKeyCheck = localisationSystemKeyCheck;
	}

	public static bool LocaliseKeyExists ( LocalisationKeys key )
	{
		return LocaliseKeyExists ( key.ToString () );
	}

	/// <summary>
	/// With no key check installed this returns false, so LocaliseCurrent treats every key as
	/// missing.
	/// </summary>
	public static bool LocaliseKeyExists ( string key )
	{
		if ( m_localisationSystemKeyCheck != null )
		{
			return m_localisationSystemKeyCheck ( key );
		}

		return false;
	}

	public static string Localise ( LocalisationKeys key )
	{
		return Localise ( key.ToString () );
	}

	public static string Localise ( LocalisationKeys key, string localistatonParameter )
	{
		return Localise ( key.ToString (), localistatonParameter );
	}

	public static string Localise ( LocalisationKeys key, string localistatonParameter0, string localistatonParameter1 )
	{
		return Localise ( key.ToString (), localistatonParameter0, localistatonParameter1 );
	}

	/// <summary>
	/// Localizes the key
	/// </summary>
	/// <returns>The localized value</returns>
	/// <param name="key">Key for the localized value, if no localization hookup has been declared the key is just returned as is.</param>
	public static string Localise ( string key )
	{
		if ( m_localisationSystem != null )
		{
			return m_localisationSystem ( key );
		}

		return key;
	}

	/// <summary>
	/// Localizes the key with parameter value, inserts the ineterpolated value into the key
	/// </summary>
	/// <returns>The localized value</returns>
	/// <param name="key">Key for the localized value, if no localization hookup has been declared the key is just returned as is.</param>
	public static string Localise ( string key, string localistatonParameter )
	{
		if ( m_localisationSystem != null )
		{
			// If the localised string has no {0} placeholder, the parameter is simply ignored.
			return String.Format ( m_localisationSystem ( key ), localistatonParameter );
		}

		return key;
	}

	/// <summary>
	/// Localizes the key with parameter value, inserts the ineterpolated value into the key
	/// </summary>
	/// <returns>The localized value</returns>
	/// <param name="key">Key for the localized value, if no localization hookup has been declared the key is just returned as is.</param>
	public static string Localise ( string key, string localistatonParameter0, string localistatonParameter1 )
	{
		if ( m_localisationSystem != null )
		{
			return String.Format ( m_localisationSystem ( key ), localistatonParameter0, localistatonParameter1 );
		}

		return key;
	}

	protected override void Awake ()
	{
		base.Awake ();
		m_originalColour = color;
	}

	protected override void Start ()
	{
		// Only in play mode, so the editor keeps showing the text as authored.
		if ( Application.isPlaying == true )
		{
			LocaliseCurrent ();
		}

		base.Start ();
	}

	protected override void OnPopulateMesh ( VertexHelper toFill )
	{
		// The base mesh is built first; the overflow helper either leaves it alone or clears it
		// and rebuilds it.
		base.OnPopulateMesh ( toFill );

		switch ( m_horizontalWrapping )
		{
		case HorizontalOverflow.Ellipsis:
			HorizontalEllipsisWrapping ( toFill );
			break;
		case HorizontalOverflow.Truncate:
			HorizontalEllipsisWrapping ( toFill, true );
			break;
		}
	}

	protected virtual void ChangedLanguage ( string languageCode )
	{
		// The language code is not used; the current key is looked up again through the installed
		// delegate.
		LocaliseCurrent ();
	}

	/// <summary>
	/// Adds ellipsis or truncates to the end
	/// </summary>
	/// <param name="toFill">The VertexHelper</param>
	/// <param name="truncateOnly"> If set to <c>true</c> truncate only, no ellipsis </param>
	private void HorizontalEllipsisWrapping ( VertexHelper toFill, bool truncateOnly = false )
	{
		// The ellipsis is either one Unicode character or three periods.
		string testString = m_useUnicode == true ? "…" : "...";
		
		TextGenerator testGenerator = new TextGenerator ();
		TextGenerator testGenerator2 = new TextGenerator ();
		List<UIVertex> originalVerts = new List<UIVertex> ();
		List<UIVertex> ellipsisVerts = new List<UIVertex> ();
		TextGenerationSettings settings = GetGenerationSettings ( cachedTextGenerator.rectExtents.size );
		// A second copy of the settings gets a left anchor in the same row, so the ellipsis and
		// the re-laid text are measured from the left edge.
		TextGenerationSettings settings2 = GetGenerationSettings ( cachedTextGenerator.rectExtents.size );

		switch ( alignment )
		{
		case TextAnchor.LowerCenter:
		case TextAnchor.LowerLeft:
		case TextAnchor.LowerRight:
			settings2.textAnchor = TextAnchor.LowerLeft;
			break;
		case TextAnchor.MiddleCenter:
		case TextAnchor.MiddleLeft:
		case TextAnchor.MiddleRight:
			settings2.textAnchor = TextAnchor.MiddleLeft;
			break;
		case TextAnchor.UpperCenter:
		case TextAnchor.UpperLeft:
		case TextAnchor.UpperRight:
			settings2.textAnchor = TextAnchor.UpperLeft;
			break;
		}
		
		testGenerator.Populate ( text, settings );
		testGenerator2.Populate ( testString, settings2 );
		
		var chars = testGenerator.GetCharactersArray ();
		var testChars = testGenerator2.GetCharactersArray ();

		var charCount = chars.Length;
		var testCharCount = testChars.Length;

		// Empty text or an empty ellipsis leaves nothing to draw.
		if ( charCount < 1 || testCharCount < 1 )
		{
			toFill.Clear ();
			return;
		}

		float textMaxWidth = cachedTextGenerator.rectExtents.size.x;
		// Width runs from the first character's left edge to the last one's right edge; first at
		// 10 and last at 190 with width 20 gives 200.
		float textWidth = chars [charCount - 1].cursorPos.x + chars [charCount - 1].charWidth - chars [0].cursorPos.x;
		float testWidth = testChars [testCharCount - 1].cursorPos.x + testChars [testCharCount - 1].charWidth - testChars [0].cursorPos.x;
		float textOffsetX = chars [0].cursorPos.x;
		float pivotX = GetComponent<RectTransform> ().pivot.x;
		int characterToRemoveCount = 0;

		if ( truncateOnly == true )
		{
			// Truncation reserves no room for an ellipsis.
			testWidth = 0;
		}

		if ( textWidth <= textMaxWidth )
		{
			// Text that already fits keeps the base mesh untouched.
			return;
		}

		toFill.Clear ();

		if ( testWidth > textMaxWidth )
		{
			// The mesh is already cleared, so an ellipsis wider than the rect leaves nothing
			// drawn.
			return;
		}

		// Laid out again with the left anchor so the kept vertices start from the left edge.
		testGenerator.Populate ( text, settings2 );

		testGenerator.GetVertices ( originalVerts );
		testGenerator2.GetVertices ( ellipsisVerts );

		//get the number of character that can fit before the ellipsis

		for ( int i = charCount - 1; i >= 0; i-- )
		{
			// Counts characters whose right edge would overlap the ellipsis; with width 100,
			// ellipsis 15 and kerning -2, every character ending past 87 is removed.
			float placement = chars [i].cursorPos.x + chars [i].charWidth - textOffsetX;
			if ( placement + testWidth + m_ellipsisKerning > textMaxWidth )
			{
				characterToRemoveCount += 1;
			}
		}

		float textScaleX = transform.lossyScale.x;
		float lastMaxX = 0;
		Color32 lastVertexColor = m_ellipsisColor;
		bool applyColor = false;

		// Four vertices make one character quad, so the character count is taken from the vertex
		// list.
		charCount = originalVerts.Count / 4;
		for ( int i = 0; i < charCount - characterToRemoveCount; i++ )
		{
			var vertIndex = i * 4;
			for ( int x = 0; x < 4; x++ )
			{
				var vert = originalVerts [vertIndex + x];
				var newPos = vert.position / textScaleX;
				var vert2 = originalVerts [vertIndex + x];
				vert2.position = newPos;
				originalVerts [vertIndex + x] = vert2;
			}
			toFill.AddUIVertexQuad ( new UIVertex [] { 
				originalVerts [vertIndex + 0],
				originalVerts [vertIndex + 1],
				originalVerts [vertIndex + 2],
				originalVerts [vertIndex + 3]
			} );

			// Vertex 2 holds the right edge of the last kept quad, where the ellipsis is placed;
			// its colour is copied unless m_overrideColor keeps m_ellipsisColor.
			lastMaxX = originalVerts [vertIndex + 2].position.x;
			if ( m_overrideColor == false )
			{
				applyColor = true;
				lastVertexColor = originalVerts [vertIndex + 2].color;
			}
		}

		if ( truncateOnly == false )
		{
			charCount = ellipsisVerts.Count / 4;
			for ( int i = 0; i < ellipsisVerts.Count; i++ )
			{
				var vert = ellipsisVerts [i];
				// Each ellipsis vertex is shifted by lastMaxX plus the pivot share of the rect
				// width plus the kerning; width 200, pivot 0.5, scale 1, lastMaxX -20 and kerning
				// -2 give a shift of 78.
				Vector3 position = vert.position / textScaleX + new Vector3 ( lastMaxX + textMaxWidth * pivotX / textScaleX + m_ellipsisKerning, 0, 0 );

				var vert2 = ellipsisVerts [i];
				vert2.position = position;

				//modifiy the vertex color
				if ( m_overrideColor == true || applyColor == true )
				{
					vert2.color = lastVertexColor;
				}

				ellipsisVerts [i] = vert2;
			}

			for ( int i = 0; i < charCount; i++ )
			{
				var vertIndex = i * 4;
				toFill.AddUIVertexQuad ( new UIVertex [] { 
					ellipsisVerts [vertIndex + 0],
					ellipsisVerts [vertIndex + 1],
					ellipsisVerts [vertIndex + 2],
					ellipsisVerts [vertIndex + 3]
				} );
			}
		}
	}

	public void SetupWrapping ()
	{
		// Truncate and Ellipsis use Overflow, so Unity lays the text out on one line and
		// OnPopulateMesh cuts it to the rect.
		switch ( m_horizontalWrapping )
		{
		case HorizontalOverflow.Wrap:
			horizontalOverflow = HorizontalWrapMode.Wrap;
			break;
		case HorizontalOverflow.Overflow:
			horizontalOverflow = HorizontalWrapMode.Overflow;
			break;
		case HorizontalOverflow.Truncate:
		case HorizontalOverflow.Ellipsis:
			horizontalOverflow = HorizontalWrapMode.Overflow;
			// The centre is recorded before the pivot change; if the pivot moved, the transform is
			// moved by the difference so the rect stays where it was on screen.
			Vector2 center = (Vector2)new Vector3 ( rectTransform.rect.center.x, rectTransform.rect.center.y );
			Vector2 oldP = new Vector2 ( rectTransform.pivot.x, rectTransform.pivot.y );
			rectTransform.pivot = AnchorToPivot ( alignment );
			Vector2 offset = rectTransform.pivot - oldP;
			if ( offset.sqrMagnitude > float.Epsilon )
			{
				rectTransform.Translate ( new Vector3 ( center.x - rectTransform.rect.center.x, center.y - rectTransform.rect.center.y, 0 ) );
			}
			break;
		}

		switch ( m_verticalWrapping )
		{
		case VeritcalOverflow.Truncate:
			verticalOverflow = VerticalWrapMode.Truncate;
			break;
		case VeritcalOverflow.Overflow:
			verticalOverflow = VerticalWrapMode.Overflow;
			break;
		}
	}

	Vector2 AnchorToPivot ( TextAnchor anchor )
	{
		// Maps each alignment to the matching pivot corner or edge; the default centre only
		// applies to values outside the nine anchors.
		switch ( anchor )
		{
		case TextAnchor.LowerLeft:
			return new Vector2 ( 0, 0 );
		case TextAnchor.MiddleLeft:
			return new Vector2 ( 0, 0.5f );
		case TextAnchor.UpperLeft:
			return new Vector2 ( 0, 1 );

		case TextAnchor.LowerCenter:
			return new Vector2 ( 0.5f, 0 );
		case TextAnchor.MiddleCenter:
			return new Vector2 ( 0.5f, 0.5f );
		case TextAnchor.UpperCenter:
			return new Vector2 ( 0.5f, 1 );

		case TextAnchor.LowerRight:
			return new Vector2 ( 1, 0 );
		case TextAnchor.MiddleRight:
			return new Vector2 ( 1, 0.5f );
		case TextAnchor.UpperRight:
			return new Vector2 ( 1, 1 );
		default:
			return new Vector2 ( 0.5f, 0.5f );
		}
	}

	private void LocaliseCurrent ()
	{
		// Does nothing unless the text is localised.
		if ( m_isLocalised == true )
		{
			string localisationKey = m_localisationKey.Value.ToString ();

			if ( m_localisationKey.Value == LocalisationKeys.Custom )
			{
				localisationKey = m_customKey;
			}

			bool keyFound = LocaliseKeyExists ( localisationKey );

			if ( keyFound == true )
			{
				// A missing parameter is still passed through String.Format.
				text = Localise ( localisationKey, m_localistatonParameter );
			}
			else
			{
				// A missing key shows the key itself and logs a warning, so gaps are easy to spot
				// in play.
				text = localisationKey;
				Debug.LogWarning ( "[HutchText] - MISSING localised string key " + this.GetComponentPath () + " - " + text );
			}

			//indicate missing localised string visually
			color = keyFound == true ? m_originalColour : Color.magenta;
		}
	}
}
