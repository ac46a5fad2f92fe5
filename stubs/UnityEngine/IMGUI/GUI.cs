// Stand-in for UnityEngine.GUI and ScaleMode (Unity engine, not rebuilt): controls at given rects that
// draw nothing but are recorded for the host (GUIRecord); buttons and toggles answer the queued clicks.
using System.Globalization;

namespace UnityEngine
{
    public enum ScaleMode
    {
        StretchToFill,
        ScaleAndCrop,
        ScaleToFit
    }

    public static class GUI
    {
        static GUISkin s_defaultSkin;
        static GUISkin s_skin;
        static int s_scrollViews;

        public static GUISkin skin
        {
            get { return s_skin ?? (s_skin = DefaultSkin); }
            set { s_skin = value ? value : DefaultSkin; }
        }

        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }

        public static Matrix4x4 matrix
        {
            get { return GUIClip.s_matrix; }
            set { GUIClip.s_matrix = value; }
        }

        static GUISkin DefaultSkin
        {
            get
            {
                if (!s_defaultSkin)
                {
                    s_defaultSkin = GUISkin.CreateDefault();
                }
                return s_defaultSkin;
            }
        }

        // Each frame's OnGUI pass starts from the default state, as each OnGUI does in Unity.
        internal static void ResetState()
        {
            s_skin = null;
            color = Color.white;
            backgroundColor = Color.white;
            enabled = true;
            depth = 0;
            s_scrollViews = 0;
        }

        internal static void ResetSkin()
        {
            s_defaultSkin = null;
            s_skin = null;
        }

        public static void Label(Rect position, string text) { DoLabel(position, new GUIContent(text)); }

        public static void Box(Rect position, string text) { Box(position, new GUIContent(text)); }

        public static void Box(Rect position, GUIContent content) { GUIState.Record(GUIItemKind.Box, content.text, position, false, -1); }

        public static bool Button(Rect position, string text) { return DoButton(position, new GUIContent(text)); }

        public static bool Button(Rect position, string text, GUIStyle style) { return DoButton(position, new GUIContent(text)); }

        public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill); }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            if (image == null)
            {
                Debug.LogWarning("null texture passed to GUI.DrawTexture");
                return;
            }
            GUIState.Record(GUIItemKind.Texture, image.name, position, false, -1);
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            GUIClip.Push(position, scrollPosition);
            s_scrollViews++;
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            if (s_scrollViews == 0)
            {
                Debug.LogError("GUI Error: EndScrollView without a BeginScrollView.");
                return;
            }
            s_scrollViews--;
            GUIClip.Pop();
        }

        internal static void DoLabel(Rect position, GUIContent content)
        {
            GUIState.Record(GUIItemKind.Label, content.text, position, false, -1);
        }

        internal static bool DoButton(Rect position, GUIContent content)
        {
            int id = GUIState.NextControlId();
            GUIState.Record(GUIItemKind.Button, content.text, position, false, -1);
            return GUIState.Clicked(id, position);
        }

        internal static bool DoToggle(Rect position, bool value, GUIContent content)
        {
            int id = GUIState.NextControlId();
            if (GUIState.Clicked(id, position))
            {
                value = !value;
            }
            GUIState.Record(GUIItemKind.Toggle, content.text, position, value, -1);
            return value;
        }

        // Typing is not simulated: a click on the field is taken by it, and the text comes back as it was.
        internal static string DoTextField(Rect position, string text)
        {
            GUIState.NextControlId();
            GUIState.Record(GUIItemKind.TextField, text, position, false, -1);
            Event e = Event.current;
            if (e != null && e.type == EventType.MouseDown && enabled && GUIClip.Hit(GUIClip.ToScreen(position), e.screenPosition))
            {
                e.Use();
            }
            return text;
        }

        // A press on the slider sets the value at the mouse's place along it, and holds the slider until the release.
        internal static float DoHorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            int id = GUIState.NextControlId();
            Event e = Event.current;
            if (e != null)
            {
                Rect screen = GUIClip.ToScreen(position);
                bool press = e.type == EventType.MouseDown && enabled && GUIClip.Hit(screen, e.screenPosition);
                bool held = (e.type == EventType.MouseDrag || e.type == EventType.MouseUp) && GUIState.s_hotControl == id;
                if (press || held)
                {
                    float t = screen.width > 0f ? (e.screenPosition.x - screen.xMin) / screen.width : 0f;
                    value = Mathf.Lerp(leftValue, rightValue, t);
                    GUIState.s_hotControl = e.type == EventType.MouseUp ? 0 : id;
                    e.Use();
                }
            }
            GUIState.Record(GUIItemKind.Slider, value.ToString(CultureInfo.InvariantCulture), position, false, -1);
            return value;
        }
    }
}
