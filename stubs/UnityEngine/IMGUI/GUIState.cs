// Stand-in for the per-frame state of Unity's IMGUI (Unity engine, not rebuilt): the current event,
// control ids and the hot control, and the items drawn in a frame.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class GUIState
    {
        static readonly Queue<Event> s_queue = new Queue<Event>();
        static List<GUIItem> s_drawing = new List<GUIItem>();
        static int s_nextControlId;
        static int s_clockFrame;
        static int s_beginFrame;

        internal static Event s_event;
        internal static List<GUIItem> s_lastFrame = new List<GUIItem>();
        internal static int s_hotControl;

        internal static int RecordCount { get { return s_drawing.Count; } }

        // PlayerLoop.Reset starts the clock again: what the last run queued or drew is then forgotten.
        internal static void SyncWithClock()
        {
            if (Time.frameCount < s_clockFrame)
            {
                Forget();
            }
            s_clockFrame = Time.frameCount;
        }

        static void Forget()
        {
            s_queue.Clear();
            s_lastFrame = new List<GUIItem>();
            s_hotControl = 0;
            s_beginFrame = 0;
            GUI.ResetSkin();
        }

        internal static void Enqueue(Event e) { s_queue.Enqueue(e); }

        internal static void BeginFrame()
        {
            if (Time.frameCount <= s_beginFrame)
            {
                Forget();
            }
            SyncWithClock();
            s_beginFrame = Time.frameCount;
            GUI.ResetState();
            GUIClip.Reset();
            GUILayoutUtility.Reset();
            s_nextControlId = 0;
            s_drawing = new List<GUIItem>();
            if (s_queue.Count > 0)
            {
                s_event = s_queue.Dequeue();
            }
            else
            {
                Vector3 mouse = Input.mousePosition;
                s_event = new Event(EventType.Repaint, new Vector2(mouse.x, Screen.height - mouse.y));
            }
        }

        internal static void EndFrame()
        {
            if (GUIClip.Depth > 0 || !GUILayoutUtility.Balanced)
            {
                Debug.LogError("GUI Error: You are pushing more GUIClips than you are popping. Make sure they are balanced.");
            }
            if (s_event.type == EventType.MouseUp)
            {
                s_hotControl = 0;
            }
            s_lastFrame = s_drawing;
            s_event = null;
            GUIClip.Reset();
            GUILayoutUtility.Reset();
        }

        internal static int NextControlId() { return ++s_nextControlId; }

        // Keeps a drawn item, at its screen rect, unless it lies wholly outside its area or scroll view;
        // index places it where its group began, since a layout group's rect is known only at its end.
        internal static void Record(GUIItemKind kind, string text, Rect localRect, bool on, int index)
        {
            if (s_event == null)
            {
                return;
            }
            Rect screen = GUIClip.ToScreen(localRect);
            if (!GUIClip.Visible(screen))
            {
                return;
            }
            GUIItem item = new GUIItem(kind, text, screen, GUI.enabled, on);
            if (index >= 0 && index <= s_drawing.Count)
            {
                s_drawing.Insert(index, item);
            }
            else
            {
                s_drawing.Add(item);
            }
        }

        // Mouse handling of a button-like control, as IMGUI's hot control does it: a MouseDown inside
        // makes it hot; the MouseUp that follows clicks it when still inside.
        internal static bool Clicked(int id, Rect localRect)
        {
            Event e = s_event;
            if (e == null)
            {
                return false;
            }
            Rect screen = GUIClip.ToScreen(localRect);
            if (e.type == EventType.MouseDown && GUI.enabled && GUIClip.Hit(screen, e.screenPosition))
            {
                s_hotControl = id;
                e.Use();
            }
            else if (e.type == EventType.MouseUp && s_hotControl == id)
            {
                s_hotControl = 0;
                e.Use();
                return GUIClip.Hit(screen, e.screenPosition);
            }
            return false;
        }
    }
}
