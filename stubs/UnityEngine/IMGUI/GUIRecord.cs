// The host's view of IMGUI in the Unity engine stand-in (not a Unity type): what the OnGUI pass drew in
// the last complete frame, and mouse clicks queued for the next frames, in screen GUI coordinates
// (origin top-left, y down).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum GUIItemKind
    {
        Label,
        Button,
        Toggle,
        Box,
        TextField,
        Slider,
        Texture
    }

    public sealed class GUIItem
    {
        internal GUIItem(GUIItemKind kind, string text, Rect rect, bool enabled, bool on)
        {
            Kind = kind;
            Text = text ?? "";
            Rect = rect;
            Enabled = enabled;
            On = on;
        }

        public GUIItemKind Kind { get; }
        public string Text { get; }
        public Rect Rect { get; }
        public bool Enabled { get; }

        // A toggle's state as drawn.
        public bool On { get; }

        public override string ToString() { return Kind + " \"" + Text + "\" " + Rect; }
    }

    public static class GUIRecord
    {
        public static IReadOnlyList<GUIItem> Items
        {
            get
            {
                GUIState.SyncWithClock();
                return GUIState.s_lastFrame;
            }
        }

        // The first item of the last frame showing this text (and of this kind, if given), or null.
        public static GUIItem Find(string text, GUIItemKind? kind = null)
        {
            foreach (GUIItem item in Items)
            {
                if (item.Text == text && (!kind.HasValue || item.Kind == kind.Value))
                {
                    return item;
                }
            }
            return null;
        }

        // The next frame's OnGUI pass sees a MouseDown at this position, the frame after a MouseUp there.
        public static void Click(Vector2 guiPosition)
        {
            GUIState.SyncWithClock();
            GUIState.Enqueue(new Event(EventType.MouseDown, guiPosition));
            GUIState.Enqueue(new Event(EventType.MouseUp, guiPosition));
        }
    }
}
