// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity engine, not rebuilt): finds the Graphics of its
// canvas under a screen point with the real rect geometry (raycast targets, active, not blocked by a
// CanvasGroup or clipped by a mask), the last drawn first.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        protected GraphicRaycaster() { }

        Canvas canvas { get { return GetComponent<Canvas>(); } }

        public override Camera eventCamera
        {
            get
            {
                Canvas c = canvas;
                return c == null || c.renderMode == RenderMode.ScreenSpaceOverlay ? null : c.worldCamera;
            }
        }

        public override int sortOrderPriority
        {
            get
            {
                Canvas c = canvas;
                return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.sortingOrder : base.sortOrderPriority;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas c = canvas;
            if (c == null || !c.isActiveAndEnabled)
            {
                return;
            }
            Camera cam = eventCamera;
            Vector2 position = eventData.position;
            List<KeyValuePair<Graphic, int>> hits = new List<KeyValuePair<Graphic, int>>();
            int depth = 0;
            foreach (Graphic g in c.GetComponentsInChildren<Graphic>())
            {
                if (!g.IsActive() || g.canvas != c)
                {
                    continue;
                }
                int graphicDepth = depth++;
                if (!g.raycastTarget || g.canvasRenderer.cull)
                {
                    continue;
                }
                if (RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, position, cam) && g.Raycast(position, cam))
                {
                    hits.Add(new KeyValuePair<Graphic, int>(g, graphicDepth));
                }
            }
            hits.Sort((a, b) => b.Value.CompareTo(a.Value));
            foreach (KeyValuePair<Graphic, int> hit in hits)
            {
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = hit.Key.gameObject,
                    module = this,
                    distance = 0f,
                    index = resultAppendList.Count,
                    depth = hit.Value,
                    sortingLayer = 0,
                    sortingOrder = c.sortingOrder
                });
            }
        }
    }
}
