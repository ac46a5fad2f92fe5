// Stand-in for UnityEngine.RectTransform (Unity engine, not rebuilt): anchors, pivot, size and the
// rectangle they give inside the parent's rectangle, as Unity's layout rules compute them. Anchors, pivot
// and size are serialized, as a prefab keeps them.
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_anchoredPosition = Vector2.zero;
        [SerializeField] Vector2 m_sizeDelta = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_pivot = new Vector2(0.5f, 0.5f);

        internal override void CopyLocalTo(Transform other)
        {
            base.CopyLocalTo(other);
            if (other is RectTransform r)
            {
                r.m_anchorMin = m_anchorMin;
                r.m_anchorMax = m_anchorMax;
                r.m_anchoredPosition = m_anchoredPosition;
                r.m_sizeDelta = m_sizeDelta;
                r.m_pivot = m_pivot;
            }
        }

        public Vector2 anchorMin { get { return m_anchorMin; } set { m_anchorMin = value; hasChanged = true; } }
        public Vector2 anchorMax { get { return m_anchorMax; } set { m_anchorMax = value; hasChanged = true; } }
        public Vector2 anchoredPosition { get { return m_anchoredPosition; } set { m_anchoredPosition = value; hasChanged = true; } }
        public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; hasChanged = true; } }
        public Vector2 pivot { get { return m_pivot; } set { m_pivot = value; hasChanged = true; } }

        // The parent's rectangle, or the screen for a root (the canvas), whose world units are pixels.
        Rect ParentRect
        {
            get
            {
                RectTransform p = m_parent as RectTransform;
                if (p != null)
                {
                    return p.rect;
                }
                return new Rect(0f, 0f, Screen.width, Screen.height);
            }
        }

        Vector2 Size
        {
            get
            {
                if (m_gameObject != null && m_gameObject.GetComponent<Canvas>() != null && (m_parent == null || m_parent.gameObject.GetComponentInParent<Canvas>(true) == null))
                {
                    return new Vector2(Screen.width, Screen.height);
                }
                Vector2 parentSize = ParentRect.size;
                return new Vector2(parentSize.x * (m_anchorMax.x - m_anchorMin.x) + m_sizeDelta.x,
                                   parentSize.y * (m_anchorMax.y - m_anchorMin.y) + m_sizeDelta.y);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = Size;
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }

        Vector2 AnchorReference
        {
            get
            {
                Rect p = ParentRect;
                return new Vector2(p.xMin + p.width * (m_anchorMin.x + (m_anchorMax.x - m_anchorMin.x) * m_pivot.x),
                                   p.yMin + p.height * (m_anchorMin.y + (m_anchorMax.y - m_anchorMin.y) * m_pivot.y));
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                Vector2 reference = AnchorReference;
                return new Vector3(reference.x + m_anchoredPosition.x, reference.y + m_anchoredPosition.y, m_localPosition.z);
            }
            set
            {
                Vector2 reference = AnchorReference;
                m_anchoredPosition = new Vector2(value.x - reference.x, value.y - reference.y);
                m_localPosition.z = value.z;
                hasChanged = true;
            }
        }

        public Vector2 offsetMin
        {
            get { return new Vector2(m_anchoredPosition.x - m_sizeDelta.x * m_pivot.x, m_anchoredPosition.y - m_sizeDelta.y * m_pivot.y); }
            set
            {
                Vector2 offset = value - offsetMin;
                m_sizeDelta -= offset;
                m_anchoredPosition += new Vector2(offset.x * (1f - m_pivot.x), offset.y * (1f - m_pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { return new Vector2(m_anchoredPosition.x + m_sizeDelta.x * (1f - m_pivot.x), m_anchoredPosition.y + m_sizeDelta.y * (1f - m_pivot.y)); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_sizeDelta += offset;
                m_anchoredPosition += new Vector2(offset.x * m_pivot.x, offset.y * m_pivot.y);
            }
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }
    }
}
