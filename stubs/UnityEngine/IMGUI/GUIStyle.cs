// Stand-in for UnityEngine.GUIStyle, GUIStyleState and TextClipping (Unity engine, not rebuilt): a style
// holds its values and estimates the size of a content plainly from its text length and font size.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum TextClipping
    {
        Overflow,
        Clip
    }

    [Serializable]
    public class GUIStyleState
    {
        [SerializeField] Texture2D m_background;
        [SerializeField] Color m_textColor = Color.black;

        public Texture2D background { get { return m_background; } set { m_background = value; } }
        public Color textColor { get { return m_textColor; } set { m_textColor = value; } }

        internal GUIStyleState Copy() { return new GUIStyleState { m_background = m_background, m_textColor = m_textColor }; }
    }

    [Serializable]
    public class GUIStyle
    {
        const int k_defaultFontSize = 14;

        static readonly Regex s_tags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);
        static GUIStyle s_none;

        [SerializeField] string m_name = "";
        [SerializeField] GUIStyleState m_normal = new GUIStyleState();
        [SerializeField] GUIStyleState m_hover = new GUIStyleState();
        [SerializeField] GUIStyleState m_active = new GUIStyleState();
        [SerializeField] GUIStyleState m_focused = new GUIStyleState();
        [SerializeField] GUIStyleState m_onNormal = new GUIStyleState();
        [SerializeField] GUIStyleState m_onHover = new GUIStyleState();
        [SerializeField] GUIStyleState m_onActive = new GUIStyleState();
        [SerializeField] GUIStyleState m_onFocused = new GUIStyleState();
        [SerializeField] RectOffset m_border = new RectOffset();
        [SerializeField] RectOffset m_margin = new RectOffset();
        [SerializeField] RectOffset m_padding = new RectOffset();
        [SerializeField] RectOffset m_overflow = new RectOffset();
        [SerializeField] Font m_font;
        [SerializeField] int m_fontSize;
        [SerializeField] FontStyle m_fontStyle;
        [SerializeField] TextAnchor m_alignment;
        [SerializeField] bool m_wordWrap;
        [SerializeField] bool m_richText = true;
        [SerializeField] TextClipping m_clipping;
        [SerializeField] Vector2 m_contentOffset;
        [SerializeField] float m_fixedWidth;
        [SerializeField] float m_fixedHeight;
        [SerializeField] bool m_stretchWidth = true;
        [SerializeField] bool m_stretchHeight;

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            if (other == null)
            {
                return;
            }
            m_name = other.m_name;
            m_normal = other.normal.Copy();
            m_hover = other.hover.Copy();
            m_active = other.active.Copy();
            m_focused = other.focused.Copy();
            m_onNormal = other.onNormal.Copy();
            m_onHover = other.onHover.Copy();
            m_onActive = other.onActive.Copy();
            m_onFocused = other.onFocused.Copy();
            border = other.border;
            margin = other.margin;
            padding = other.padding;
            overflow = other.overflow;
            m_font = other.m_font;
            m_fontSize = other.m_fontSize;
            m_fontStyle = other.m_fontStyle;
            m_alignment = other.m_alignment;
            m_wordWrap = other.m_wordWrap;
            m_richText = other.m_richText;
            m_clipping = other.m_clipping;
            m_contentOffset = other.m_contentOffset;
            m_fixedWidth = other.m_fixedWidth;
            m_fixedHeight = other.m_fixedHeight;
            m_stretchWidth = other.m_stretchWidth;
            m_stretchHeight = other.m_stretchHeight;
        }

        public static GUIStyle none
        {
            get
            {
                if (s_none == null)
                {
                    s_none = new GUIStyle { m_name = "none" };
                }
                return s_none;
            }
        }

        public string name { get { return m_name; } set { m_name = value; } }

        public GUIStyleState normal { get { return State(ref m_normal); } set { m_normal = value; } }
        public GUIStyleState hover { get { return State(ref m_hover); } set { m_hover = value; } }
        public GUIStyleState active { get { return State(ref m_active); } set { m_active = value; } }
        public GUIStyleState focused { get { return State(ref m_focused); } set { m_focused = value; } }
        public GUIStyleState onNormal { get { return State(ref m_onNormal); } set { m_onNormal = value; } }
        public GUIStyleState onHover { get { return State(ref m_onHover); } set { m_onHover = value; } }
        public GUIStyleState onActive { get { return State(ref m_onActive); } set { m_onActive = value; } }
        public GUIStyleState onFocused { get { return State(ref m_onFocused); } set { m_onFocused = value; } }

        // Setting an offset copies its values, as Unity does, so that two styles never share one.
        public RectOffset border { get { return Offset(ref m_border); } set { Assign(ref m_border, value); } }
        public RectOffset margin { get { return Offset(ref m_margin); } set { Assign(ref m_margin, value); } }
        public RectOffset padding { get { return Offset(ref m_padding); } set { Assign(ref m_padding, value); } }
        public RectOffset overflow { get { return Offset(ref m_overflow); } set { Assign(ref m_overflow, value); } }

        public int fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
        public FontStyle fontStyle { get { return m_fontStyle; } set { m_fontStyle = value; } }
        public TextAnchor alignment { get { return m_alignment; } set { m_alignment = value; } }
        public bool wordWrap { get { return m_wordWrap; } set { m_wordWrap = value; } }
        public bool richText { get { return m_richText; } set { m_richText = value; } }
        public TextClipping clipping { get { return m_clipping; } set { m_clipping = value; } }
        public float fixedWidth { get { return m_fixedWidth; } set { m_fixedWidth = value; } }
        public float fixedHeight { get { return m_fixedHeight; } set { m_fixedHeight = value; } }
        public bool stretchWidth { get { return m_stretchWidth; } set { m_stretchWidth = value; } }

        // The height of one line of text: a plain estimate from the font size.
        public float lineHeight { get { return (float)Math.Round(FontSize * 1.25f); } }

        int FontSize { get { return m_fontSize > 0 ? m_fontSize : k_defaultFontSize; } }

        float CharWidth { get { return FontSize * (m_fontStyle == FontStyle.Normal || m_fontStyle == FontStyle.Italic ? 0.5f : 0.55f); } }

        public Vector2 CalcSize(GUIContent content)
        {
            string[] lines = Lines(content);
            float longest = 0f;
            foreach (string line in lines)
            {
                longest = Mathf.Max(longest, line.Length * CharWidth);
            }
            float textHeight = lines.Length * lineHeight;
            if (content != null && content.image != null)
            {
                longest += lineHeight;
                textHeight = Mathf.Max(textHeight, lineHeight);
            }
            float width = m_fixedWidth > 0f ? m_fixedWidth : longest + padding.horizontal;
            float height = m_fixedHeight > 0f ? m_fixedHeight : textHeight + padding.vertical;
            return new Vector2(width, height);
        }

        // The height when drawn at this width: word-wrapped lines are counted from the text's length.
        public float CalcHeight(GUIContent content, float width)
        {
            if (m_fixedHeight > 0f)
            {
                return m_fixedHeight;
            }
            float room = Mathf.Max(width - padding.horizontal, CharWidth);
            int count = 0;
            foreach (string line in Lines(content))
            {
                count += m_wordWrap ? Mathf.Max(1, Mathf.CeilToInt(line.Length * CharWidth / room)) : 1;
            }
            return count * lineHeight + padding.vertical;
        }

        string[] Lines(GUIContent content)
        {
            string text = content != null && content.text != null ? content.text : "";
            if (m_richText)
            {
                text = s_tags.Replace(text, "");
            }
            return text.Split('\n');
        }

        static GUIStyleState State(ref GUIStyleState state)
        {
            if (state == null)
            {
                state = new GUIStyleState();
            }
            return state;
        }

        static RectOffset Offset(ref RectOffset offset)
        {
            if (offset == null)
            {
                offset = new RectOffset();
            }
            return offset;
        }

        static void Assign(ref RectOffset offset, RectOffset value)
        {
            offset = value == null ? new RectOffset() : new RectOffset(value.left, value.right, value.top, value.bottom);
        }
    }
}
