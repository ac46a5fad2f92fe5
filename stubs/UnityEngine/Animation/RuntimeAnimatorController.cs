// Stand-in for UnityEngine.RuntimeAnimatorController (Unity engine, not rebuilt): an animator's
// controller asset; its states and clips are art that is not rebuilt.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}
