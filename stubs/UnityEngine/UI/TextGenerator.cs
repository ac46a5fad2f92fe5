// Stand-in for UnityEngine.TextGenerator and its settings (Unity engine, not rebuilt): fonts are not
// rasterised, so text is laid out with a plain estimate (each character half the font size wide, a
// line 1.15 font sizes high), wrapped at spaces, aligned in the given extents. As Unity's generator
// gives them, there is one quad per character (rich-text tags are zero wide) plus an end quad; a quad's
// uvs are its character's glyph cell in the font's atlas, one unit wide per character code.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }

    public enum VerticalWrapMode
    {
        Truncate = 0,
        Overflow = 1
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
    }

    public struct UICharInfo
    {
        public Vector2 cursorPos;
        public float charWidth;
    }

    public struct UILineInfo
    {
        public int startCharIdx;
    }

    public sealed class TextGenerator
    {
        internal const float k_charWidth = 0.5f;
        internal const float k_lineHeight = 1.15f;

        readonly List<UIVertex> m_verts = new List<UIVertex>();
        readonly List<UICharInfo> m_characters = new List<UICharInfo>();
        readonly List<UILineInfo> m_lines = new List<UILineInfo>();
        string m_lastString;
        TextGenerationSettings m_lastSettings;
        bool m_valid;

        public Rect rectExtents { get; private set; }
        public IList<UIVertex> verts { get { return m_verts; } }
        public int lineCount { get { return m_lines.Count; } }

        public void Invalidate() { m_valid = false; }

        public UICharInfo[] GetCharactersArray() { return m_characters.ToArray(); }
        public UILineInfo[] GetLinesArray() { return m_lines.ToArray(); }
        public void GetVertices(List<UIVertex> vertices) { vertices.Clear(); vertices.AddRange(m_verts); }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            if (m_valid && str == m_lastString && settings.Equals(m_lastSettings))
            {
                return true;
            }
            m_lastString = str;
            m_lastSettings = settings;
            Layout(str ?? "", settings);
            m_valid = true;
            return true;
        }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            settings.horizontalOverflow = HorizontalWrapMode.Overflow;
            settings.generationExtents = Vector2.zero;
            Populate(str, settings);
            float width = 0f;
            foreach (List<int> line in m_lineChars)
            {
                width = Mathf.Max(width, LineWidth(line));
            }
            return width;
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            settings.verticalOverflow = VerticalWrapMode.Overflow;
            Populate(str, settings);
            return m_lineChars.Count * LineHeight(settings);
        }

        #region Layout

        readonly List<List<int>> m_lineChars = new List<List<int>>();
        readonly List<float> m_advance = new List<float>();

        static float Scale(TextGenerationSettings s) { return s.scaleFactor > 0f ? s.scaleFactor : 1f; }
        static float LineHeight(TextGenerationSettings s) { return s.fontSize * k_lineHeight * (s.lineSpacing > 0f ? s.lineSpacing : 1f) * Scale(s); }

        float LineWidth(List<int> line)
        {
            float width = 0f;
            foreach (int i in line)
            {
                width += m_advance[i];
            }
            return width;
        }

        // Zero-width for the characters of a rich-text tag and for line breaks.
        static bool[] TagCharacters(string str, bool richText)
        {
            bool[] hidden = new bool[str.Length];
            if (!richText)
            {
                return hidden;
            }
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] != '<')
                {
                    continue;
                }
                int end = str.IndexOf('>', i);
                if (end < 0)
                {
                    break;
                }
                string tag = str.Substring(i + 1, end - i - 1).TrimStart('/');
                string name = tag.Split('=')[0];
                if (name == "b" || name == "i" || name == "size" || name == "color" || name == "material" || name == "quad")
                {
                    for (int j = i; j <= end; j++)
                    {
                        hidden[j] = true;
                    }
                    i = end;
                }
            }
            return hidden;
        }

        void Layout(string str, TextGenerationSettings s)
        {
            m_verts.Clear();
            m_characters.Clear();
            m_lines.Clear();
            m_lineChars.Clear();
            m_advance.Clear();

            float scale = Scale(s);
            float charWidth = s.fontSize * k_charWidth * scale;
            float lineHeight = LineHeight(s);
            Vector2 extents = s.generationExtents * scale;
            bool wrap = s.horizontalOverflow == HorizontalWrapMode.Wrap && extents.x > 0f;
            bool[] hidden = TagCharacters(str, s.richText);

            for (int i = 0; i < str.Length; i++)
            {
                m_advance.Add(hidden[i] || str[i] == '\n' ? 0f : charWidth);
            }

            // Lines: split at line breaks, and where wrapping, before the word that passes the width.
            List<int> current = new List<int>();
            int lastSpace = -1;
            float width = 0f;
            for (int i = 0; i < str.Length; i++)
            {
                current.Add(i);
                if (str[i] == '\n')
                {
                    m_lineChars.Add(current);
                    current = new List<int>();
                    lastSpace = -1;
                    width = 0f;
                    continue;
                }
                width += m_advance[i];
                if (str[i] == ' ')
                {
                    lastSpace = current.Count - 1;
                }
                if (wrap && width > extents.x + 0.001f && current.Count > 1)
                {
                    int split = lastSpace >= 0 ? lastSpace + 1 : current.Count - 1;
                    m_lineChars.Add(current.GetRange(0, split));
                    current = current.GetRange(split, current.Count - split);
                    lastSpace = -1;
                    width = LineWidth(current);
                }
            }
            m_lineChars.Add(current);

            // Place the block in the rect given by extents and pivot, as the anchor says.
            Rect area = new Rect(-s.pivot.x * extents.x, -s.pivot.y * extents.y, extents.x, extents.y);
            rectExtents = area;
            int anchor = (int)s.textAnchor;
            float hAlign = (anchor % 3) * 0.5f;
            int row = anchor / 3;
            float blockHeight = m_lineChars.Count * lineHeight;
            float top = row == 0 ? area.yMax : row == 1 ? area.center.y + blockHeight * 0.5f : area.yMin + blockHeight;

            Color32 color = s.color;
            float endX = area.xMin;
            float endY = top;
            for (int l = 0; l < m_lineChars.Count; l++)
            {
                List<int> line = m_lineChars[l];
                float lineTop = top - l * lineHeight;
                float x = area.xMin + hAlign * (area.width - LineWidth(line));
                m_lines.Add(new UILineInfo { startCharIdx = line.Count > 0 ? line[0] : str.Length });
                foreach (int i in line)
                {
                    AddQuad(str[i], x, lineTop, m_advance[i], lineHeight, color);
                    x += m_advance[i];
                }
                endX = x;
                endY = lineTop;
            }
            AddQuad('\0', endX, endY, 0f, lineHeight, color);
        }

        // The character's place, and its quad: top-left, top-right, bottom-right, bottom-left.
        void AddQuad(char glyph, float x, float top, float width, float height, Color32 color)
        {
            m_characters.Add(new UICharInfo { cursorPos = new Vector2(x, top), charWidth = width });
            Vector3[] corners =
            {
                new Vector3(x, top, 0f), new Vector3(x + width, top, 0f),
                new Vector3(x + width, top - height, 0f), new Vector3(x, top - height, 0f)
            };
            Vector2[] uvs = { new Vector2(glyph, 1f), new Vector2(glyph + 1f, 1f), new Vector2(glyph + 1f, 0f), new Vector2(glyph, 0f) };
            for (int i = 0; i < 4; i++)
            {
                UIVertex v = UIVertex.simpleVert;
                v.position = corners[i];
                v.color = color;
                v.uv0 = uvs[i];
                m_verts.Add(v);
            }
        }

        #endregion
    }
}
