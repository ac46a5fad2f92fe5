// Stand-in for Unity's internal GUIClip (Unity engine, not rebuilt): GUI.matrix and the offsets and
// clipping of areas and scroll views, turning GUI rects and points into screen GUI coordinates
// (origin top-left, y down) and back.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class GUIClip
    {
        struct Clip
        {
            public Vector2 m_offset;
            public Rect m_screenRect;
        }

        static readonly Stack<Clip> s_clips = new Stack<Clip>();

        internal static Matrix4x4 s_matrix = Matrix4x4.identity;

        static Vector2 Offset { get { return s_clips.Count > 0 ? s_clips.Peek().m_offset : Vector2.zero; } }

        static Rect ScreenClip
        {
            get { return s_clips.Count > 0 ? s_clips.Peek().m_screenRect : new Rect(0f, 0f, Screen.width, Screen.height); }
        }

        internal static int Depth { get { return s_clips.Count; } }

        internal static void Reset()
        {
            s_clips.Clear();
            s_matrix = Matrix4x4.identity;
        }

        // Starts a clipped group at rect (in the current GUI space); its contents are placed from
        // rect's corner moved by -scroll.
        internal static void Push(Rect rect, Vector2 scroll)
        {
            Rect screen = Intersect(ToScreen(rect), ScreenClip);
            s_clips.Push(new Clip { m_offset = Offset + new Vector2(rect.x, rect.y) - scroll, m_screenRect = screen });
        }

        internal static bool Pop()
        {
            if (s_clips.Count == 0)
            {
                return false;
            }
            s_clips.Pop();
            return true;
        }

        internal static Vector2 ToScreen(Vector2 local) { return s_matrix.MultiplyPoint3x4(local + Offset); }

        internal static Vector2 ToLocal(Vector2 screen) { return (Vector2)s_matrix.inverse.MultiplyPoint3x4(screen) - Offset; }

        internal static Rect ToScreen(Rect local)
        {
            Vector2 a = ToScreen(new Vector2(local.xMin, local.yMin));
            Vector2 b = ToScreen(new Vector2(local.xMax, local.yMax));
            return Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
        }

        // Whether a control at this screen rect can be seen at all, within the areas and scroll views.
        internal static bool Visible(Rect screen)
        {
            Rect clip = ScreenClip;
            return screen.xMax > clip.xMin && screen.xMin < clip.xMax && screen.yMax > clip.yMin && screen.yMin < clip.yMax;
        }

        // Whether the screen point falls within both the control's screen rect and the visible clip.
        internal static bool Hit(Rect screen, Vector2 point) { return screen.Contains(point) && ScreenClip.Contains(point); }

        static Rect Intersect(Rect a, Rect b)
        {
            float xMin = Mathf.Max(a.xMin, b.xMin);
            float yMin = Mathf.Max(a.yMin, b.yMin);
            return Rect.MinMaxRect(xMin, yMin, Mathf.Max(xMin, Mathf.Min(a.xMax, b.xMax)), Mathf.Max(yMin, Mathf.Min(a.yMax, b.yMax)));
        }
    }
}
