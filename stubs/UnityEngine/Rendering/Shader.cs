// Stand-in for UnityEngine.Shader (Unity engine, not rebuilt): rendering is not rebuilt; it holds its values.
namespace UnityEngine
{
    public class Shader : Object
    {
    }
}
