// Stand-in for UnityEngine.Material (Unity engine, not rebuilt): a shader with its property values,
// keywords and render queue. A property is the same whether named or addressed by Shader.PropertyToID;
// ints are kept as floats and colours as vectors, as Unity keeps them. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        static readonly int s_mainTexId = Shader.PropertyToID("_MainTex");

        [SerializeField] Shader m_shader;
        [SerializeField] PropertySheet m_properties = new PropertySheet();
        [SerializeField] List<string> m_keywords = new List<string>();
        [SerializeField] int m_renderQueue = -1;

        // The blank placeholder that Resources.Load makes for missing art: a material of a placeholder shader.
        internal Material() { m_shader = Shader.Find("Standard"); }

        public Material(Shader shader) { m_shader = shader; }

        public Material(Material source)
        {
            m_shader = source.m_shader;
            m_properties.CopyFrom(source.m_properties);
            m_keywords.AddRange(source.m_keywords);
            m_renderQueue = source.m_renderQueue;
            name = source.name;
        }

        public Shader shader { get { return m_shader; } set { m_shader = value; } }

        // -1 leaves the queue to the shader.
        public int renderQueue
        {
            get { return m_renderQueue >= 0 ? m_renderQueue : (m_shader != null ? m_shader.renderQueue : (int)Rendering.RenderQueue.Geometry); }
            set { m_renderQueue = value; }
        }

        public Texture mainTexture { get { return GetTexture(s_mainTexId); } set { SetTexture(s_mainTexId, value); } }

        public bool SetPass(int pass) { return m_shader != null && pass == 0; }

        #region Keywords

        public void EnableKeyword(string keyword)
        {
            if (!m_keywords.Contains(keyword))
            {
                m_keywords.Add(keyword);
            }
        }

        public void DisableKeyword(string keyword) { m_keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_keywords.Contains(keyword); }

        #endregion

        #region Properties

        public void SetFloat(string name, float value) { m_properties.SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { m_properties.SetFloat(nameID, value); }
        public void SetInt(int nameID, int value) { m_properties.SetFloat(nameID, value); }

        public void SetColor(string name, Color value) { m_properties.SetVector(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { m_properties.SetVector(nameID, value); }
        public Color GetColor(string name) { return m_properties.GetVector(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return m_properties.GetVector(nameID); }

        public void SetVector(string name, Vector4 value) { m_properties.SetVector(Shader.PropertyToID(name), value); }
        public void SetVector(int nameID, Vector4 value) { m_properties.SetVector(nameID, value); }

        public void SetTexture(string name, Texture value) { m_properties.SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { m_properties.SetTexture(nameID, value); }
        public Texture GetTexture(string name) { return m_properties.GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID) { return m_properties.GetTexture(nameID); }

        public void SetMatrix(int nameID, Matrix4x4 value) { m_properties.SetMatrix(nameID, value); }

        #endregion
    }
}
