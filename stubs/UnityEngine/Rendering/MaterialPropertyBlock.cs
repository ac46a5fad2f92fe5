// Stand-in for UnityEngine.MaterialPropertyBlock (Unity engine, not rebuilt): per-renderer property values
// laid over the material's; Renderer.SetPropertyBlock copies them in, GetPropertyBlock copies them out.
namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
        internal readonly PropertySheet m_properties = new PropertySheet();

        public bool isEmpty { get { return m_properties.IsEmpty; } }

        public void Clear() { m_properties.Clear(); }

        public void SetFloat(string name, float value) { m_properties.SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { m_properties.SetFloat(nameID, value); }
        public float GetFloat(string name) { return m_properties.GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return m_properties.GetFloat(nameID); }

        public void SetColor(string name, Color value) { m_properties.SetVector(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { m_properties.SetVector(nameID, value); }
        public Color GetColor(string name) { return m_properties.GetVector(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return m_properties.GetVector(nameID); }

        public void SetVector(string name, Vector4 value) { m_properties.SetVector(Shader.PropertyToID(name), value); }
        public void SetVector(int nameID, Vector4 value) { m_properties.SetVector(nameID, value); }
        public Vector4 GetVector(string name) { return m_properties.GetVector(Shader.PropertyToID(name)); }
        public Vector4 GetVector(int nameID) { return m_properties.GetVector(nameID); }

        public void SetTexture(string name, Texture value) { m_properties.SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { m_properties.SetTexture(nameID, value); }
        public Texture GetTexture(string name) { return m_properties.GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID) { return m_properties.GetTexture(nameID); }
    }
}
