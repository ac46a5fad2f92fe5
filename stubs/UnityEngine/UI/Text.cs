// Stand-in for UnityEngine.UI.Text and FontData (Unity engine, not rebuilt): holds the string and the
// font settings; its mesh and preferred size come from the stand-in TextGenerator's plain estimate.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [Serializable]
    public class FontData
    {
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] bool m_RichText = true;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] float m_LineSpacing = 1f;

        public static FontData defaultFontData { get { return new FontData(); } }

        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public bool richText { get { return m_RichText; } set { m_RichText = value; } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] FontData m_FontData = FontData.defaultFontData;
        [SerializeField] protected string m_Text = string.Empty;

        protected bool m_DisableFontTextureRebuiltCallback;

        TextGenerator m_TextCache;
        TextGenerator m_TextCacheForLayout;

        protected Text() { }

        public TextGenerator cachedTextGenerator { get { return m_TextCache ?? (m_TextCache = new TextGenerator()); } }
        public TextGenerator cachedTextGeneratorForLayout { get { return m_TextCacheForLayout ?? (m_TextCacheForLayout = new TextGenerator()); } }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                string next = value ?? string.Empty;
                if (m_Text != next)
                {
                    m_Text = next;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        public Font font
        {
            get { return m_FontData.font; }
            set
            {
                if (m_FontData.font != value)
                {
                    m_FontData.font = value;
                    SetAllDirty();
                }
            }
        }

        public int fontSize { get { return m_FontData.fontSize; } set { m_FontData.fontSize = value; SetAllDirty(); } }
        public FontStyle fontStyle { get { return m_FontData.fontStyle; } set { m_FontData.fontStyle = value; SetAllDirty(); } }
        public TextAnchor alignment { get { return m_FontData.alignment; } set { m_FontData.alignment = value; SetAllDirty(); } }
        public HorizontalWrapMode horizontalOverflow { get { return m_FontData.horizontalOverflow; } set { m_FontData.horizontalOverflow = value; SetAllDirty(); } }
        public VerticalWrapMode verticalOverflow { get { return m_FontData.verticalOverflow; } set { m_FontData.verticalOverflow = value; SetAllDirty(); } }

        // Pixels per unit of the text: the canvas's scale factor.
        public float pixelsPerUnit
        {
            get
            {
                Canvas c = canvas;
                return c != null ? c.scaleFactor : 1f;
            }
        }

        public virtual float preferredWidth
        {
            get { return cachedTextGeneratorForLayout.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero)) / pixelsPerUnit; }
        }

        public virtual float preferredHeight
        {
            get
            {
                TextGenerationSettings settings = GetGenerationSettings(new Vector2(GetPixelAdjustedRect().size.x, 0f));
                return cachedTextGeneratorForLayout.GetPreferredHeight(m_Text, settings) / pixelsPerUnit;
            }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings
            {
                font = m_FontData.font,
                color = color,
                fontSize = m_FontData.fontSize,
                lineSpacing = m_FontData.lineSpacing,
                richText = m_FontData.richText,
                scaleFactor = pixelsPerUnit,
                fontStyle = m_FontData.fontStyle,
                textAnchor = m_FontData.alignment,
                horizontalOverflow = m_FontData.horizontalOverflow,
                verticalOverflow = m_FontData.verticalOverflow,
                generationExtents = extents,
                pivot = rectTransform.pivot
            };
        }

        public static Vector2 GetTextAnchorPivot(TextAnchor anchor)
        {
            int a = (int)anchor;
            return new Vector2((a % 3) * 0.5f, 1f - (a / 3) * 0.5f);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            cachedTextGenerator.Invalidate();
        }

        // One quad per character from the generator, in units (the generator's end quad is left out).
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            m_DisableFontTextureRebuiltCallback = true;
            cachedTextGenerator.Populate(text, GetGenerationSettings(rectTransform.rect.size));
            IList<UIVertex> verts = cachedTextGenerator.verts;
            float unitsPerPixel = 1f / pixelsPerUnit;
            UIVertex[] quad = new UIVertex[4];
            toFill.Clear();
            for (int i = 0; i < verts.Count - 4; i++)
            {
                quad[i & 3] = verts[i];
                quad[i & 3].position *= unitsPerPixel;
                if ((i & 3) == 3)
                {
                    toFill.AddUIVertexQuad(quad);
                }
            }
            m_DisableFontTextureRebuiltCallback = false;
        }
    }
}
