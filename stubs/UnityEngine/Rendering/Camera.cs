// Stand-in for UnityEngine.Camera (Unity engine, not rebuilt): rendering is not rebuilt; the camera
// holds its values. PlayerLoop calls OnPreCull / OnPreRender / OnPostRender on scripts beside it.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }
}
