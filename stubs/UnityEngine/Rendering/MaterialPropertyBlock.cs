// Stand-in for UnityEngine.MaterialPropertyBlock (Unity engine, not rebuilt): per-renderer property values
// laid over the material's; Renderer.SetPropertyBlock copies them in, GetPropertyBlock copies them out.
namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
        internal readonly PropertySheet m_properties = new PropertySheet();

        public void SetFloat(int nameID, float value) { m_properties.SetFloat(nameID, value); }
    }
}
