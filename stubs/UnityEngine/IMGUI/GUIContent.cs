// Stand-in for UnityEngine.GUIContent (Unity engine, not rebuilt): the text and image that an IMGUI
// control shows.
using System;

namespace UnityEngine
{
    [Serializable]
    public class GUIContent
    {
        static readonly GUIContent s_none = new GUIContent("");

        [SerializeField] string m_text = "";
        [SerializeField] Texture m_image;

        public GUIContent()
        {
        }

        public GUIContent(string text)
        {
            m_text = text;
        }

        public GUIContent(Texture image)
        {
            m_image = image;
        }

        public static GUIContent none { get { return s_none; } }

        public string text { get { return m_text; } set { m_text = value; } }
        public Texture image { get { return m_image; } set { m_image = value; } }
    }
}
