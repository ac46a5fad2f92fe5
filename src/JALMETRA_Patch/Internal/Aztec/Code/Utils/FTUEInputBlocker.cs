/*
 * Dims the screen with a set of tinted images and fits its own rect, plus padding, around a UI
 * element looked up by tag. A canvas hierarchy change schedules SetupNextFrame, which waits for
 * GestureController to stop waiting for screens and then runs Setup. For a usable tag, Setup calls
 * FindTarget, which starts a hidden fade-in and routes a FindUITag event carrying this object.
 * OnFoundTarget takes a result, unless ResolveTagConflict rejects it, and MoveTo stretches the
 * rect over it. Update can follow a moving target and drives UpdateFade, where a finished fade-out
 * always turns into a fade-in.
 */
using System.Collections;
using Hutch.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class FTUEInputBlocker : UIBehaviour, ITagSearcher
{
    [SerializeField]
    UITagNamesClass m_targetTagName = new UITagNamesClass(UITagNames.None);
    [SerializeField]
    string m_customTag;
    [SerializeField][Tooltip("Enable this option to track a UI element that is changing position (for example, due to an animation or scroller). NOTE: On frame update is more expensive, so leave it disabled for UI with a fixed position.")]
    bool m_onFrameUpdate;
    [SerializeField] Color m_color = new Color(0, 0, 0, 0.5f);
    [SerializeField] Vector2 m_padding = new Vector2(20, 20);
    [SerializeField, Range(0, 100)] float m_inputBlockerPadding = 35;

    [SerializeField] CurveUtils.CurveType m_fadeCurveType = CurveUtils.CurveType.kSineInOut;
    [SerializeField, Range(0.01f, 5)] float m_fadeInDuration = 0.33f;
    [SerializeField, Range(0.01f, 5)] float m_fadeOutDuration = 0.25f;

    [HideInInspector]
    [SerializeField] InvisibleHitZone[] m_hitZones;
    [SerializeField] HutchImage[] m_images = new HutchImage[5];

    /// <summary>
    /// Whether the blocker counts itself as active on an enabled canvas; Setup sets it, and
    /// OnCanvasHierarchyChanged clears it or syncs it.
    /// </summary>
    bool m_state = false;
    bool m_hasTarget = false;
    bool m_hasRect = false;
    bool m_isFadingIn = false;
    bool m_isFadingOut = false;
    float m_fadeStart = 0;
    RectTransform m_rect;
    RectTransform m_target;
    IEnumerator m_coroutine;
    Canvas m_canvas;

    public UITagNames Tag
    {
        get
        {
            return m_targetTagName.Value;
        }
    }

    public CurveUtils.CurveType FadeCurve
    {
        get
        {
            return m_fadeCurveType;
        }
    }

    protected override void OnCanvasHierarchyChanged()
    {
        // While inactive, the component re-enables itself and restarts setup. A coroutine can only
        // start on an active object, so otherwise it is stored but not started, and the next
        // hierarchy change creates a fresh one.
        if (!m_state)
        {
            enabled = true;
            if (m_coroutine != null)
            {
                StopCoroutine(m_coroutine);
            }
            m_coroutine = SetupNextFrame();
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(m_coroutine);
            }
        }
        else
        {
            if (m_canvas != null)
            {
                // While active, the flag follows the canvas's enabled state and the component's
                // enabled mirrors it.
                m_state = m_canvas.enabled;
                if (enabled != m_state)
                {
                    enabled = m_state;
                }
            }
        }
        if (!m_state)
        {
            // Going inactive fades the images out and drops the target.
            if (m_hasTarget)
            {
                m_isFadingOut = true;
                m_fadeStart = Time.unscaledTime;
                UpdateFade();
            }
            m_target = null;
        }
        base.OnCanvasHierarchyChanged();
    }

    public void ChangeTarget(UITagNamesClass tag, string customTagName)
    {
        m_targetTagName = tag;
        m_customTag = customTagName;
        Setup();
    }

    public void SetPadding(float paddingX, float paddingY)
    {
        m_padding.x = paddingX;
        m_padding.y = paddingY;
    }

    void Update()
    {
        // With frame tracking on, a moved target (hasChanged) is refitted and the flag cleared
        // here; a destroyed target ends tracking.
        if (m_onFrameUpdate && !m_isFadingOut && m_hasTarget)
        {
            if (m_target == null)
            {
                m_hasTarget = false;
            }
            else if (m_target.hasChanged)
            {
                m_target.hasChanged = false;
                MoveTo(m_target);
            }
        }
        // Holding the fade start at the current time keeps the fade-in at its start until a target
        // arrives.
        if (m_isFadingIn && !m_isFadingOut && !m_hasTarget)
        {
            m_fadeStart = Time.unscaledTime;
        }
        UpdateFade();
    }

    public void OnFoundTarget(RectTransform target, string tag)
    {
        // While a target is held, a rejected newcomer is ignored, and a null newcomer is always
        // rejected.
        if (m_hasTarget && ResolveTagConflict(target))
        {
            return;
        }
        m_target = target;
        m_hasTarget = target != null;
        if (m_hasTarget)
        {
            if (!m_hasRect)
            {
                m_rect = GetComponent<RectTransform>();
                m_hasRect = true;
            }
            // During a fade-out the move is deferred, since UpdateFade refits before fading back
            // in.
            if (!m_isFadingOut)
            {
                MoveTo(target);
            }
        }
    }

    void Setup()
    {
        if (m_canvas == null)
        {
            // The canvas comes from the first image when it has one, otherwise from the nearest
            // parent canvas, and it is then cached.
            if (m_images != null && m_images.Length > 0 && m_images[0] != null && m_images[0].canvas != null)
            {
                m_canvas = m_images[0].canvas;
            }
            else
            {
                m_canvas = GetComponentInParent<Canvas>();
            }
        }
        if (m_canvas != null)
        {
            if (m_canvas.enabled)
            {
                m_state = true;
                if (m_targetTagName.Value != UITagNames.None)
                {
                    // A custom tag with an empty name does nothing.
                    if (m_targetTagName.Value == UITagNames.Custom && string.IsNullOrEmpty(m_customTag))
                    {
                        return;
                    }
                    FindTarget();
                    if (m_target == null)
                    {
                        // This check runs straight after the event is routed, so only a target set
                        // during RouteEvent, or one already held, avoids the error.
                        Debug.LogError("Unable to find target with UITag: " + m_customTag + ", " + m_targetTagName.Value);
                        return;
                    }
                }
            }
        }
    }

    void UpdateFade()
    {
        if (m_isFadingOut)
        {
            // Progress is elapsed time over duration, clamped to 0 to 1 and shaped by the curve,
            // and alpha is the base alpha times one minus that. With a 0.25 s duration, 0.125 s in
            // gives a raw progress of 0.5.
            float alpha = CurveUtils.ApplyCurve(m_fadeCurveType, Mathf.Clamp01((Time.unscaledTime - m_fadeStart) / m_fadeOutDuration));
            Color currentColor = new Color(m_color.r, m_color.g, m_color.b, m_color.a * (1 - alpha));
            for (int i = 0; i < m_images.Length; ++i)
            {
                m_images[i].color = currentColor;
            }
            // A completed fade-out always restarts a fade-in from the current time.
            if (alpha >= 1)
            {
                m_isFadingOut = false;
                m_isFadingIn = true;
                m_fadeStart = Time.unscaledTime;
                // Update the position before fading back in
                if (m_hasTarget && m_target != null)
                {
                    MoveTo(m_target);
                }
            }
        }
        else if (m_isFadingIn)
        {
            float alpha = CurveUtils.ApplyCurve(m_fadeCurveType, Mathf.Clamp01((Time.unscaledTime - m_fadeStart) / m_fadeInDuration));
            Color currentColor = new Color(m_color.r, m_color.g, m_color.b, m_color.a * alpha);
            for (int i = 0; i < m_images.Length; ++i)
            {
                m_images[i].color = currentColor;
            }
            if (alpha >= 1)
            {
                m_isFadingIn = false;
            }
        }
    }

    void FindTarget()
    {
        string tag;
        if (m_targetTagName.Value == UITagNames.Custom)
        {
            tag = m_customTag;
        }
        else
        {
            tag = m_targetTagName.Value.ToString();
        }
        m_hasTarget = false;
        m_isFadingIn = true; // Stays hidden until the target is found, then fades in
        m_fadeStart = Time.unscaledTime;
        UpdateFade();
        // The tag is the custom name or the enum's name, and the payload also carries this
        // searcher.
        EventRouter.Global.RouteEvent(WelnoDexEventCode.FindUITag, (object)new object[] { tag, this });
    }

    void MoveTo(RectTransform target)
    {
        m_rect.pivot = new Vector2(0.5f, 0.5f);
        Vector3[] v = {Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero};
        // Corners come from m_target rather than the argument; every shown caller passes the same
        // object it has stored there.
        m_target.GetWorldCorners(v);

        // Instead of adjusting the rect points to account for the input blocker padding, we adjust the input blocker's anchors to match the rectangle
        m_rect.anchorMin = new Vector2(v[0].x / Screen.width, v[0].y / Screen.height);
        m_rect.anchorMax = new Vector2(v[2].x / Screen.width, v[2].y / Screen.height);
        m_rect.offsetMin = -m_padding;
        m_rect.offsetMax = m_padding;
    }

    /// <summary>
    /// True means keep the current target. Here newScreen is the current target's screen and
    /// existingScreen the incoming one's. The incoming target is refused when it is null, when the
    /// current screen is open and the incoming one closed, when only the incoming screen is found
    /// and it is closed, or when only the current screen is found and it is open.
    /// </summary>
    bool ResolveTagConflict(RectTransform target)
    {
        if (target == null)
        {
            return true;
        }
        HutchScreenBase newScreen = m_target.GetComponentInParent<HutchScreenBase>();
        HutchScreenBase existingScreen = target.GetComponentInParent<HutchScreenBase>();
        if (newScreen != null && existingScreen != null)
        {
            if (newScreen.IsOpen && !existingScreen.IsOpen)
            {
                return true;
            }
        }
        else if (existingScreen != null && !existingScreen.IsOpen)
        {
            return true;
        }
        else if (newScreen != null && newScreen.IsOpen)
        {
            return true;
        }
        return false;
    }

    IEnumerator SetupNextFrame()
    {
        int count = 0;
        // Waits while screens load, for at most 100 frames, and then until the end of the frame
        // before running Setup.
        while (GestureController.WaitingForScreens && count < 100)
        {
            count++;
            yield return null;
        }
        yield return new WaitForEndOfFrame();
        Setup();
    }
}
