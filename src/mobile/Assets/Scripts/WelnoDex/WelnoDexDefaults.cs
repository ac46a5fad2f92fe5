/*
 * Holds project-wide UI defaults set in the inspector, grouped into serialisable blocks for
 * animations, new-object defaults, canvas scaling, skin, localisation and advanced options. These
 * are exposed through read-only properties and through animation lookups by name. Separately,
 * static flags remember which editor sections are expanded and whether hit zones show. The flags
 * load from PlayerPrefs lazily, through CheckFlags on the first getter call, and are saved
 * immediately when a setter changes them. The hit-zone flag is also tied to InvisibleHitZone's
 * static debug switch.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WelnoDexDefaults : MonoBehaviour
{
	const string k_enumPath = "UI/Code/Enums";

	#region Flag Serialise Statics
	/// <summary>
	/// These are the PlayerPrefs keys for the flags below; renaming one loses its saved value.
	/// </summary>
	const string k_expandCharacter = "UIDEF_CHARACTER";
	const string k_expandParagraph = "UIDEF_PARAGRAPH";
	const string k_expandAudio = "UIDEF_AUDIO";
	const string k_expandFeedback = "UIDEF_FEEDBACK";
	const string k_expandAdvanced = "UIDEF_ADVANCED";
	const string k_expandExtras = "UIDEF_EXTRAS";
	const string k_showHitZones = "UIDEF_SHOW_HITZONES";

	/// <summary>
	/// Every getter calls CheckFlags, and this guard limits the PlayerPrefs reads to the first such
	/// call.
	/// </summary>
	static bool m_flagsAreLoaded = false;
	/// <summary>
	/// These initialisers are the values used when no saved key exists.
	/// </summary>
	static bool m_expandCharacter = true;
	static bool m_expandParagraph = true;
	static bool m_expandAudio = false;
	static bool m_expandFeedback = false;
	static bool m_expandAdvanced = false;
	static bool m_expandExtras = false;
	static bool m_showHitZones = false;

	/// <summary>
	/// Each setter writes and saves only when the value differs from the one held, storing 1 for
	/// true and 0 for false.
	/// </summary>
	public static bool ExpandTextCharacter { get { CheckFlags(); return m_expandCharacter; } set { if(value != m_expandCharacter) { m_expandCharacter = value; PlayerPrefs.SetInt(k_expandCharacter, m_expandCharacter ? 1 : 0); PlayerPrefs.Save(); } } }
	public static bool ExpandTextParagraph { get { CheckFlags(); return m_expandParagraph; } set { if(value != m_expandParagraph) { m_expandParagraph = value; PlayerPrefs.SetInt(k_expandParagraph, m_expandParagraph ? 1 : 0); PlayerPrefs.Save(); } } }
	public static bool ExpandAudio { get { CheckFlags(); return m_expandAudio; } set { if(value != m_expandAudio) { m_expandAudio = value; PlayerPrefs.SetInt(k_expandAudio, m_expandAudio ? 1 : 0); PlayerPrefs.Save(); } } }
	public static bool ExpandFeedback { get { CheckFlags(); return m_expandFeedback; } set { if(value != m_expandFeedback) { m_expandFeedback = value; PlayerPrefs.SetInt(k_expandFeedback, m_expandFeedback ? 1 : 0); PlayerPrefs.Save(); } } }
	public static bool ExpandAdvanced { get { CheckFlags(); return m_expandAdvanced; } set { if(value != m_expandAdvanced) { m_expandAdvanced = value; PlayerPrefs.SetInt(k_expandAdvanced, m_expandAdvanced ? 1 : 0); PlayerPrefs.Save(); } } }
	public static bool ExpandExtras { get { CheckFlags(); return m_expandExtras; } set { if(value != m_expandExtras) { m_expandExtras = value; PlayerPrefs.SetInt(k_expandExtras, m_expandExtras ? 1 : 0); PlayerPrefs.Save(); } } }
	/// <summary>
	/// Reads true if either the saved flag or InvisibleHitZone.Debug is on. Setting false also
	/// switches Debug off, which makes every hit zone rebuild its mesh; setting true leaves Debug
	/// alone.
	/// </summary>
	public static bool ShowHitZones { get { CheckFlags(); return m_showHitZones || InvisibleHitZone.Debug; } set { if(value != m_showHitZones) { m_showHitZones = value; PlayerPrefs.SetInt(k_showHitZones, m_showHitZones ? 1 : 0); PlayerPrefs.Save(); } if(value == false && InvisibleHitZone.Debug == true) { InvisibleHitZone.Debug = false; } } }

	/// <summary>
	/// These static colours are shared by all instances; their components run from 0 to 1, and each
	/// has full alpha.
	/// </summary>
	static Color m_highlighted = new Color(0.8f,1f,0.8f,1f);
	static Color m_greenButton = new Color(0.55f,1f,0.55f,1f);
	static Color m_redButton = new Color(1f,0.55f,0.55f,1f);
	public static Color HighlightedColor {  get { return m_highlighted; }  }
	public static Color GreenColor {  get { return m_greenButton; }  }
	public static Color RedColor { get { return m_redButton; }  }
	#endregion

	#region Fields from the inspector
	[SerializeField]
	[Tooltip("A list of standard UI Tag names. This is useful for avoiding typos when setting up the FTUE, etc.")]
	string[] m_tags;

	[Serializable]
	public class StandardAnimation
	{
		public RuntimeAnimatorController m_controller;
		public string m_animationName = "Default";
	}
	[SerializeField]
	[Tooltip("Define standard animations here. Rebuild the enums to access these animations in screen and button scripts.")]
	UIAnimationsBlock m_animations = new UIAnimationsBlock();

	[SerializeField][Tooltip("Define the default settings of new UI objects")] UIDefaultsBlock m_defaults = new UIDefaultsBlock();
	[SerializeField][Tooltip("Define the default canvas settings")] UICanvasBliock m_canvas = new UICanvasBliock();
	[SerializeField][Tooltip("Define the appearance of new UI objects")] UISkinBlock m_skin = new UISkinBlock();
	[SerializeField] UILocalisationBlock m_localisation = new UILocalisationBlock();
	[SerializeField] UIAdvancedBlock m_advanced = new UIAdvancedBlock();
	#endregion

	#region Settings exposed for display classes to use at runtime

	/// <summary>
	/// These properties read straight through to the serialised blocks, so inspector edits show on
	/// the next read.
	/// </summary>
	public bool SplitCanvases { get { return m_canvas.m_splitCanvases; } }
	public CanvasScaler.ScaleMode CanvasScaleMode { get { return m_canvas.m_scaleMode; } }
	public CanvasScaler.ScreenMatchMode CanvasScreenMatchMode { get { return m_canvas.m_screenMatchMode; } }
	public Vector2 CanvasReferenceResolution { get { return m_canvas.m_referenceResolution; } }
	public float CanvasMatchWidthOrHeight { get { return m_canvas.m_matchWidthOrHeight; } }

	public bool TextMeshProIsDefault { get { return m_advanced.m_textProDefault; } }
	public Material DefaultUIMaterial { get { return m_advanced.m_UIMaterial; } }
	public Material DefaultFontMaterial { get { return m_advanced.m_fontMaterial; } }

	public Sprite DefaultSprite { get { return m_skin.m_defaultSprite; } }
	/// <summary>
	/// Each specific sprite falls back to the default sprite when unset, and the default itself may
	/// still be null.
	/// </summary>
	public Sprite DefaultKnobSprite { get { if(m_skin.m_knobSprite == null) return m_skin.m_defaultSprite; return m_skin.m_knobSprite; } }
	public Sprite DefaultSquareSprite { get { if(m_skin.m_squareSprite == null) return m_skin.m_defaultSprite; return m_skin.m_squareSprite; } }
	public Sprite DefaultFrameSprite { get { if(m_skin.m_frameSprite == null) return m_skin.m_defaultSprite; return m_skin.m_frameSprite; } }
	public Sprite DefaultCloseSprite { get { if(m_skin.m_closeSprite == null) return m_skin.m_defaultSprite; return m_skin.m_closeSprite; } }
	public Sprite DefaultDownArrowSprite { get { if(m_skin.m_downArrowSprite == null) return m_skin.m_defaultSprite; return m_skin.m_downArrowSprite; } }
	public Sprite DefaultPanelSprite { get { if(m_skin.m_panelSprite == null) return m_skin.m_defaultSprite; return m_skin.m_panelSprite; } }
	public Sprite DefaultDropShadow { get { if(m_skin.m_dropShadowSprite == null) return m_skin.m_defaultSprite; return m_skin.m_dropShadowSprite; } }
	public Color32 PanelColor { get { return m_skin.m_panelColor; } }
	public Color32 InputBlockerColor { get { return m_skin.m_inputBlockerColor; } }
	public Color32 TextColor { get { return m_skin.m_textColor; } }

	public Font DefaultFont { get { return m_skin.m_font; } }

	public float ButtonActionDelay { get { return m_defaults.m_buttonDelay; } }
	/// <summary>
	/// The wrapper's Value is cast to the SoundClipNames enum.
	/// </summary>
	public SoundClipNames ButtonOnClickSound { get { return (SoundClipNames)m_defaults.m_onClickSound.Value; } }
	public SoundClipNames ButtonDisabledSound { get { return (SoundClipNames)m_defaults.m_disabledSound.Value; } }

	/// <summary>
	/// Returns the array itself, so callers share it and can change its contents.
	/// </summary>
	public OverlayNamesClass[] DefaultScreenOverlays { get { return m_defaults.m_overlays; } }

	public int DefaultLayerIndex { get { return m_advanced.m_layer.LayerIndex; } }
	#endregion

	/// <summary>
	/// A case-insensitive match that strips spaces from the stored name only. For example, stored
	/// "Pop Up" matches "popup" or "PopUp", but the query "Pop Up" finds nothing. It returns null
	/// when nothing matches, and the first match wins when names repeat.
	/// </summary>
	public RuntimeAnimatorController FindButtonAnimByName(string animName)
	{
		for(int i = 0; i < m_animations.m_buttons.Length; i++)
		{
			string n = m_animations.m_buttons[i].m_animationName.ToLower();
			n = n.Replace(" ", string.Empty);
			if(animName.ToLower() == n)
			{
				return m_animations.m_buttons[i].m_controller;
			}
		}
		return null;
	}
	/// <summary>
	/// Unlike the button lookup, spaces are kept here, so "Slide In" matches "slide in" but not
	/// "SlideIn".
	/// </summary>
	public RuntimeAnimatorController FindScreenAnimByName(string animName)
	{
		for(int i = 0; i < m_animations.m_screens.Length; i++)
		{
			if(animName.ToLower() == m_animations.m_screens[i].m_animationName.ToLower())
			{
				return m_animations.m_screens[i].m_controller;
			}
		}
		return null;
	}
	static void CheckFlags()
	{
		if(!m_flagsAreLoaded)
		{
			m_flagsAreLoaded = true;
			// The current field value is the fallback, and any stored value above zero reads as
			// true.
			m_expandCharacter = PlayerPrefs.GetInt(k_expandCharacter, m_expandCharacter ? 1 : 0) > 0;
			m_expandParagraph = PlayerPrefs.GetInt(k_expandParagraph, m_expandParagraph ? 1 : 0) > 0;
			m_expandAudio = PlayerPrefs.GetInt(k_expandAudio, m_expandAudio ? 1 : 0) > 0;
			m_expandFeedback = PlayerPrefs.GetInt(k_expandFeedback, m_expandFeedback ? 1 : 0) > 0;
			m_expandAdvanced = PlayerPrefs.GetInt(k_expandAdvanced, m_expandAdvanced ? 1 : 0) > 0;
			m_expandExtras = PlayerPrefs.GetInt(k_expandExtras, m_expandExtras ? 1 : 0) > 0;
			m_showHitZones = PlayerPrefs.GetInt(k_showHitZones, m_showHitZones ? 1 : 0) > 0;
		}
	}

	[Serializable]
	private class UIDefaultsBlock
	{
		public SoundClipNamesClass m_onClickSound = new SoundClipNamesClass(SoundClipNames.None);
		public SoundClipNamesClass m_disabledSound = new SoundClipNamesClass(SoundClipNames.None);

		/// <summary>
		/// There are two overlay slots by default, and both are null until set in the inspector.
		/// </summary>
		public OverlayNamesClass[] m_overlays = new OverlayNamesClass[2];
		/// <summary>
		/// Range only limits the inspector slider to 0–1; the code does not clamp the value.
		/// </summary>
		[Range(0,1)]
		public float m_buttonDelay = 0.25f;
	}

	[Serializable]
	private class UIAdvancedBlock
	{
		public bool m_textProDefault = false;
		public Material m_UIMaterial;
		public Material m_fontMaterial;
		public ZalnoviaLayerName m_layer = new ZalnoviaLayerName();
	}

	[Serializable]
	private class UIAnimationsBlock
	{
		/// <summary>
		/// Empty arrays let the lookups run zero iterations on a fresh component and return null.
		/// </summary>
		public StandardAnimation[] m_buttons = new StandardAnimation[0];
		public StandardAnimation[] m_screens = new StandardAnimation[0];
	}

	[Serializable]
	private class UICanvasBliock
	{
		public bool m_splitCanvases = false;
		public CanvasScaler.ScaleMode m_scaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
		public CanvasScaler.ScreenMatchMode m_screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
		/// <summary>
		/// In Expand match mode, CanvasScaler ignores the width-or-height match value, which only
		/// applies in MatchWidthOrHeight mode.
		/// </summary>
		public Vector2 m_referenceResolution = new Vector2(1136, 640);
		public float m_matchWidthOrHeight = 0;
	}

	[Serializable]
	private class UISkinBlock
	{
		public Font m_font;

		public Sprite m_defaultSprite;
		public Sprite m_knobSprite;
		public Sprite m_squareSprite;
		public Sprite m_closeSprite;
		public Sprite m_frameSprite;
		public Sprite m_downArrowSprite;
		public Sprite m_panelSprite;
		public Sprite m_dropShadowSprite;
		public Color32 m_panelColor = new Color32(160,170,200,255);
		/// <summary>
		/// Color32 channels run from 0 to 255, so an alpha of 175 is about 69% opaque.
		/// </summary>
		public Color32 m_inputBlockerColor = new Color32(25,25,25,175);

		public Color32 m_textColor = new Color32(65,85,110,255);
	}

	[Serializable]
	private class UILocalisationBlock
	{
		public string[] m_filterNames;
	}
}
