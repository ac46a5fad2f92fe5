// The uGUI part of the stand-in's frame (Unity engine, not rebuilt): after LateUpdate, the messages
// Unity's canvases send when a RectTransform's size or parent changed, or a canvas was switched on or
// off (OnRectTransformDimensionsChange, OnTransformParentChanged, OnCanvasHierarchyChanged), then the
// rebuild of the changed graphics on canvases; and the reset of the UI registries between runs.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        struct UIState
        {
            public Transform m_parent;
            public Vector2 m_size;
            public bool m_canvasEnabled;
        }

        static Dictionary<GameObject, UIState> s_uiStates = new Dictionary<GameObject, UIState>(ReferenceEqualityComparer.Instance);
        static Dictionary<GameObject, UIState> s_uiStatesNext = new Dictionary<GameObject, UIState>(ReferenceEqualityComparer.Instance);

        static partial void UpdateUI()
        {
            Dictionary<GameObject, UIState> states = s_uiStatesNext;
            states.Clear();
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.m_destroyed && go.transform.m_parent == null)
                {
                    VisitUI(go.transform, true, Vector2.zero, states);
                }
            }
            s_uiStatesNext = s_uiStates;
            s_uiStates = states;

            UI.CanvasUpdateRegistry.s_rebuildingGraphics = true;
            foreach (Object o in LiveObjects(typeof(UI.Graphic), false))
            {
                UI.Graphic graphic = (UI.Graphic)o;
                if (graphic.isActiveAndEnabled && graphic.canvas != null)
                {
                    try
                    {
                        graphic.Rebuild();
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            UI.CanvasUpdateRegistry.s_rebuildingGraphics = false;
        }

        // One pass down the hierarchy: each RectTransform's size comes from its parent's, as
        // Core/RectTransform.cs computes it, so that no rect is worked out twice.
        static void VisitUI(Transform t, bool parentActive, Vector2 parentSize, Dictionary<GameObject, UIState> states)
        {
            GameObject go = t.gameObject;
            bool active = parentActive && go.m_activeSelf && !go.m_destroyed && !go.m_isAsset;
            RectTransform rect = t as RectTransform;
            Vector2 size = Vector2.zero;
            if (rect != null)
            {
                UIState previous;
                bool known = s_uiStates.TryGetValue(go, out previous);
                if (!active)
                {
                    if (known)
                    {
                        states[go] = previous;
                    }
                }
                else
                {
                    if (t.parent is RectTransform)
                    {
                        size = new Vector2(parentSize.x * (rect.anchorMax.x - rect.anchorMin.x) + rect.sizeDelta.x,
                                           parentSize.y * (rect.anchorMax.y - rect.anchorMin.y) + rect.sizeDelta.y);
                    }
                    else
                    {
                        size = rect.rect.size;
                    }
                    Canvas canvas = go.GetComponent<Canvas>();
                    UIState state = new UIState { m_parent = t.parent, m_size = size, m_canvasEnabled = canvas != null && canvas.enabled };
                    states[go] = state;
                    if (known)
                    {
                        Notify(go, state, previous, canvas != null);
                    }
                }
            }
            for (int i = 0; i < t.m_children.Count; i++)
            {
                VisitUI(t.m_children[i], active, size, states);
            }
        }

        static void Notify(GameObject go, UIState state, UIState previous, bool hasCanvas)
        {
            if (!ReferenceEquals(state.m_parent, previous.m_parent))
            {
                SendUIMessage(go, "OnTransformParentChanged", false);
                SendUIMessage(go, "OnCanvasHierarchyChanged", true);
            }
            if (state.m_size != previous.m_size)
            {
                SendUIMessage(go, "OnRectTransformDimensionsChange", false);
            }
            if (hasCanvas && state.m_canvasEnabled != previous.m_canvasEnabled)
            {
                SendUIMessage(go, "OnCanvasHierarchyChanged", true);
            }
        }

        // Calls the message on the object's scripts (and, with children, on those of its active subtree).
        static void SendUIMessage(GameObject go, string message, bool children)
        {
            List<GameObject> tree = new List<GameObject>();
            if (children)
            {
                go.CollectTree(tree);
            }
            else
            {
                tree.Add(go);
            }
            foreach (GameObject g in tree)
            {
                if (!g.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in g.m_components.ToArray())
                {
                    if (c is MonoBehaviour mb && Live(mb))
                    {
                        Call(mb, message);
                    }
                }
            }
        }

        static partial void ResetParts()
        {
            s_uiStates.Clear();
            s_uiStatesNext.Clear();
            BaseRaycaster.s_raycasters.Clear();
            EventSystem.s_systems.Clear();
        }
    }
}
