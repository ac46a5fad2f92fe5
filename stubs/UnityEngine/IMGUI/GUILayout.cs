// Stand-in for UnityEngine.GUILayout (Unity engine, not rebuilt): the automatically placed IMGUI controls
// and groups; each control takes its rect from GUILayoutUtility's minimal flow, then works as GUI's.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Type.fixedWidth, width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Type.fixedHeight, height); }
        public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(GUILayoutOption.Type.minWidth, minWidth); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(GUILayoutOption.Type.stretchWidth, expand ? 1f : 0f); }

        public static void Label(string text, params GUILayoutOption[] options) { Label(text, GUI.skin.label, options); }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUIContent content = new GUIContent(text);
            GUI.DoLabel(GUILayoutUtility.Place(content, style ?? GUIStyle.none, options), content);
        }

        public static bool Button(string text, params GUILayoutOption[] options) { return Button(text, GUI.skin.button, options); }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUIContent content = new GUIContent(text);
            return GUI.DoButton(GUILayoutUtility.Place(content, style ?? GUIStyle.none, options), content);
        }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            GUIContent content = new GUIContent(text);
            return GUI.DoToggle(GUILayoutUtility.Place(content, GUI.skin.toggle, options), value, content);
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            Rect rect = GUILayoutUtility.Place(new GUIContent(text), GUI.skin.textField, options);
            return GUI.DoTextField(rect, text);
        }

        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            Rect rect = GUILayoutUtility.Place(GUIContent.none, GUI.skin.horizontalSlider, options);
            return GUI.DoHorizontalSlider(rect, value, leftValue, rightValue);
        }

        public static void Space(float pixels) { GUILayoutUtility.Space(pixels); }

        // With a single pass there is no spare room to share out: a flexible space takes none.
        public static void FlexibleSpace() { GUILayoutUtility.Space(0f); }

        public static void BeginArea(Rect screenRect) { GUILayoutUtility.BeginArea(screenRect, null, GUIStyle.none); }
        public static void BeginArea(Rect screenRect, GUIStyle style) { GUILayoutUtility.BeginArea(screenRect, null, style ?? GUIStyle.none); }
        public static void BeginArea(Rect screenRect, GUIContent content, GUIStyle style) { GUILayoutUtility.BeginArea(screenRect, content, style ?? GUIStyle.none); }
        public static void EndArea() { GUILayoutUtility.EndArea(); }

        public static void BeginHorizontal(params GUILayoutOption[] options) { GUILayoutUtility.BeginGroup(false, null, GUIStyle.none, options); }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { GUILayoutUtility.BeginGroup(false, null, style ?? GUIStyle.none, options); }
        public static void BeginHorizontal(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUILayoutUtility.BeginGroup(false, content, style ?? GUIStyle.none, options); }
        public static void EndHorizontal() { GUILayoutUtility.EndGroup(false); }

        public static void BeginVertical(params GUILayoutOption[] options) { GUILayoutUtility.BeginGroup(true, null, GUIStyle.none, options); }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { GUILayoutUtility.BeginGroup(true, null, style ?? GUIStyle.none, options); }
        public static void BeginVertical(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUILayoutUtility.BeginGroup(true, content, style ?? GUIStyle.none, options); }
        public static void EndVertical() { GUILayoutUtility.EndGroup(true); }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            return GUILayoutUtility.BeginScrollView(scrollPosition, false, false, options);
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options)
        {
            return GUILayoutUtility.BeginScrollView(scrollPosition, alwaysShowHorizontal, alwaysShowVertical, options);
        }

        public static void EndScrollView() { GUILayoutUtility.EndScrollView(); }
    }
}
