// The animation part of the stand-in's frame (Unity engine, not rebuilt): after Update and the
// coroutines, each active animator steps through its controller (its clips' events and transitions).
namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        static partial void UpdateAnimation()
        {
            foreach (Object o in LiveObjects(typeof(Animator), false))
            {
                Animator animator = (Animator)o;
                if (animator.isActiveAndEnabled)
                {
                    animator.Step();
                }
            }
        }
    }
}
