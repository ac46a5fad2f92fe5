// Stand-in for UnityEngine.UI.Scrollbar and ScrollRect (Unity engine, not rebuilt): the game keeps its
// own scroller (HutchScrollRect) and uses only these types' names and ScrollRect's movement types.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        protected Scrollbar() { }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        protected ScrollRect() { }
    }
}
