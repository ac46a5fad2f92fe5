// Stand-in for UnityEngine.UI.Mask and RectMask2D (Unity engine, not rebuilt): nothing is drawn, so
// they only clip raycasts: an enabled mask lets a Graphic below it be hit inside its own rect only.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour
    {
        protected Mask() { }
    }

    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour
    {
        protected RectMask2D() { }
    }
}
