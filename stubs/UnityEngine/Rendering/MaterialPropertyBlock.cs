// Stand-in for UnityEngine.MaterialPropertyBlock (Unity engine, not rebuilt): per-renderer property values
// laid over the material's. Nothing reads them back, so neither the block nor the renderer keeps them.
namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
        public void SetFloat(int nameID, float value) { }
    }
}
