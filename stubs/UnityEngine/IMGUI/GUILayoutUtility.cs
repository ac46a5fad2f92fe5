// Stand-in for UnityEngine.GUILayoutUtility (Unity engine, not rebuilt): a minimal flow, with no second
// pass. In a vertical group each control takes the next slot downwards, in a horizontal one the next
// to the right; a control is sized by GUILayout.Width/Height, else by its style's fixed size, else by
// a plain estimate (the group's width where the style stretches, the text's line height).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUILayoutUtility
    {
        internal enum Kind
        {
            Root,
            Area,
            Group,
            ScrollView
        }

        internal sealed class Group
        {
            public Kind m_kind;
            public bool m_vertical;
            public float m_x;
            public float m_y;
            public float m_width;
            public float m_height;
            public float m_cursor;
            public float m_extentX;
            public float m_extentY;
            public Rect m_lastRect;
            public GUIStyle m_style;
            public GUIContent m_content;
            public GUILayoutOption[] m_options;
            public int m_recordIndex;
            public float m_bottomBar;

            public Rect Add(float width, float height, RectOffset margin)
            {
                Rect rect;
                if (m_vertical)
                {
                    rect = new Rect(m_x + margin.left, m_y + m_cursor + margin.top, width, height);
                    m_cursor += margin.top + height + margin.bottom;
                    m_extentX = Mathf.Max(m_extentX, margin.left + width + margin.right);
                    m_extentY = m_cursor;
                }
                else
                {
                    rect = new Rect(m_x + m_cursor + margin.left, m_y + margin.top, width, height);
                    m_cursor += margin.left + width + margin.right;
                    m_extentX = m_cursor;
                    m_extentY = Mathf.Max(m_extentY, margin.top + height + margin.bottom);
                }
                m_lastRect = rect;
                return rect;
            }

            // The room left for a child with these margins: across the group, and along it from the cursor.
            public float RoomWidth(RectOffset margin)
            {
                return Mathf.Max(0f, m_width - margin.horizontal - (m_vertical ? 0f : m_cursor));
            }

            public float RoomHeight(RectOffset margin)
            {
                return Mathf.Max(0f, m_height - margin.vertical - (m_vertical ? m_cursor : 0f));
            }
        }

        // The height given to the contents of a scroll view, which are not bounded.
        const float k_unbounded = 100000f;

        static readonly Stack<Group> s_groups = new Stack<Group>();

        public static Rect GetLastRect() { return Current.m_lastRect; }

        static Group Current
        {
            get
            {
                if (s_groups.Count == 0)
                {
                    Vector2 size = GUIClip.ToLocal(new Vector2(Screen.width, Screen.height)) - GUIClip.ToLocal(Vector2.zero);
                    s_groups.Push(new Group { m_kind = Kind.Root, m_vertical = true, m_width = size.x, m_height = size.y });
                }
                return s_groups.Peek();
            }
        }

        internal static void Reset() { s_groups.Clear(); }

        internal static bool Balanced { get { return s_groups.Count == 0 || (s_groups.Count == 1 && s_groups.Peek().m_kind == Kind.Root); } }

        internal static Rect Place(GUIContent content, GUIStyle style, GUILayoutOption[] options)
        {
            Group group = Current;
            RectOffset margin = style.margin;
            float width = WidthOf(group, content, style, options);
            float? height = GUILayoutOption.Find(options, GUILayoutOption.Type.fixedHeight);
            return group.Add(width, height ?? style.CalcHeight(content, width), margin);
        }

        static float WidthOf(Group group, GUIContent content, GUIStyle style, GUILayoutOption[] options)
        {
            float? width = GUILayoutOption.Find(options, GUILayoutOption.Type.fixedWidth);
            if (width.HasValue)
            {
                return width.Value;
            }
            float? expand = GUILayoutOption.Find(options, GUILayoutOption.Type.stretchWidth);
            float estimate;
            if (style.fixedWidth > 0f)
            {
                estimate = style.fixedWidth;
            }
            else if (group.m_vertical && (expand.HasValue ? expand.Value != 0f : style.stretchWidth))
            {
                estimate = group.RoomWidth(style.margin);
            }
            else
            {
                estimate = style.CalcSize(content).x;
            }
            return Mathf.Max(estimate, GUILayoutOption.Find(options, GUILayoutOption.Type.minWidth) ?? 0f);
        }

        internal static void Space(float pixels)
        {
            Group group = Current;
            group.m_lastRect = group.m_vertical
                ? new Rect(group.m_x, group.m_y + group.m_cursor, 0f, pixels)
                : new Rect(group.m_x + group.m_cursor, group.m_y, pixels, 0f);
            group.m_cursor += pixels;
            if (group.m_vertical)
            {
                group.m_extentY = group.m_cursor;
            }
            else
            {
                group.m_extentX = group.m_cursor;
            }
        }

        internal static void BeginGroup(bool vertical, GUIContent content, GUIStyle style, GUILayoutOption[] options)
        {
            Group parent = Current;
            RectOffset margin = style.margin;
            RectOffset padding = style.padding;
            float width = GUILayoutOption.Find(options, GUILayoutOption.Type.fixedWidth) ?? (style.fixedWidth > 0f ? style.fixedWidth : parent.RoomWidth(margin));
            float height = GUILayoutOption.Find(options, GUILayoutOption.Type.fixedHeight) ?? (style.fixedHeight > 0f ? style.fixedHeight : parent.RoomHeight(margin));
            Rect outer = NextSlot(parent, margin, width, height);
            s_groups.Push(new Group
            {
                m_kind = Kind.Group,
                m_vertical = vertical,
                m_x = outer.x + padding.left,
                m_y = outer.y + padding.top,
                m_width = Mathf.Max(0f, width - padding.horizontal),
                m_height = Mathf.Max(0f, height - padding.vertical),
                m_style = style,
                m_content = content,
                m_options = options,
                m_recordIndex = GUIState.RecordCount
            });
        }

        internal static void EndGroup(bool vertical)
        {
            Group group = Pop(Kind.Group);
            if (group == null)
            {
                return;
            }
            if (group.m_vertical != vertical)
            {
                Debug.LogError("GUI Error: a " + (group.m_vertical ? "vertical" : "horizontal") + " group was ended as " + (vertical ? "vertical." : "horizontal."));
            }
            GUIStyle style = group.m_style;
            RectOffset padding = style.padding;
            Group parent = Current;
            float? width = GUILayoutOption.Find(group.m_options, GUILayoutOption.Type.fixedWidth);
            if (!width.HasValue)
            {
                float? expand = GUILayoutOption.Find(group.m_options, GUILayoutOption.Type.stretchWidth);
                if (style.fixedWidth > 0f)
                {
                    width = style.fixedWidth;
                }
                else if (parent.m_vertical && (!expand.HasValue || expand.Value != 0f))
                {
                    width = parent.RoomWidth(style.margin);
                }
                else
                {
                    width = group.m_extentX + padding.horizontal;
                }
                width = Mathf.Max(width.Value, GUILayoutOption.Find(group.m_options, GUILayoutOption.Type.minWidth) ?? 0f);
            }
            float height = GUILayoutOption.Find(group.m_options, GUILayoutOption.Type.fixedHeight)
                ?? (style.fixedHeight > 0f ? style.fixedHeight : group.m_extentY + padding.vertical);
            Rect rect = parent.Add(width.Value, height, style.margin);
            if (group.m_content != null)
            {
                GUIState.Record(GUIItemKind.Box, group.m_content.text, rect, false, group.m_recordIndex);
            }
        }

        internal static void BeginArea(Rect screenRect, GUIContent content, GUIStyle style)
        {
            GUIClip.Push(screenRect, Vector2.zero);
            Rect local = new Rect(0f, 0f, screenRect.width, screenRect.height);
            if (content != null)
            {
                GUIState.Record(GUIItemKind.Box, content.text, local, false, -1);
            }
            RectOffset padding = style.padding;
            s_groups.Push(new Group
            {
                m_kind = Kind.Area,
                m_vertical = true,
                m_x = padding.left,
                m_y = padding.top,
                m_width = Mathf.Max(0f, screenRect.width - padding.horizontal),
                m_height = Mathf.Max(0f, screenRect.height - padding.vertical)
            });
        }

        internal static void EndArea()
        {
            if (Pop(Kind.Area) != null)
            {
                GUIClip.Pop();
            }
        }

        internal static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUILayoutOption[] options)
        {
            Group parent = Current;
            GUISkin skin = GUI.skin;
            GUIStyle style = skin.scrollView;
            RectOffset margin = style.margin;
            float width = GUILayoutOption.Find(options, GUILayoutOption.Type.fixedWidth) ?? parent.RoomWidth(margin);
            float height = GUILayoutOption.Find(options, GUILayoutOption.Type.fixedHeight) ?? parent.RoomHeight(margin);
            Rect outer = NextSlot(parent, margin, width, height);
            GUIClip.Push(outer, scrollPosition);
            RectOffset padding = style.padding;
            float bar = alwaysShowVertical ? skin.verticalScrollbar.fixedWidth : 0f;
            s_groups.Push(new Group
            {
                m_kind = Kind.ScrollView,
                m_vertical = true,
                m_x = padding.left,
                m_y = padding.top,
                m_width = Mathf.Max(0f, width - padding.horizontal - bar),
                m_height = k_unbounded,
                m_options = options,
                m_style = style,
                m_bottomBar = alwaysShowHorizontal ? skin.horizontalScrollbar.fixedHeight : 0f
            });
            return scrollPosition;
        }

        internal static void EndScrollView()
        {
            Group group = Pop(Kind.ScrollView);
            if (group == null)
            {
                return;
            }
            GUIClip.Pop();
            Group parent = Current;
            RectOffset margin = group.m_style.margin;
            float width = GUILayoutOption.Find(group.m_options, GUILayoutOption.Type.fixedWidth) ?? parent.RoomWidth(margin);
            float height = GUILayoutOption.Find(group.m_options, GUILayoutOption.Type.fixedHeight)
                ?? Mathf.Min(group.m_extentY + group.m_style.padding.vertical + group.m_bottomBar, parent.RoomHeight(margin));
            parent.Add(width, height, margin);
        }

        // Where the parent's next child goes, without taking the slot yet (the child's size is known at its end).
        static Rect NextSlot(Group parent, RectOffset margin, float width, float height)
        {
            return parent.m_vertical
                ? new Rect(parent.m_x + margin.left, parent.m_y + parent.m_cursor + margin.top, width, height)
                : new Rect(parent.m_x + parent.m_cursor + margin.left, parent.m_y + margin.top, width, height);
        }

        static Group Pop(Kind kind)
        {
            if (s_groups.Count == 0 || s_groups.Peek().m_kind != kind)
            {
                Debug.LogError("GUI Error: Invalid GUILayout state: ending a " + kind + " that was not begun.");
                return null;
            }
            return s_groups.Pop();
        }
    }
}
