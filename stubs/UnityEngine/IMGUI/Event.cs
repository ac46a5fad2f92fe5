// Stand-in for UnityEngine.Event and EventType (Unity engine, not rebuilt): the event of the current
// OnGUI pass, a Repaint or a click that GUIRecord queued; its mouse position is in the current GUI
// space (GUI.matrix and group offsets undone).
namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8,
        Ignore = 11,
        Used = 12
    }

    public sealed class Event
    {
        Vector2 m_screenPosition;

        internal Event(EventType type, Vector2 screenPosition)
        {
            this.type = type;
            m_screenPosition = screenPosition;
        }

        public static Event current { get { return GUIState.s_event; } }

        public EventType type { get; private set; }
        public int button { get { return 0; } }
        public Vector2 delta { get { return Vector2.zero; } }

        public Vector2 mousePosition { get { return GUIClip.ToLocal(m_screenPosition); } }

        internal Vector2 screenPosition { get { return m_screenPosition; } }

        public void Use() { type = EventType.Used; }
    }
}
