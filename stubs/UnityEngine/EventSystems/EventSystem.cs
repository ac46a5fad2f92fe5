// Stand-in for UnityEngine.EventSystems.EventSystem (Unity engine, not rebuilt): the current event
// system, the selected object, and RaycastAll over the enabled raycasters, front hit first. Each frame it
// sends the phone's touches (Input) to the objects under them, as Unity's touch input module does.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        internal static readonly List<EventSystem> s_systems = new List<EventSystem>();

        // A finger on the screen, as the touch input module follows it from its press.
        class Finger
        {
            public PointerEventData m_data;
            public Vector2 m_pressPosition;
            public GameObject m_press;
            public GameObject m_drag;
            public bool m_dragging;
        }

        const float k_dragThreshold = 10f;

        readonly Dictionary<int, Finger> m_fingers = new Dictionary<int, Finger>();
        readonly List<RaycastResult> m_hits = new List<RaycastResult>();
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

        // Each touch: a finger coming down sends pointer down to the object under it (up its hierarchy); once
        // it has moved past the drag threshold, the object that handles drags gets begin drag, then drag as
        // it moves (the pressed object, if another, gets pointer up then); lifting it sends pointer up, a
        // click where it is still over the object it pressed, and end drag.
        protected virtual void Update()
        {
            if (current != this)
            {
                return;
            }
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                PointerEventData data = new PointerEventData(this) { position = touch.position };
                RaycastAll(data, m_hits);
                GameObject over = m_hits.Count > 0 ? m_hits[0].gameObject : null;
                Finger finger;
                if (touch.phase == TouchPhase.Began)
                {
                    data.pointerPressRaycast = m_hits.Count > 0 ? m_hits[0] : new RaycastResult();
                    finger = new Finger { m_data = data, m_pressPosition = touch.position, m_drag = ExecuteEvents.GetEventHandler<IDragHandler>(over) };
                    finger.m_press = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
                    m_fingers[touch.fingerId] = finger;
                }
                else if (!m_fingers.TryGetValue(touch.fingerId, out finger))
                {
                    continue;
                }
                finger.m_data.position = touch.position;
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    ExecuteEvents.Execute(finger.m_press, finger.m_data, ExecuteEvents.pointerUpHandler);
                    if (finger.m_press != null && finger.m_press == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over))
                    {
                        ExecuteEvents.Execute(finger.m_press, finger.m_data, ExecuteEvents.pointerClickHandler);
                    }
                    if (finger.m_dragging)
                    {
                        ExecuteEvents.Execute(finger.m_drag, finger.m_data, ExecuteEvents.endDragHandler);
                    }
                    m_fingers.Remove(touch.fingerId);
                    continue;
                }
                if (finger.m_drag != null && !finger.m_dragging && (touch.position - finger.m_pressPosition).sqrMagnitude >= k_dragThreshold * k_dragThreshold)
                {
                    ExecuteEvents.Execute(finger.m_drag, finger.m_data, ExecuteEvents.beginDragHandler);
                    finger.m_dragging = true;
                    if (finger.m_press != finger.m_drag)
                    {
                        ExecuteEvents.Execute(finger.m_press, finger.m_data, ExecuteEvents.pointerUpHandler);
                        finger.m_press = null;
                    }
                }
                if (finger.m_dragging && touch.phase == TouchPhase.Moved)
                {
                    ExecuteEvents.Execute(finger.m_drag, finger.m_data, ExecuteEvents.dragHandler);
                }
            }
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
