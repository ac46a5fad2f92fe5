// Stand-in for UnityEngine.Mesh (Unity engine, not rebuilt): rendering is not rebuilt; it holds its values.
namespace UnityEngine
{
    public class Mesh : Object
    {
    }
}
