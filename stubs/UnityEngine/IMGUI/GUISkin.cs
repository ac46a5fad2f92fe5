// Stand-in for UnityEngine.GUISkin (Unity engine, not rebuilt): a ScriptableObject that holds the styles
// of the IMGUI controls; GUI.skin starts as a default skin whose styles are never null.
namespace UnityEngine
{
    public sealed class GUISkin : ScriptableObject
    {
        [SerializeField] GUIStyle m_box = new GUIStyle();
        [SerializeField] GUIStyle m_button = new GUIStyle();
        [SerializeField] GUIStyle m_toggle = new GUIStyle();
        [SerializeField] GUIStyle m_label = new GUIStyle();
        [SerializeField] GUIStyle m_textField = new GUIStyle();
        [SerializeField] GUIStyle m_window = new GUIStyle();
        [SerializeField] GUIStyle m_horizontalSlider = new GUIStyle();
        [SerializeField] GUIStyle m_horizontalScrollbar = new GUIStyle();
        [SerializeField] GUIStyle m_verticalScrollbar = new GUIStyle();
        [SerializeField] GUIStyle m_scrollView = new GUIStyle();
        [SerializeField] GUIStyle[] m_customStyles = new GUIStyle[0];

        // Properties, as in Unity: the game swaps styles through reflection on them (GuiSkinOverride).
        public GUIStyle box { get { return Style(ref m_box); } set { m_box = value; } }
        public GUIStyle button { get { return Style(ref m_button); } set { m_button = value; } }
        public GUIStyle toggle { get { return Style(ref m_toggle); } set { m_toggle = value; } }
        public GUIStyle label { get { return Style(ref m_label); } set { m_label = value; } }
        public GUIStyle textField { get { return Style(ref m_textField); } set { m_textField = value; } }
        public GUIStyle window { get { return Style(ref m_window); } set { m_window = value; } }
        public GUIStyle horizontalSlider { get { return Style(ref m_horizontalSlider); } set { m_horizontalSlider = value; } }
        public GUIStyle horizontalScrollbar { get { return Style(ref m_horizontalScrollbar); } set { m_horizontalScrollbar = value; } }
        public GUIStyle verticalScrollbar { get { return Style(ref m_verticalScrollbar); } set { m_verticalScrollbar = value; } }
        public GUIStyle scrollView { get { return Style(ref m_scrollView); } set { m_scrollView = value; } }
        public GUIStyle[] customStyles { get { return m_customStyles ?? (m_customStyles = new GUIStyle[0]); } set { m_customStyles = value; } }

        static GUIStyle Style(ref GUIStyle style)
        {
            if (style == null)
            {
                style = new GUIStyle();
            }
            return style;
        }

        // The built-in skin: light text on dark controls, with the usual paddings and margins.
        internal static GUISkin CreateDefault()
        {
            GUISkin skin = CreateInstance<GUISkin>();
            skin.name = "GameSkin";
            Color text = new Color(0.9f, 0.9f, 0.9f);
            skin.m_box = Make("box", text, TextAnchor.UpperCenter, new RectOffset(4, 4, 4, 4), new RectOffset(4, 4, 4, 4));
            skin.m_button = Make("button", text, TextAnchor.MiddleCenter, new RectOffset(6, 6, 3, 3), new RectOffset(4, 4, 4, 4));
            skin.m_toggle = Make("toggle", text, TextAnchor.UpperLeft, new RectOffset(15, 0, 3, 0), new RectOffset(4, 4, 4, 4));
            skin.m_label = Make("label", text, TextAnchor.UpperLeft, new RectOffset(2, 2, 1, 2), new RectOffset(4, 4, 2, 2));
            skin.m_label.wordWrap = true;
            skin.m_textField = Make("textfield", text, TextAnchor.UpperLeft, new RectOffset(3, 3, 3, 3), new RectOffset(4, 4, 2, 2));
            skin.m_textField.clipping = TextClipping.Clip;
            skin.m_window = Make("window", text, TextAnchor.UpperCenter, new RectOffset(8, 8, 18, 8), new RectOffset(0, 0, 0, 0));
            skin.m_horizontalSlider = Make("horizontalslider", text, TextAnchor.UpperLeft, new RectOffset(0, 0, 0, 0), new RectOffset(4, 4, 4, 4));
            skin.m_horizontalSlider.fixedHeight = 12f;
            skin.m_horizontalScrollbar = Make("horizontalscrollbar", text, TextAnchor.UpperLeft, new RectOffset(0, 0, 0, 0), new RectOffset(4, 4, 1, 4));
            skin.m_horizontalScrollbar.fixedHeight = 15f;
            skin.m_verticalScrollbar = Make("verticalscrollbar", text, TextAnchor.UpperLeft, new RectOffset(0, 0, 0, 0), new RectOffset(1, 4, 4, 4));
            skin.m_verticalScrollbar.fixedWidth = 15f;
            skin.m_verticalScrollbar.stretchWidth = false;
            skin.m_scrollView = Make("scrollview", text, TextAnchor.UpperLeft, new RectOffset(0, 0, 0, 0), new RectOffset(0, 0, 0, 0));
            return skin;
        }

        static GUIStyle Make(string name, Color textColor, TextAnchor alignment, RectOffset padding, RectOffset margin)
        {
            GUIStyle style = new GUIStyle { name = name, alignment = alignment, padding = padding, margin = margin };
            style.normal.textColor = textColor;
            style.hover.textColor = Color.white;
            style.active.textColor = Color.white;
            style.onNormal.textColor = textColor;
            return style;
        }
    }
}
