// Stand-in for UnityEngine.GUILayoutOption (Unity engine, not rebuilt): one sizing option of a GUILayout
// control, made by GUILayout.Width, Height, MinWidth or ExpandWidth.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal enum Type
        {
            fixedWidth,
            fixedHeight,
            minWidth,
            stretchWidth
        }

        internal readonly Type m_type;
        internal readonly float m_value;

        internal GUILayoutOption(Type type, float value)
        {
            m_type = type;
            m_value = value;
        }

        // The value of the last option of this type, or null.
        internal static float? Find(GUILayoutOption[] options, Type type)
        {
            float? found = null;
            if (options != null)
            {
                foreach (GUILayoutOption option in options)
                {
                    if (option != null && option.m_type == type)
                    {
                        found = option.m_value;
                    }
                }
            }
            return found;
        }
    }
}
