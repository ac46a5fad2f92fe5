// Stand-in for UnityEngine.CanvasGroup (Unity engine, not rebuilt): holds the group's alpha and flags;
// Selectable and GraphicRaycaster read interactable and blocksRaycasts up the hierarchy.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }

        // Whether the groups from t upwards let through what the flag stands for (interactable or
        // blocksRaycasts), stopping at a group that ignores its parents.
        internal static bool Allows(Transform t, bool raycasts)
        {
            for (; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled)
                    {
                        continue;
                    }
                    if (!(raycasts ? group.blocksRaycasts : group.interactable))
                    {
                        return false;
                    }
                    stop |= group.ignoreParentGroups;
                }
                if (stop)
                {
                    return true;
                }
            }
            return true;
        }
    }
}
