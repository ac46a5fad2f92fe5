// Stand-in for UnityEngine.Material (Unity engine, not rebuilt): rendering is not rebuilt; it holds its values.
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
