// Stand-in for UnityEngine.EventSystems.RaycastResult and BaseRaycaster (Unity engine, not rebuilt):
// one hit of a pointer raycast, and the base of the components that find them.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        GameObject m_GameObject;

        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingLayer;
        public int sortingOrder;

        public GameObject gameObject { get { return m_GameObject; } set { m_GameObject = value; } }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> s_raycasters = new List<BaseRaycaster>();

        public abstract Camera eventCamera { get; }
        public virtual int sortOrderPriority { get { return int.MinValue; } }

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        protected override void OnEnable()
        {
            base.OnEnable();
            s_raycasters.Add(this);
        }

        protected override void OnDisable()
        {
            s_raycasters.Remove(this);
            base.OnDisable();
        }
    }
}
