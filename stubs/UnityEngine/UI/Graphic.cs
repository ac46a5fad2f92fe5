// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (Unity engine, not rebuilt): the colour and
// raycast target of a UI element, its canvas, its colour fades, and the mesh it would build
// (OnPopulateMesh into a VertexHelper), built again before drawing when its vertices changed and given to
// its canvas renderer; nothing is drawn.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        Coroutine m_tween;
        bool m_vertsDirty = true;
        Canvas m_canvas;
        Mesh m_mesh;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color != value)
                {
                    m_Color = value;
                    SetVerticesDirty();
                }
            }
        }

        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer renderer = GetComponent<CanvasRenderer>();
                return renderer != null ? renderer : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        // The nearest active and enabled canvas above (or on) this object; while the canvases above are all
        // disabled, the one found last, as Unity caches it.
        public Canvas canvas
        {
            get
            {
                Canvas[] canvases = GetComponentsInParent<Canvas>(false);
                if (canvases.Length == 0)
                {
                    m_canvas = null;
                }
                foreach (Canvas c in canvases)
                {
                    if (c.isActiveAndEnabled)
                    {
                        m_canvas = c;
                        break;
                    }
                }
                return m_canvas;
            }
        }

        // Nothing is laid out, so only the vertices are marked for a rebuild.
        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
        }

        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { m_vertsDirty = true; }

        // The canvas's rebuild before it draws (PlayerLoop's UI part): the mesh is built again if needed.
        internal void Rebuild()
        {
            if (m_vertsDirty)
            {
                m_vertsDirty = false;
                UpdateGeometry();
            }
        }

        // Builds the mesh as the canvas would before drawing it (the mesh modifiers run over it too) and
        // gives it to the canvas renderer, where the host reads what it shows; nothing draws it.
        protected virtual void UpdateGeometry()
        {
            using (VertexHelper helper = new VertexHelper())
            {
                Rect r = rectTransform.rect;
                if (r.width >= 0f && r.height >= 0f)
                {
                    OnPopulateMesh(helper);
                }
                foreach (BaseMeshEffect effect in GetComponents<BaseMeshEffect>())
                {
                    effect.ModifyMesh(helper);
                }
                helper.FillMesh(m_mesh ?? (m_mesh = new Mesh()));
                canvasRenderer.SetMesh(m_mesh);
            }
        }

        // A quad over the rect in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        public Vector2 PixelAdjustPoint(Vector2 point) { return point; }
        public Rect GetPixelAdjustedRect() { return rectTransform.rect; }

        // Whether a screen point hits this graphic: the masks above must contain it and the canvas
        // groups above must block raycasts (a canvas that overrides sorting ends the walk).
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            if (!CanvasGroup.Allows(transform, true))
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (Component c in t.GetComponents<Component>())
                {
                    bool clips = (c is RectMask2D || c is Mask) && ((Behaviour)c).isActiveAndEnabled;
                    if (clips && !RectTransformUtility.RectangleContainsScreenPoint((RectTransform)t, sp, eventCamera))
                    {
                        return false;
                    }
                }
                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas != null && canvas.overrideSorting)
                {
                    break;
                }
            }
            return true;
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        // Fades the renderer's colour (the rgb, the alpha or both) to the target over the duration, at
        // once when the duration is zero or the object is inactive.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            CanvasRenderer renderer = canvasRenderer;
            if (!useRGB && !useAlpha)
            {
                return;
            }
            if (m_tween != null)
            {
                StopCoroutine(m_tween);
                m_tween = null;
            }
            Color start = renderer.GetColor();
            Color target = new Color(useRGB ? targetColor.r : start.r, useRGB ? targetColor.g : start.g,
                                     useRGB ? targetColor.b : start.b, useAlpha ? targetColor.a : start.a);
            if (duration <= 0f || !gameObject.activeInHierarchy)
            {
                renderer.SetColor(target);
                return;
            }
            m_tween = StartCoroutine(Fade(renderer, start, target, duration, ignoreTimeScale));
        }

        IEnumerator Fade(CanvasRenderer renderer, Color start, Color target, float duration, bool ignoreTimeScale)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                renderer.SetColor(Color.Lerp(start, target, Mathf.Clamp01(elapsed / duration)));
                yield return null;
            }
            m_tween = null;
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
