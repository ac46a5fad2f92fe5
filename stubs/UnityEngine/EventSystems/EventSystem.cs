// Stand-in for UnityEngine.EventSystems.EventSystem (Unity engine, not rebuilt): the current event
// system, the selected object, and RaycastAll over the enabled raycasters, front hit first. Input is
// not polled here: the Player and the tests send pointer events with ExecuteEvents.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        internal static readonly List<EventSystem> s_systems = new List<EventSystem>();

        GameObject m_currentSelected;
        bool m_selecting;

        // The first enabled event system.
        public static EventSystem current { get { return s_systems.Count > 0 ? s_systems[0] : null; } }

        public GameObject currentSelectedGameObject { get { return m_currentSelected; } }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_systems.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (selected == m_currentSelected)
            {
                return;
            }
            m_selecting = true;
            ExecuteEvents.Execute(m_currentSelected, pointer, ExecuteEvents.deselectHandler);
            m_currentSelected = selected;
            ExecuteEvents.Execute(m_currentSelected, pointer, ExecuteEvents.selectHandler);
            m_selecting = false;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster raycaster in BaseRaycaster.s_raycasters.ToArray())
            {
                if (raycaster != null && raycaster.IsActive())
                {
                    raycaster.Raycast(eventData, raycastResults);
                }
            }
            raycastResults.Sort(Compare);
        }

        // Front first: higher canvas order, sorting layer and order, then later in the drawing order, then nearer.
        static int Compare(RaycastResult a, RaycastResult b)
        {
            if (a.module != b.module && a.module.sortOrderPriority != b.module.sortOrderPriority)
            {
                return b.module.sortOrderPriority.CompareTo(a.module.sortOrderPriority);
            }
            if (a.sortingLayer != b.sortingLayer)
            {
                return b.sortingLayer.CompareTo(a.sortingLayer);
            }
            if (a.sortingOrder != b.sortingOrder)
            {
                return b.sortingOrder.CompareTo(a.sortingOrder);
            }
            if (a.depth != b.depth)
            {
                return b.depth.CompareTo(a.depth);
            }
            if (a.distance != b.distance)
            {
                return a.distance.CompareTo(b.distance);
            }
            return a.index.CompareTo(b.index);
        }
    }
}
