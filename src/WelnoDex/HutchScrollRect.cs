/*
 * Implements a recycling scroll view along one axis. A small pool of copies of a template item is
 * laid out inside a content rect, and as the content moves, items that drift past the viewport by
 * more than a buffer are moved to the other end and given the next or previous data index, so any
 * number of data items is shown with a fixed number of objects. Each Update reads mouse and wheel
 * input, moves the content by drag, autoscroll or inertia, recycles items when the content
 * transform has moved, then clamps or springs the content at the ends. Setup must build the pool
 * before anything else touches it, and a later change in viewport length destroys and rebuilds the
 * pool one frame later. Snap and AutoScroll move the focus to a data index, and selection and
 * expansion are kept in step with pooled items through item callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HutchScrollRect : UIBehaviour
{
    ///<summary>The Scroller can either scroll horizontally or vertically.</summary>
    public enum ScrollerType { Horizontal, Vertical }
    /// <summary>
    /// Where the content sits when every data item fits in the viewport (see CheckItemCount):
    /// LeftOrTop keeps the content at the padding offset, Middle centres the run of items, and
    /// RightOrBottom ends it at the padding from the far edge.
    /// </summary>
    public enum ShortAlignment { LeftOrTop, Middle, RightOrBottom }
    /// <summary>
    /// How ApplyItemScaling resizes items so that about m_scaleItemsToFit of them fill the viewport
    /// along the scroll axis: KeepAspectRatio multiplies both sizeDelta axes by one factor,
    /// BreakAspectRatio changes only the scroll-axis size, Scale sets a uniform localScale, and
    /// None keeps the template size.
    /// </summary>
    public enum ItemScalingMode { None, KeepAspectRatio, BreakAspectRatio, Scale }

    ///<summary>The number of data items.</summary>
    public int ItemCount
    {
        get { return m_numberOfItems; }
        // Setting the count re-runs CheckItemCount at once, which deactivates pooled items beyond
        // the new count and re-lays out the pool; before Setup the pool is empty, so this only
        // sets m_itemCount to zero until InitTemplate recomputes it.
        set
        {
            m_numberOfItems = value;
            CheckItemCount();
        }
    }

    ///<summary>Used to mask any content that extends beyond the bounds of the viewport.</summary>
    public bool IsMasked
    {
        get { return m_isMasked; }
        // Reparents the content under the mask rect or back under the viewport right away and
        // toggles the mask component to match.
        set
        {
            m_isMasked = value;
            CheckMask();
        }
    }

    public GameObject Content
    {
        get { return m_components.m_content.gameObject; }
    }

    /// <summary>
    /// Read only by ValidateAndStart, InitTemplate and CreateItems; once the pool exists, assigning
    /// another template does not change the items already created.
    /// </summary>
    public HutchScrollerItem ItemTemplate
    {
        get { return m_itemTemplate; }
        set { m_itemTemplate = value; }
    }

    public int SelectedIndex
    {
        get { return m_selectedIndex; }
        // Setup is called first so the pool exists even when the normal setup would wait for the
        // end of the frame. The pooled item currently showing the data index is selected, and
        // OnItemSelected clears the others. If no pooled item shows that index, nothing is
        // selected visually but m_selectedIndex still records it, so SetItemIndex selects
        // whichever item is later recycled onto that index.
        set
        {
            if (value != m_selectedIndex)
            { 
                Setup();
                for (int i = 0; i < m_itemCount; ++i)
                { 
                    if (m_itemList[i].Index == value)
                    { 
                        m_itemList[i].Select(true, true);
                        break;
                    }
                }
                OnItemSelected(value);
            }
        }
    }

    #region Components
    ///<summary>The Scroller can either scroll horizontally or vertically.</summary>
    [SerializeField] private ScrollerType m_type;
    ///<summary>The number of data items.</summary>
    [SerializeField] private int m_numberOfItems = 10;
    ///<summary>If true the scroller will wrap around preventing it from scrolling past the beginning or end of the content.</summary>
    [SerializeField] private bool m_isLooped;
    ///<summary>Used to mask any content that extends beyond the bounds of the viewport.</summary>
    [SerializeField] private bool m_isMasked;
    ///<summary>Defines how items are scaled.</summary>
    [SerializeField] private ItemScalingMode m_itemScalingMode;
    ///<summary>The target scale applied to items if item scaling is enabled.</summary>
    [SerializeField] private float m_scaleItemsToFit = 3.5f;
    ///<summary>The padding added between items.</summary>
    [SerializeField] private float m_spacing = 10f;
    ///<summary>The default leasing of items from either end of the content.</summary>
    [SerializeField] private float m_padding = 10f;
    ///<summary>The item to create multiple instances of.</summary>
    [SerializeField] private HutchScrollerItem m_itemTemplate;
    ///<summary>The list of content items.</summary>
    private List<HutchScrollerItem> m_itemList = new List<HutchScrollerItem>();
    ///<summary>True if the scroller scrolls horizontally.</summary>
    private bool m_isHorizontal = true;
    /// <summary>
    /// CanvasGroup taken from the content in Setup; its blocksRaycasts flag is turned off while
    /// dragging past the threshold or autoscrolling so item buttons don't fire, and back on at
    /// release. StopDrag and the autoscroll methods read it directly, so the content must carry a
    /// CanvasGroup.
    /// </summary>
    private CanvasGroup m_contentGroup;
    ///<summary>If this is true then all the setup dependencies have been set up.</summary>
    private bool m_isSetup;
    ///<summary>Flag determining if any graphic component is attached.</summary>
    private bool m_hasGraphic;
    ///<summary>If true the setup will take into account an initial focus position.</summary>
    private bool m_isFocusMovement;
    /// <summary>
    /// Set when Setup found the viewport too short; it lets OnRectTransformDimensionsChange retry
    /// the build once the viewport grows, even though m_isSetup is still false.
    /// </summary>
    private bool m_hasBadViewport;
    ///<summary>This is set to true if a rebuild was requested while the scroller was inactive.
    /// The rebuild is then attempted again once the scroller is enabled.</summary>
    private bool m_rebuildOnAwake;
    /// <summary>
    /// Per-axis multipliers CreateItems applies to each new item's sizeDelta when a scaling mode is
    /// active.
    /// </summary>
    private float m_sizeDeltaX = 1f;
    private float m_sizeDeltaY = 1f;
    /// <summary>
    /// Uniform localScale given to new items in Scale mode; it is also folded into m_itemWidth and
    /// m_itemHeight.
    /// </summary>
    private float m_scale = 1f;
    /// <summary>
    /// Template size after scaling, used to size the pool and to place the recycle thresholds in
    /// CheckWrapping.
    /// </summary>
    private float m_itemWidth;
    private float m_itemHeight;
    /// <summary>
    /// Number of pooled items in use: set from the viewport length in InitTemplate (at least 3),
    /// then from the list length in CheckItemCount, and cut to the data count when a short list
    /// turns out to overflow the viewport.
    /// </summary>
    private int m_itemCount;
    ///<summary>Store the previous frame's mouse position.</summary>
    private Vector3 m_lastMousePosition = Vector3.zero;
    /// <summary>
    /// True from a click that lands on this canvas until mouse release; while true, inertia and
    /// expanding-item tracking are skipped.
    /// </summary>
    private bool m_isDragging;
    ///<summary>The last computed scroll speed.</summary>
    private float m_scrollSpeed;
    ///<summary>If at any point gets reset the data item to the new first data item position will match this.</summary>
    private int m_lastSafeIndex;
    ///<summary>When we exceed the bounds we apply some elastic force to pull it back.</summary>
    private float m_elasticForce;
    /// <summary>
    /// Absolute distance dragged since StartDrag, compared with m_dragDisableThreshold to decide
    /// when item raycasts are turned off.
    /// </summary>
    private float m_totalDragDistance;
    ///<summary>While the scroll wheel is in use, inertia movement is suspended until this time.</summary>
    private float m_scrollWheelTimer;
    ///<summary>Cached copy of the viewport size. If this changes the scroll rect needs a dimensions rebuild.</summary>
    private float m_viewportSize;
    /// <summary>
    /// First Graphic under this object; Update does nothing unless it and its canvas exist, and
    /// that canvas's sortingOrder is what DoesRaycastHitThisCanvas compares hits with.
    /// </summary>
    private Graphic m_graphic;
    /// <summary>
    /// The pending SetupNextFrame or RebuildNextFrame routine; starting either one stops the stored
    /// routine first, so only the latest is run.
    /// </summary>
    private IEnumerator m_coroutine;
    /// <summary>
    /// Item that last expanded; until m_expansionTimer passes, CheckExpandingItemBounds drags the
    /// content to keep it in view.
    /// </summary>
    private HutchScrollerItem m_expandingItem;
    private bool m_hasExpandingItem;
    private float m_expansionTimer;
    /// <summary>
    /// While true, UpdateDrag runs UpdateAutoScroll instead of mouse dragging, clicks and wheel
    /// ticks are ignored, and rezeroing in CheckBounds is skipped.
    /// </summary>
    private bool m_isAutoScrolling;
    /// <summary>
    /// Fractional data index the autoscroll heads for; its floor picks the target item.
    /// </summary>
    private float m_autoScrollTarget;
    /// <summary>
    /// Pooled item currently showing the autoscroll target index; dropped when recycling gives it a
    /// different index.
    /// </summary>
    private HutchScrollerItem m_targetItem;
    private bool m_hasTargetItem;
    ///<summary>If this is true the item count is less than the visible area of the scroller.</summary>
    private bool m_isShort;
    /// <summary>
    /// Focus restored by ResetPosition, which snaps to m_startingFocus - 1, so the default 1 means
    /// index 0; Setup only snaps when the value is above 1.
    /// </summary>
    [SerializeField] private float m_startingFocus = 1f;
    /// <summary>
    /// Viewport, mask rect and content transforms: the viewport length drives pool size and bounds,
    /// and the content is what every movement translates.
    /// </summary>
    [SerializeField] private ScrollerComponentsBlock m_components = new ScrollerComponentsBlock();
    /// <summary>
    /// Tuning values for input, bounds, buffers and autoscroll, read throughout the update methods.
    /// </summary>
    [SerializeField] private ScrollerAdvancedBlock m_advanced = new ScrollerAdvancedBlock();
    /// <summary>
    /// Set by CheckBounds each frame when the start (min) or end (max) of the data has passed its
    /// padding line; UpdateAutoScroll stops when it pushes further into a flagged end.
    /// </summary>
    private bool m_hitMinBounds;
    private bool m_hitMaxBounds;
    /// <summary>
    /// -1 means no selection; SetItemIndex only syncs selection state when this is 0 or more.
    /// </summary>
    private int m_selectedIndex = -1;
    /// <summary>
    /// Home anchored position of the first item, copied from the template with its scroll-axis
    /// component zeroed; every layout uses its cross-axis value for all items.
    /// </summary>
    private Vector2 m_anchoredPosition = Vector2.zero;
    /// <summary>
    /// Lower bound for m_scaleItemsToFit; UpdateInput also uses it as the 0.1 second pause in
    /// inertia after a wheel tick.
    /// </summary>
    private const float m_smallestFit = 0.1f;
    private const float m_largestFit = 100f;
    /// <summary>
    /// Smallest per-item space allowed by scaling, and also the smallest viewport length Setup
    /// accepts.
    /// </summary>
    private const float m_smallestItem = 5f;
    /// <summary>
    /// Once the content's anchored position passes this distance from zero along the scroll axis,
    /// CheckBounds shifts the content back by this amount and the items forward by the same amount,
    /// so values stay small while the view does not move.
    /// </summary>
    private const float m_rezeroThreshold = 32768f;
    /// <summary>
    /// Cached in Setup; when true, input hit tests use m_advanced.m_overrideHitZone instead of the
    /// viewport.
    /// </summary>
    private bool m_doesOverrideHitZone;
    /// <summary>
    /// Legacy Input Manager axis read for wheel scrolling.
    /// </summary>
    private const string k_scrollWheelAxis = "Mouse ScrollWheel";
    private const float m_minViewportSize = 5f;
    #endregion

    protected override void Start()
    {
        // Builds the pool now or at the end of the frame, then applies the inspector selection.
        // Setting SelectedIndex calls Setup itself, so a preset selection forces an immediate
        // build, and the deferred Setup later returns at once.
        ValidateAndStart();
        base.Start();
        if (m_advanced.m_selectedIndex >= 0)
        {
            SelectedIndex = m_advanced.m_selectedIndex;
        }
    }

    private void Update()
    {
        // Nothing runs until setup is complete, a graphic with a canvas exists and the items
        // overflow the viewport, so a short list ignores input entirely. The order matters: input
        // starts or stops drags, movement comes from drag or autoscroll and then inertia, wrapping
        // recycles items only when the content transform has changed, and bounds come last so
        // clamping and elastic force see this frame's final position.
        if (Application.isPlaying && m_isSetup && m_graphic != null && m_graphic.canvas != null && !m_isShort)
        {
            // Ends an active drag as soon as GestureController stops allowing drags.
            if (m_isDragging && !GestureController.CanDrag)
            {
                StopDrag();
            }

            UpdateInput();
            UpdateDrag();
            UpdateForces();

            if (m_components.m_content.hasChanged)
            {
                // Clearing the flag means CheckWrapping runs again only after something moves the
                // content, which includes the Translate calls CheckBounds makes later in this
                // frame.
                m_components.m_content.hasChanged = false;
                CheckWrapping();
            }

            // The expanding item is kept in view only while the user is not dragging, so the two
            // movements don't fight.
            if (m_hasExpandingItem && !m_isDragging)
            {
                CheckExpandingItemBounds();
            }

            CheckBounds();
        }
    }

    #region Autoscrolling
    ///<summary> Scroll to the floating point reference using the autoscroll configuration.
    /// <param name="focus"> The focal point in which the scroll rect will auto scroll to.</param>
    ///</summary>
    public void AutoScroll(float focus)
    {
        //Setup.
        Setup();

        //Clamp.
        if (focus < 0)
        {
            // Focus is clamped to the range 0 to m_numberOfItems - 1; with 10 items, -2 becomes 0
            // and 12.5 becomes 9.
            focus = 0;
        }
        else if (focus > m_numberOfItems - 1)
        {
            focus = m_numberOfItems - 1;
        }

        // The target is stored and UpdateAutoScroll moves toward it over later frames;
        // StartAutoScroll cancels any drag and turns off item raycasts until the scroll ends.
        m_autoScrollTarget = focus;
        StartAutoScroll();
    }

    public void AutoScrollNormalized(float position)
    {
        // Maps position to position * count - 1: with 10 items, 0.5 gives 4 and 1 gives 9, while 0
        // gives -1, which AutoScroll clamps to 0.
        AutoScroll(position * m_numberOfItems - 1);
    }
    #endregion

    #region Snapping
    ///<summary>Snap immediately to the best fitting index using the integer part of passed in focal point value.
    /// <param name="focus">The position on the indexer to snap to.</param>
    ///</summary>
    public void Snap(float focus)
    {
        //Setup.
        Setup();

        //Clamp.
        if (focus < 0f)
        {
            // The upper clamp is count - 0.5 rather than count - 1, so the last index can still
            // take a fractional offset of up to one half.
            focus = 0f;
        }
        else if (focus > m_numberOfItems - 0.5f)
        {
            focus = m_numberOfItems - 0.5f;
        }

        //Split.
        int snapIndex = Mathf.FloorToInt(focus);
        // The fraction moves the anchor item back by that share of its size, so with focus 4.25
        // the viewport centre lies a quarter item length past the centre of item 4.
        float fractional = focus - snapIndex; // Dips into focal-point mode
        // Pool slot 0 becomes the anchor: it shows snapIndex at the home position and is passed to
        // RebuildScroller as the run that stays in place.
        List<HutchScrollerItem> backClipped = new List<HutchScrollerItem> { m_itemList[0] };
        List<HutchScrollerItem> frontClipped = new List<HutchScrollerItem>();
        List<HutchScrollerItem> unclipped = new List<HutchScrollerItem>();

        //Cache positions.
        SetItemIndex(m_itemList[0], snapIndex);
        m_itemList[0].RectTransform.anchoredPosition = m_anchoredPosition;
        // centreIndex is how many pooled items go before the anchor: with 7 pooled items it is 3,
        // so slots 1 to 3 are prepended with indices snapIndex - 1 down to snapIndex - 3 and slots
        // 4 to 6 appended with snapIndex + 1 up to snapIndex + 3.
        int centreIndex = Mathf.FloorToInt((m_itemCount - 1) * 0.5f);

        //Re-order items with new positions.
        for (int i = 1; i < centreIndex + 1; ++i)
        {
            unclipped.Add(m_itemList[i]);
        }

        for (int i = centreIndex + 1; i < m_itemCount; ++i)
        {
            frontClipped.Add(m_itemList[i]);
        }

        // Argument order is (unclipped, backClipped, frontClipped): the anchor stays, the later
        // slots are appended after it and the earlier ones prepended before it. Without looping,
        // RebuildScroller moves prepended items that would drop below index 0 to the end instead.
        RebuildScroller(backClipped, frontClipped, unclipped);

        //Jump to home position.
        if (snapIndex == 0)
        {
            // At index 0 the content simply returns to the home position, and the focus-movement
            // flag is not set.
            m_components.m_content.anchoredPosition = m_anchoredPosition;
            return;
        }
        else
        {
            //Split.
            if (m_isHorizontal)
            {
                // Centres the anchor in the viewport, less the fraction: viewport 800, item 100,
                // fraction 0.25 gives x = 400 - 75 = 325.
                float xPosition = (m_components.m_viewport.rect.width * 0.5f) - (backClipped[0].RectTransform.rect.width * (0.5f + fractional));
                m_components.m_content.anchoredPosition = new Vector2(xPosition, m_anchoredPosition.y);
            }
            else
            {
                // Vertical mirror of the horizontal case, measured downward from the top because
                // content and items are top-anchored.
                float yPosition = -m_components.m_viewport.rect.height * 0.5f + (backClipped[0].RectTransform.rect.height * (0.5f + fractional));
                m_components.m_content.anchoredPosition = new Vector2(m_anchoredPosition.x, yPosition);
            }
        }

        //If we've already attempted to snap once then we assume focus
        //movement (Ie. fractional parts) are then supported.
        m_isFocusMovement = true;
    }

    public void SnapNormalized(float position)
    {
        // Same mapping as AutoScrollNormalized; with 10 items, 0.5 snaps to 4.
        Snap(position * m_numberOfItems - 1);
    }

    public void ResetPosition()
    {
        // With the default starting focus of 1 this snaps to index 0.
        Snap(m_startingFocus - 1);
    }
    #endregion

    public void SetComponents(ScrollerComponentsBlock components)
    {
        // Only replaces the references; nothing is rebuilt, so an already built scroller sees the
        // new transforms only through later reads.
        m_components = components;
    }

    public void RefreshContent()
    {
        // Before Setup this does nothing; afterwards each pooled item is given its current Index
        // again, which also reapplies selection through SetItemIndex.
        if (m_isSetup)
        {
            for (int i = 0; i < m_itemCount; ++i)
            {
                SetItemIndex(m_itemList[i], m_itemList[i].Index);
            }
        }
    }

    ///<summary>Invoked when any graphical property affecting the UI associated with this component is changed.</summary>
    protected override void OnCanvasHierarchyChanged()
    {
        // Acts only at play time once a graphic has been found; if the cached graphic is gone it
        // searches again and stops when none remains.
        if (Application.isPlaying && m_hasGraphic)
        {
            if (m_graphic == null)
            {
                m_graphic = GetComponentInChildren<Graphic>();
                m_hasGraphic = m_graphic != null;
                if (!m_hasGraphic)
                {
                    base.OnCanvasHierarchyChanged();
                    return;
                }
            }

            if (m_graphic.isActiveAndEnabled)
            {
                // The scroller follows its canvas: while the graphic is active, this component is
                // enabled exactly when the canvas is.
                enabled = m_graphic.canvas.enabled;
            }

            if (!enabled) // Disabling canvas disables ScrollRect
            {
                // Disabling ends any drag and clears the speed so the content does not keep moving
                // when shown again.
                StopDrag();
                m_scrollSpeed = 0;
            }
            else if (m_rebuildOnAwake)
            {
                // A dimension change recorded while disabled is replayed now; it rebuilds only if
                // the viewport length differs from the cached one.
                m_rebuildOnAwake = false;
                OnRectTransformDimensionsChange();
            }

            if (m_isSetup && enabled)
            {
                // With this option, every canvas hierarchy change while set up and enabled snaps
                // back to the starting focus.
                if (m_advanced.m_resetFocusOnEnable)
                {
                    ResetPosition();
                }

                //Switch scenes sync with canvas
                RefreshContent();
            }
        }

        base.OnCanvasHierarchyChanged();
    }

    protected override void OnRectTransformDimensionsChange()
    {
        // Only the scroll-axis viewport length matters; when it changes, pool size and spacing are
        // stale and the whole pool is rebuilt a frame later. A bad viewport also lets this path
        // retry the first build.
        if (m_isSetup || m_hasBadViewport)
        {
            float viewportSize = m_isHorizontal ?
                                 m_components.m_viewport.rect.width :
                                 m_components.m_viewport.rect.height;

            if (viewportSize != m_viewportSize)
            {
                if (isActiveAndEnabled)
                {
                    // Restarting the routine merges several size changes into one rebuild.
                    if (m_coroutine != null)
                    {
                        StopCoroutine(m_coroutine);
                    }

                    m_coroutine = RebuildNextFrame();
                    StartCoroutine(m_coroutine);
                }
                else
                {
                    // An inactive component cannot start coroutines, so the rebuild is deferred
                    // until OnCanvasHierarchyChanged sees the scroller enabled.
                    m_rebuildOnAwake = true;
                }
            }
        }

        base.OnRectTransformDimensionsChange();
    }

    protected override void OnDisable()
    {
        // A pending routine is stopped and the rebuild flagged so it can be replayed on the next
        // enable.
        if (!m_rebuildOnAwake && m_coroutine != null)
        {
            m_rebuildOnAwake = true;
            StopCoroutine(m_coroutine);
        }

        base.OnDisable();
    }

    protected override void OnDestroy()
    {
        // Only references and the list are cleared; no item objects are destroyed here.
        m_expandingItem = null;
        m_targetItem = null;
        m_hasExpandingItem = false;
        m_hasTargetItem = false;
        m_itemList.Clear();
        base.OnDestroy();
    }

    private void SetItemIndex(HutchScrollerItem item, int index)
    {
        // Every index assignment during recycling goes through here so selection follows the data
        // index rather than the pooled object: the item showing m_selectedIndex is selected and
        // any other selected item is cleared. With no selection (-1) only the index is set.
        item.Index = index;

        if (m_selectedIndex >= 0)
        {
            if (index == m_selectedIndex)
            {
                item.Select(true, true);
            }
            else if (item.IsSelected)
            {
                item.Select(false, true);
            }
        }
    }

    private void ValidateAndStart()
    {
        // Runs only in play mode. Without an assigned template it falls back to the first
        // HutchScrollerItem among its children, and with none it disables the component so Update
        // never touches an empty pool.
        if (Application.isPlaying)
        {
            if (m_itemTemplate != null)
            {
                // End-of-frame setup lets layout components settle the viewport size before the
                // pool is sized from it.
                if (m_advanced.m_setupAtEndOfFrame)
                {
                    DelayedSetup();
                }
                else
                {
                    Setup();
                }
            }
            else
            {
                Debug.LogError("No item template was set for Hutch Scroll Rect searching for a valid template!"
                    + "\nSearching is expensive! It is much better to assign the template in the Hutch Scroll Rect directly.");
                m_itemTemplate = GetComponentInChildren<HutchScrollerItem>();

                if (m_itemTemplate != null)
                {
                    if (m_advanced.m_setupAtEndOfFrame)
                    {
                        DelayedSetup();
                    }
                    else
                    {
                        Setup();
                    }
                }
                else
                {
                    Debug.LogError("No valid template found!");
                    m_isSetup = false;
                    enabled = false;
                }
            }
        }
    }

    private bool DoesRaycastHitThisCanvas()
    {
        // Decides whether a click starts a drag: the pointer must be inside the hit zone and the
        // topmost UI raycast hit must be on a canvas with the same sortingOrder as this
        // scroller's, so a hit on a canvas with another sorting order blocks dragging. When the
        // raycast hits nothing inside the zone, the click still counts.
        EventSystem eventSystem = EventSystem.current;
        Vector2 pointerPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        RectTransform hitZone = !m_doesOverrideHitZone ? m_components.m_viewport : m_advanced.m_overrideHitZone;

        if (RectTransformUtility.RectangleContainsScreenPoint(hitZone, pointerPosition)
            && eventSystem != null
            && m_hasGraphic)
        {
            List<RaycastResult> raycastResults = new List<RaycastResult>();
            PointerEventData pointerEvent = new PointerEventData(eventSystem);
            pointerEvent.position = pointerPosition;
            eventSystem.RaycastAll(pointerEvent, raycastResults);

            if (raycastResults.Count > 0)
            {
                if (m_graphic.canvas != null && raycastResults[0].sortingOrder == m_graphic.canvas.sortingOrder)
                {
                    return true; // We hit an item in this canvas
                }
            }
            else
            {
                return true;
            }
        }

        return false;
    }

    private void DelayedSetup()
    {
        // Replaces any pending routine so only the latest setup request runs.
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }

        m_coroutine = SetupNextFrame();
        StartCoroutine(m_coroutine);
    }

    private void Setup()
    {
        // The m_isSetup guard makes repeated calls cheap once the build has succeeded. Orientation
        // and viewport length are read first, then the pool is sized and created. A viewport of 5
        // or less only flags a bad viewport and warns, and the dimension-change handler retries
        // later.
        if (!m_isSetup)
        {
            m_isHorizontal = m_type == ScrollerType.Horizontal;
            m_viewportSize = m_isHorizontal ? m_components.m_viewport.rect.width : m_components.m_viewport.rect.height;
            m_doesOverrideHitZone = m_advanced.m_overrideHitZone != null;

            if (m_viewportSize > m_smallestItem)
            {
                m_isSetup = true; // No sense making this error check each frame.
                m_hasBadViewport = false;
                m_contentGroup = m_components.m_content.GetComponent<CanvasGroup>();

                GameObject baseObject = gameObject;
                m_graphic = baseObject.GetComponentInChildren<Graphic>();
                m_hasGraphic = m_graphic != null;
                InitTemplate();
                CreateItems();

                // Only a starting focus above 1 needs a snap; the default of 1 means index 0,
                // which CreateItems already produced.
                if (m_startingFocus > 1)
                {
                    ResetPosition();
                }
            }
            else
            {
                m_hasBadViewport = true;
                Debug.LogWarning("Unable to build Scroll Rect because the viewport is too small!");
            }
        }
    }

    #region Setup methods
    private void InitTemplate()
    {
        // Measures the template, applies scaling, anchors content and template for the axis, and
        // computes the pool size. The content is anchored to the top edge (vertical) or left edge
        // (horizontal), sized to the viewport and offset by m_padding; the template is pivoted at
        // its leading edge so an item's anchoredPosition is its start.
        if (m_itemTemplate != null)
        {
            RectTransform itemTransform = m_itemTemplate.GetComponent<RectTransform>();
            float itemWidth = itemTransform.rect.width;
            float itemHeight = itemTransform.rect.height;
            //Cache at unit scale.
            m_itemWidth = itemTransform.rect.width;
            m_itemHeight = itemTransform.rect.height;
            m_anchoredPosition = new Vector2(itemTransform.anchoredPosition.x, itemTransform.anchoredPosition.y);
            ApplyItemScaling();
            //Main Anchors.
            Vector2 contentPivot = !m_isHorizontal ? new Vector2(0.5f, 1) : new Vector2(0, 0.5f);
            m_components.m_content.anchorMin = !m_isHorizontal ? new Vector2(0, 1) : new Vector2(0, 0f);
            m_components.m_content.anchorMax = !m_isHorizontal ? new Vector2(1, 1) : new Vector2(0, 1f);
            m_components.m_content.pivot = contentPivot;
            m_components.m_content.sizeDelta = !m_isHorizontal ? new Vector2(0, m_components.m_viewport.rect.height) : new Vector2(m_components.m_viewport.rect.width, 0);
            m_components.m_content.anchoredPosition = !m_isHorizontal ? new Vector2(0, -m_padding) : new Vector2(m_padding, 0);
            //Data Item Anchors.
            {
                if (m_isHorizontal)
                {
                    itemTransform.anchorMin = new Vector2(0, itemTransform.anchorMin.y);
                    itemTransform.anchorMax = new Vector2(0, itemTransform.anchorMax.y);
                    itemTransform.pivot = new Vector2(0, itemTransform.pivot.y);
                    m_anchoredPosition.x = 0;
                }
                else
                { 
                    itemTransform.anchorMin = new Vector2(itemTransform.anchorMin.x, 1);
                    itemTransform.anchorMax = new Vector2(itemTransform.anchorMax.x, 1);
                    itemTransform.pivot = new Vector2(itemTransform.pivot.x, 1);
                    m_anchoredPosition.y = 0;
                }
            }

            // Pool size is the items that fit the viewport plus a buffer on each side: viewport
            // 800, item 100, spacing 10, buffer 1 gives round(800 / 120) = 7, plus 2, so 9.
            m_itemCount = m_advanced.m_itemBuffer * 2 +
                    Mathf.RoundToInt(!m_isHorizontal ?
                                      m_components.m_viewport.rect.height / (m_itemHeight + m_spacing * 2) :
                                      m_components.m_viewport.rect.width / (m_itemWidth + m_spacing * 2));

            // Clamped to at least 3 items whatever the viewport size.
            if (m_itemCount < 3) m_itemCount = 3;
        }
    }

    private void ApplyItemScaling()
    {
        // The target count is checked first: outside 0.1 to 100, or leaving under 5 units per
        // item, scaling is switched off with a warning.
        if (m_itemScalingMode != ItemScalingMode.None)
        {
            if (m_scaleItemsToFit < m_smallestFit)
            {
                Debug.LogWarning("Target item scale too small! <b>" + m_scaleItemsToFit.ToString("#0.0") + " < " + m_smallestFit + "</b>\nItem scaling disabled!");
                m_itemScalingMode = ItemScalingMode.None;
            }
            else if (m_scaleItemsToFit > m_largestFit)
            {
                Debug.LogWarning("Target item scale too large! <b>" + m_scaleItemsToFit + " > " + m_largestFit + "</b>\nItem scaling disabled!");
                m_itemScalingMode = ItemScalingMode.None;
            }

            // Space per item is the viewport length divided by the target count, minus one
            // spacing: viewport 800, target 3.5, spacing 10 gives about 218.6, so a 100-wide
            // template in KeepAspectRatio gets a factor of about 2.19 on both axes.
            float perItemSpace = (m_viewportSize / m_scaleItemsToFit) - m_spacing;

            if (m_itemScalingMode != ItemScalingMode.None && perItemSpace < m_smallestItem)
            {
                Debug.LogWarning("Unable to fit items due to item spacing!\nItem scaling disabled!");
                m_itemScalingMode = ItemScalingMode.None;
            }

            switch (m_itemScalingMode)
            {
                case ItemScalingMode.KeepAspectRatio:
                    if (m_isHorizontal) // Keep Aspect ratio
                    {
                        m_sizeDeltaX = perItemSpace / m_itemWidth;
                        m_sizeDeltaY = m_sizeDeltaX;
                    }
                    else
                    {
                        m_sizeDeltaY = perItemSpace / m_itemHeight;
                        m_sizeDeltaX = m_sizeDeltaY;
                    }
                    break;
                case ItemScalingMode.BreakAspectRatio:
                    if (m_isHorizontal)
                    {
                        m_sizeDeltaX = perItemSpace / m_itemWidth;
                    }
                    else
                    {
                        m_sizeDeltaY = perItemSpace / m_itemHeight;
                    }
                    break;
                case ItemScalingMode.Scale:
                    if (m_isHorizontal)
                    {
                        m_scale = perItemSpace / m_itemWidth;
                    }
                    else
                    {
                        m_scale = perItemSpace / m_itemHeight;
                    }
                    break;
            }
        }

        // Folds the size factor and uniform scale into the cached item size used for pool sizing
        // and wrap thresholds.
        m_itemWidth *= m_sizeDeltaX * m_scale;
        m_itemHeight *= m_sizeDeltaY * m_scale;
    }

    private void CreateItems()
    {
        // Instantiates m_itemCount copies under the content, wires item callbacks and gives copy i
        // data index i. RebuildScroller lays copies 1 onward after copy 0 at the home position,
        // CheckItemCount hides copies beyond the data count, and the template is deactivated so
        // only pooled copies show.
        if (m_itemTemplate != null)
        {
            GameObject template = m_itemTemplate.gameObject;
            List<HutchScrollerItem> backClipped = new List<HutchScrollerItem>();
            List<HutchScrollerItem> frontClipped = new List<HutchScrollerItem>();
            List<HutchScrollerItem> unclipped = new List<HutchScrollerItem>();

            for (int i = 0; i < m_itemCount; ++i)
            {
                GameObject newItem = Instantiate(template, m_components.m_content);
                RectTransform newItemTransform = newItem.GetComponent<RectTransform>();
                HutchScrollerItem newItemScript = newItem.GetComponent<HutchScrollerItem>();

                if (m_itemScalingMode != ItemScalingMode.None)
                {
                    // Scale mode relies on localScale; the other modes change sizeDelta.
                    newItemTransform.sizeDelta = new Vector2(newItemTransform.sizeDelta.x * m_sizeDeltaX, newItemTransform.sizeDelta.y * m_sizeDeltaY);
                    newItemTransform.localScale = new Vector3(m_scale, m_scale, m_scale);
                }

                newItemScript.SetDimensionChangedCallback(OnItemDimensionsChanged);
                newItemScript.SetExpandCallback(OnItemExpaned);
                newItemScript.SetSelectCallback(OnItemSelected);
                // Subclass hook, called before the item receives its first index.
                OnItemInstantiated(newItemScript);
                SetItemIndex(newItemScript, i);
                if (i == 0)
                {
                    newItemTransform.anchoredPosition = m_anchoredPosition;
                    backClipped.Add(newItemScript);
                }
                else
                {
                    unclipped.Add(newItemScript);
                }
            }

            // Argument order is (unclipped, backClipped, frontClipped): copy 0 stays put and all
            // other copies are appended after it with rising indices.
            RebuildScroller(backClipped, unclipped, frontClipped);
            CheckItemCount();

            template.SetActive(false);
        }
    }

    /// <summary>
    /// Override to configure each pooled item as it is created.
    /// </summary>
    protected virtual void OnItemInstantiated(HutchScrollerItem item) { }
    #endregion

    #region Drag methods
    ///<summary>StartDrag is called automatically once it is determined that the mouse has been clicked within our bounding box.</summary>
    private void StartDrag()
    {
        // A click during autoscroll does not start a drag, so the autoscroll continues.
        if (!m_isAutoScrolling) // Throw trackpad events
        {
            m_totalDragDistance = 0;
            m_lastMousePosition = Input.mousePosition;
            m_isDragging = true;
            // Dragging returns CheckBounds to the configured movement type instead of the forced
            // clamping used after a snap.
            m_isFocusMovement = false;
        }
    }

    ///<summary>StopDrag is called automatically when the mouse is release.</summary>
    private void StopDrag()
    {
        // Also runs when not dragging while raycasts are still off, so a release restores item
        // input, unless an autoscroll is running, which keeps them off until StopAutoScroll.
        if (m_isDragging || !m_contentGroup.blocksRaycasts)
        {
            if (!m_isAutoScrolling) // Throw trackpad events
            {
                m_contentGroup.blocksRaycasts = true;
            }
            m_isDragging = false;
        }
    }

    private void StartAutoScroll()
    {
        // Item raycasts stay off for the whole autoscroll, and the cached target item is cleared
        // because the target may have changed.
        m_isAutoScrolling = true;
        m_isDragging = false;
        m_isFocusMovement = false;
        m_hasTargetItem = false;
        m_contentGroup.blocksRaycasts = false;
        m_targetItem = null;
    }

    private void StopAutoScroll()
    {
        m_isAutoScrolling = false;
        m_isDragging = false;
        m_isFocusMovement = false;
        m_hasTargetItem = false;
        m_contentGroup.blocksRaycasts = true;
        m_targetItem = null;
        // Zeroing the speed keeps inertia from carrying the content on after arrival or a teleport
        // snap.
        m_scrollSpeed = 0;
    }
    #endregion
    
    #region Update methods
    private void UpdateInput()
    {
        // Trigger on click
        if (Input.GetMouseButtonDown(0) && DoesRaycastHitThisCanvas())
        {
            StartDrag();
        }

        // Trigger on scroll wheel
        float input = Input.GetAxis(k_scrollWheelAxis);
        // Wheel ticks are ignored during autoscroll.
        if (Mathf.Abs(input) > 0 && !m_isAutoScrolling)
        {
            Vector2 pointerPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            RectTransform hitZone = !m_doesOverrideHitZone ? m_components.m_viewport : m_advanced.m_overrideHitZone;

            // If already paging or over viewport
            if (Mathf.Abs(m_scrollSpeed) > 1 || RectTransformUtility.RectangleContainsScreenPoint(hitZone, pointerPosition))
            {
                // Inertia pauses for 0.1 seconds of unscaled time after each tick so the wheel
                // moves the content directly.
                m_scrollWheelTimer = Time.unscaledTime + m_smallestFit;
                if (m_isHorizontal)
                {
                    Drag(input * m_advanced.m_scrollWheelSensitivity);
                }
                else
                {
                    // Vertical input is negated so wheel-up moves the content down, bringing
                    // earlier items into view.
                    Drag(-input * m_advanced.m_scrollWheelSensitivity);
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            // Release ends the drag and restores item raycasts.
            StopDrag();
        }
    }

    private void UpdateDrag()
    {
        if (m_isAutoScrolling)
        {
            UpdateAutoScroll();
        }
        else if (m_isDragging)
        {
            Vector3 newMousePosition = Input.mousePosition;
            Vector3 mouseMovement = newMousePosition - m_lastMousePosition;
            m_lastMousePosition = newMousePosition;
            float distance = (!m_isHorizontal ? mouseMovement.y : mouseMovement.x) * m_advanced.m_scrollSensitivity;
            // Speed is measured per second of unscaled time: 12 units in 0.016 seconds gives 750,
            // which inertia carries on after release.
            m_scrollSpeed = distance / Time.unscaledDeltaTime;
            m_totalDragDistance += Mathf.Abs(distance);
            // Once the total dragged distance passes the threshold (default 40), item raycasts
            // stay off for the rest of the drag so releasing over a button doesn't press it.
            if (m_contentGroup.blocksRaycasts && m_totalDragDistance > m_advanced.m_dragDisableThreshold)
            {
                m_contentGroup.blocksRaycasts = false;
            }

            Drag(distance);
        }
    }

    private void UpdateAutoScroll()
    {
        // Each frame adds force toward the target to the scroll speed and moves the content by it.
        // Three cases: the target index lies before the first pooled item, after the last, or
        // within the pool's range, which is also the case whenever the pool's indices are not
        // ascending. In the first two, force pushes toward the target and distant targets are
        // snapped to instead; in the third, the item showing the target is pulled to the viewport
        // centre.
        bool forceZero = false;
        float direction = 0f;
        int autoScrollIndex = Mathf.FloorToInt(m_autoScrollTarget);
        float force = m_advanced.m_autoscroll.m_autoscrollForce;

        // The second condition requires the pool's indices to ascend, meaning the pool does not
        // straddle the wrap from the last index to the first.
        if (m_itemList[0].Index > autoScrollIndex && m_itemList[m_itemCount - 1].Index > m_itemList[0].Index)
        {
            // Heading to a lower index means moving the content right (horizontal) or down
            // (vertical).
            direction = m_isHorizontal ? 1f : -1f;

            if (m_isLooped)
            {
                int lastIndex = m_itemList[m_itemCount - 1].Index;

                // With looping, going back (last - target) is compared with going forward round
                // the end ((count - last) + target) and the direction flips if forward is shorter:
                // count 100, last 60, target 5 gives 55 against 45, so it goes forward.
                if (lastIndex - autoScrollIndex > (m_numberOfItems - lastIndex) + autoScrollIndex)
                {
                    direction *= -1;
                }
            }

            float distToEnd = Mathf.Abs(m_itemList[0].Index - m_autoScrollTarget);

            // Distance is in data indices from the nearer end of the pool, so the threshold counts
            // items; a threshold of 0 disables teleporting.
            if (distToEnd > m_advanced.m_autoscroll.m_autoscrollTeleportThresh && m_advanced.m_autoscroll.m_autoscrollTeleportThresh > 0)
            {
                StopAutoScroll();
                Snap(m_autoScrollTarget);
                return;
            }
        }
        else if (m_itemList[m_itemCount - 1].Index < autoScrollIndex && m_itemList[0].Index < m_itemList[m_itemCount - 1].Index)
        {
            direction = m_isHorizontal ? -1f : 1f;

            if (m_isLooped)
            {
                int lastIndex = m_itemList[m_itemCount - 1].Index;

                // Mirror of the check above for targets past the end of the pool.
                if (autoScrollIndex - lastIndex > (lastIndex + m_numberOfItems) - autoScrollIndex)
                {
                    direction *= -1;
                }
            }

            float distToEnd = Mathf.Abs(m_itemList[m_itemCount - 1].Index - m_autoScrollTarget);

            if (distToEnd > m_advanced.m_autoscroll.m_autoscrollTeleportThresh && m_advanced.m_autoscroll.m_autoscrollTeleportThresh > 0)
            {
                StopAutoScroll();
                Snap(m_autoScrollTarget);
                return;
            }
        }
        else
        {
            // Recycling may have given the cached target item another index, so it is dropped and
            // looked up again.
            if (m_hasTargetItem && autoScrollIndex != m_targetItem.Index)
            {
                m_hasTargetItem = false;
                m_targetItem = null;
            }

            if (!m_hasTargetItem)
            {
                for (int i = 0; i < m_itemCount; ++i)
                {
                    if (m_itemList[i].Index == autoScrollIndex)
                    {
                        m_targetItem = m_itemList[i];
                        m_hasTargetItem = true;
                        break;
                    }
                }
            }

            if (!m_hasTargetItem)
            {
                // With looping, a target not shown by any pooled item is approached in a direction
                // picked by which half of the data it lies in (count / 2 is integer division);
                // without looping the autoscroll is abandoned with an error.
                if (m_isLooped)
                {
                    direction = m_isHorizontal ? -1f : 1f;

                    if (autoScrollIndex > m_numberOfItems / 2)
                    {
                        direction *= -1;
                    }
                }
                else
                {
                    Debug.LogError("Unable to reach autoscroll target!");
                    StopAutoScroll();
                    return;
                }
            }

            if (m_hasTargetItem)
            {
                RectTransform parentRect = m_targetItem.RectTransform;
                float target = 0f;
                float normalizedPos = 0f;
                if (m_isHorizontal)
                {
                    // The target is the viewport centre along the axis, and normalizedPos combines
                    // the item's position, the content offset and half the item's size.
                    target = m_components.m_viewport.rect.width * 0.5f;
                    normalizedPos = parentRect.localScale.x + parentRect.anchoredPosition.x
                                  + m_components.m_content.anchoredPosition.x + parentRect.rect.width * 0.5f;
                }
                else
                {
                    target = -m_components.m_viewport.rect.height * 0.5f;
                    normalizedPos = parentRect.anchoredPosition.y
                                  + m_components.m_content.anchoredPosition.y - parentRect.rect.height * 0.5f;
                }

                float distFromTarget = target - normalizedPos;

                // Near the target, force shrinks and damping grows in proportion: 50 units away
                // with a near limit of 100 gives 0.5, halving the force and removing 0.2 * 0.5 =
                // 10% of the speed this frame.
                float distToTarget = Mathf.Clamp01(Mathf.Abs(distFromTarget / m_advanced.m_autoscroll.m_autoscrollNearLimit));

                force *= distToTarget;
                m_scrollSpeed -= m_scrollSpeed * m_advanced.m_autoscroll.m_autoscrollNearDamping * (1f - distToTarget);

                direction = Mathf.Sign(distFromTarget);

                // Arrival means within 1 unit of the centre at under 1 unit per second;
                // StopAutoScroll runs after this frame's move.
                if (Mathf.Abs(distFromTarget) < 1f && Mathf.Abs(m_scrollSpeed) < 1f)
                {
                    forceZero = true;
                }
            }
        }

        // Force is applied per second of unscaled time, so autoscroll ignores Time.timeScale.
        m_scrollSpeed += force * direction * Time.unscaledDeltaTime;

        if (m_isHorizontal)
        {
            // Pushing further into an end flagged by CheckBounds ends the autoscroll instead of
            // pressing on against the clamp or spring.
            if (direction <= 0 && m_hitMaxBounds)
            {
                forceZero = true;
            }
            else if (direction > 0 && m_hitMinBounds)
            {
                forceZero = true;
            }
        }
        else
        {
            if (direction > 0 && m_hitMaxBounds)
            {
                forceZero = true;
            }
            else if (direction <= 0 && m_hitMinBounds)
            {
                forceZero = true;
            }
        }

        float distance = m_scrollSpeed * Time.unscaledDeltaTime;
        Drag(distance);

        if (forceZero)
        {
            StopAutoScroll();
        }
    }

    private void UpdateForces()
    {
        // Inertia and elastic return act only when not dragging and either speed or spring force
        // is above 1 unit per second.
        if (m_advanced.m_inertia && !m_isDragging)
        {
            float absScrollSpeed = Mathf.Abs(m_scrollSpeed);
            float absElasticForce = Mathf.Abs(m_elasticForce);

            if (absScrollSpeed > 1f || absElasticForce > 1f)
            {
                // Speed decays by decelerationRate * 0.25 each frame, not each second: at the
                // default 0.135 each frame keeps 96.6%, so 1000 becomes 966.25. The checks below
                // stop a large rate from reversing the direction.
                float newScrollSpeed = m_scrollSpeed - (m_scrollSpeed * m_advanced.m_decelerationRate * 0.25f);

                if (m_scrollSpeed > 0)
                {
                    if (newScrollSpeed <= 0)
                    {
                        newScrollSpeed = 0;
                    }
                }
                else
                {
                    if (newScrollSpeed >= 0)
                    {
                        newScrollSpeed = 0;
                    }
                }

                m_scrollSpeed = newScrollSpeed;

                // During the wheel pause the speed still decays but the content is not moved; the
                // elastic force is added to the movement, not stored in the speed.
                if (Time.unscaledTime > m_scrollWheelTimer)
                {
                    float distance = (m_scrollSpeed + m_elasticForce) * Time.unscaledDeltaTime;
                    Drag(distance);
                }
            }
        }
    }
    #endregion

    private void Drag(float amount)
    {
        // All content movement goes through Transform.Translate along the scroll axis; positive
        // amounts move right or up.
        if (m_isHorizontal)
        {
            m_components.m_content.Translate(new Vector3(amount, 0, 0));
        }
        else
        {
            m_components.m_content.Translate(new Vector3(0, amount, 0));
        }
    }

    private void CheckBounds()
    {
        // Bound flags and elastic force are recomputed from scratch each frame. Looped scrollers
        // and Unrestricted movement skip the end checks, and after a Snap the focus flag forces
        // Clamped until the next drag or autoscroll.
        m_hitMinBounds = false;
        m_hitMaxBounds = false;
        ScrollRect.MovementType type = m_advanced.m_movementType;

        if (m_isFocusMovement)
        {
            type = ScrollRect.MovementType.Clamped;
        }

        m_elasticForce = 0;
        if (!m_isLooped && type != ScrollRect.MovementType.Unrestricted)
        {
            HutchScrollerItem item = m_itemList[0]; // Check first element
            RectTransform itemTransform = item.RectTransform;

            // The start is checked only while the first pooled item shows index 0 or below, using
            // its leading edge in viewport coordinates against m_padding.
            if (item.Index <= 0) // View reaches beginning of content
            {
                if (m_isHorizontal)
                {
                    float beginPosition = itemTransform.rect.xMin * itemTransform.localScale.x
                                         + itemTransform.anchoredPosition.x + m_components.m_content.anchoredPosition.x;
                    // outOfBounds is the shift back to the padding line: a leading edge at 60 with
                    // padding 10 gives -50. Clamped moves by it and stops; Elastic sets a spring
                    // force of elasticConstant * outOfBounds, -500 with the default 10.
                    float outOfBounds = m_padding - beginPosition;

                    if (beginPosition > m_padding)
                    {
                        m_hitMinBounds = true;
                        switch (type)
                        {
                            case ScrollRect.MovementType.Clamped:
                                m_components.m_content.Translate(new Vector3(outOfBounds, 0, 0));
                                m_scrollSpeed = 0;
                                break;
                            case ScrollRect.MovementType.Elastic:
                                // Elastic overshoot beyond m_elasticBuffer is cut back so at most
                                // the buffer remains past the line, and the speed is cleared.
                                if (outOfBounds < -m_advanced.m_elasticBuffer)
                                {
                                    m_components.m_content.Translate(new Vector3(outOfBounds + m_advanced.m_elasticBuffer, 0, 0));
                                    m_scrollSpeed = 0;
                                }

                                m_elasticForce = m_advanced.m_elasticConstant * outOfBounds;
                                break;
                        }
                    }
                }
                else
                {
                    // Vertical start uses the top edge of the first item against the line
                    // m_padding below the viewport top.
                    float beginPosition = itemTransform.rect.yMax * itemTransform.localScale.y + itemTransform.anchoredPosition.y
                                        + m_components.m_content.anchoredPosition.y;
                    float outOfBounds = -m_padding - beginPosition;

                    if (beginPosition < -m_padding)
                    {
                        m_hitMinBounds = true;
                        switch (type)
                        {
                            case ScrollRect.MovementType.Clamped:
                                m_components.m_content.Translate(new Vector3(0, outOfBounds, 0));
                                m_scrollSpeed = 0;
                                break;
                            case ScrollRect.MovementType.Elastic:
                                if (outOfBounds > m_advanced.m_elasticBuffer)
                                {
                                    m_components.m_content.Translate(new Vector3(0, outOfBounds - m_advanced.m_elasticBuffer, 0));
                                    m_scrollSpeed = 0;
                                }

                                m_elasticForce = m_advanced.m_elasticConstant * outOfBounds;
                                break;
                        }
                    }
                }
            }

            // The end is checked on the last pooled item, or, when the pool is larger than the
            // data, on the item in slot count - 1.
            item = m_itemList[m_itemCount - 1]; // Check last element

            if (m_itemCount > m_numberOfItems)
            {
                item = m_itemList[m_numberOfItems - 1];
            }

            itemTransform = item.RectTransform;

            // End checks apply while the pool exceeds the data by at most m_itemBuffer items;
            // beyond that the content is pinned at the padding position with both ends flagged.
            if (m_itemCount <= m_numberOfItems + m_advanced.m_itemBuffer) // View reaches end of content
            {
                if (item.Index >= m_numberOfItems - 1)
                {
                    if (m_isHorizontal)
                    {
                        float endPosition = itemTransform.rect.xMax * itemTransform.localScale.x
                                             + itemTransform.anchoredPosition.x + m_components.m_content.anchoredPosition.x;
                        // Gap between the last item's trailing edge and the far padding line;
                        // positive means the content has been pulled too far toward the start.
                        float outOfBounds = m_components.m_viewport.rect.width - m_padding - endPosition;

                        if (endPosition < m_components.m_viewport.rect.width - m_padding)
                        {
                            m_hitMaxBounds = true;
                            switch (type)
                            {
                                case ScrollRect.MovementType.Clamped:
                                    m_components.m_content.Translate(new Vector3(outOfBounds, 0, 0));
                                    m_scrollSpeed = 0;
                                    break;
                                case ScrollRect.MovementType.Elastic:
                                    if (outOfBounds > m_advanced.m_elasticBuffer)
                                    {
                                        m_components.m_content.Translate(new Vector3(outOfBounds - m_advanced.m_elasticBuffer, 0, 0));
                                        m_scrollSpeed = 0;
                                    }

                                    m_elasticForce = m_advanced.m_elasticConstant * outOfBounds;
                                    break;
                            }
                        }
                    }
                    else
                    {
                        float endPosition = itemTransform.rect.yMin * itemTransform.localScale.y + itemTransform.anchoredPosition.y
                                          + m_components.m_content.anchoredPosition.y;
                        // Vertical end compares the last item's bottom edge with the line
                        // m_padding above the viewport bottom.
                        float outOfBounds = -m_components.m_viewport.rect.height + m_padding - endPosition;

                        if (endPosition > -m_components.m_viewport.rect.height + m_padding)
                        {
                            m_hitMaxBounds = true;
                            switch (type)
                            {
                                case ScrollRect.MovementType.Clamped:
                                    m_components.m_content.Translate(new Vector3(0, outOfBounds, 0));
                                    m_scrollSpeed = 0;
                                    break;
                                case ScrollRect.MovementType.Elastic:
                                    if (outOfBounds < -m_advanced.m_elasticBuffer)
                                    {
                                        m_components.m_content.Translate(new Vector3(0, outOfBounds + m_advanced.m_elasticBuffer, 0));
                                        m_scrollSpeed = 0;
                                    }

                                    m_elasticForce = m_advanced.m_elasticConstant * outOfBounds;
                                    break;
                            }
                        }
                    }
                }
            }
            else // Drag is infinitely larger than pool size
            {
                // Both ends are flagged so any autoscroll stops, and the speed is cleared.
                m_hitMinBounds = true;
                m_hitMaxBounds = true;
                if (m_isHorizontal)
                {
                    m_components.m_content.anchoredPosition = new Vector2(m_padding, 0);
                }
                else
                {
                    m_components.m_content.anchoredPosition = new Vector2(0, -m_padding);
                }
                m_scrollSpeed = 0;
            }
        }

        // Shift the content back towards the origin so positions stay small
        if (!m_isAutoScrolling)
        {
            // Rezeroing is skipped during autoscroll; when it runs, content and items shift by
            // opposite amounts so nothing moves on screen.
            if (m_isHorizontal)
            {
                if (m_components.m_content.anchoredPosition.x > m_rezeroThreshold)
                {
                    RezeroTranslate(new Vector3(-m_rezeroThreshold, 0, 0));
                }
                else if (m_components.m_content.anchoredPosition.x < -m_rezeroThreshold)
                {
                    RezeroTranslate(new Vector3(m_rezeroThreshold, 0, 0));
                }
            }
            else
            {
                if (m_components.m_content.anchoredPosition.y > m_rezeroThreshold)
                {
                    RezeroTranslate(new Vector3(0, -m_rezeroThreshold, 0));
                }
                else if (m_components.m_content.anchoredPosition.y < -m_rezeroThreshold)
                {
                    RezeroTranslate(new Vector3(0, m_rezeroThreshold, 0));
                }
            }
        }
    }
    
    private void CheckWrapping()
    {
        // Finds pooled items that have drifted past either end of the viewport by more than the
        // buffer, in the direction of travel, and hands them to RebuildScroller to be placed at
        // the other end with the next or previous index. Without looping, items are only taken
        // when more data exists on the side they would move to.
        HutchScrollerItem item = null;
        RectTransform itemTransform = null;
        List<HutchScrollerItem> backClipped = new List<HutchScrollerItem>();
        List<HutchScrollerItem> frontClipped = new List<HutchScrollerItem>();
        List<HutchScrollerItem> unclipped = new List<HutchScrollerItem>();
        bool hasMoved = false;

        for (int i = 0; i < m_itemCount; ++i)
        {
            unclipped.Add(m_itemList[i]);
        }

        if (m_isHorizontal)
        {
            float leftSideThreshold = -m_itemWidth * (m_advanced.m_itemBuffer - 0.5f) - (m_spacing * m_advanced.m_itemBuffer);
            float rightSideThreshold = m_components.m_viewport.rect.width + m_itemWidth * (m_advanced.m_itemBuffer - 0.5f);

            for (int i = 0; i < unclipped.Count; ++i)
            {
                item = unclipped[i];
                itemTransform = item.RectTransform;
                float xMin = itemTransform.rect.xMin * itemTransform.localScale.x
                           + itemTransform.anchoredPosition.x + m_components.m_content.anchoredPosition.x;
                float xMax = itemTransform.rect.xMax * itemTransform.localScale.x
                           + itemTransform.anchoredPosition.x + m_components.m_content.anchoredPosition.x;

                // Moving left, an item wholly past the left line is recycled to the end, unless
                // the run already ends at the last data index without looping.
                if (m_scrollSpeed <= 0 && xMax < leftSideThreshold)
                {
                    if (m_isLooped || unclipped[unclipped.Count - 1].Index < m_numberOfItems - 1)
                    {
                        unclipped.RemoveAt(i);
                        backClipped.Add(item);
                        hasMoved = true;
                        --i;
                    }
                }
                else if (m_scrollSpeed >= -0 && xMin > rightSideThreshold)
                {
                    // Moving right, an item past the right line is recycled to the front, unless
                    // the run already starts at index 0 without looping.
                    if (m_isLooped || unclipped[0].Index > 0)
                    {
                        unclipped.RemoveAt(i);
                        frontClipped.Add(item);
                        hasMoved = true;
                        --i;
                    }
                }
            }
        }
        else
        {
            // Vertical lines lie a buffer below the viewport bottom and above its top: height 600,
            // item 100, spacing 10, buffer 1 gives -660 and 60.
            float bottomThreshold = -m_components.m_viewport.rect.height - m_itemHeight * (m_advanced.m_itemBuffer - 0.5f) - (m_spacing * m_advanced.m_itemBuffer);
            float topThreshold = m_itemHeight * (m_advanced.m_itemBuffer - 0.5f) + (m_spacing * m_advanced.m_itemBuffer);

            for (int i = 0; i < unclipped.Count; ++i)
            {
                item = unclipped[i];
                itemTransform = item.RectTransform;
                float yMin = itemTransform.rect.yMin * itemTransform.localScale.y
                           + itemTransform.anchoredPosition.y + m_components.m_content.anchoredPosition.y;
                float yMax = itemTransform.rect.yMax * itemTransform.localScale.y
                           + itemTransform.anchoredPosition.y + m_components.m_content.anchoredPosition.y;

                if (m_scrollSpeed <= 0 && yMax < bottomThreshold)
                {
                    // Moving down, an item below the bottom line is recycled to the top with the
                    // previous index.
                    if (m_isLooped || unclipped[0].Index > 0)
                    {
                        unclipped.RemoveAt(i);
                        frontClipped.Add(item);
                        hasMoved = true;
                        --i;
                    }
                }
                else if (m_scrollSpeed >= 0 && yMin > topThreshold)
                {
                    // Moving up, an item above the top line is recycled to the bottom with the
                    // next index.
                    if (m_isLooped || unclipped[unclipped.Count - 1].Index < m_numberOfItems - 1)
                    {
                        unclipped.RemoveAt(i);
                        backClipped.Add(item);
                        hasMoved = true;
                        --i;
                    }
                }
            }
        }

        if (hasMoved)
        {
            // RebuildScroller needs at least one remaining item to build from; if all of them
            // left, the pool is rebuilt around m_lastSafeIndex instead.
            if (unclipped.Count > 0)
            {
                RebuildScroller(unclipped, backClipped, frontClipped);
            }
            else
            {
                ResetToLastSafeIndex();
            }
        }
    }

    private void RezeroTranslate(Vector3 correction)
    {
        // The content moves by the correction and each item by its negative, so item screen
        // positions are unchanged.
        m_components.m_content.Translate(correction);

        for (int i = 0; i < m_itemCount; ++i)
        {
            m_itemList[i].RectTransform.Translate(-correction);
        }
    }

    private void ResetToLastSafeIndex()
    {
        // Puts the content at zero and slot 0 at the home position showing m_lastSafeIndex, the
        // first index from the last successful rebuild. The other slots are passed as the list to
        // prepend, so they go before it, or after it without looping where their indices would
        // drop below 0.
        m_components.m_content.anchoredPosition = Vector2.zero;
        List<HutchScrollerItem> backClipped = new List<HutchScrollerItem>();
        List<HutchScrollerItem> unclipped = new List<HutchScrollerItem>();
        List<HutchScrollerItem> frontClipped = new List<HutchScrollerItem>();

        for (int i = 0; i < m_itemCount; ++i)
        {
            HutchScrollerItem item = m_itemList[i];
            RectTransform itemTransform = item.RectTransform;
            SetItemIndex(item, m_lastSafeIndex + i);

            if (i == 0)
            {
                itemTransform.anchoredPosition = m_anchoredPosition;
                backClipped.Add(item);
            }
            else
            {
                unclipped.Add(item);
            }
        }

        RebuildScroller(backClipped, frontClipped, unclipped);
    }

    private void RebuildScroller(List<HutchScrollerItem> unclipped, List<HutchScrollerItem> backClipped, List<HutchScrollerItem> frontClipped)
    {
        // unclipped is the run that keeps its positions and must not be empty. frontClipped items
        // are inserted one at a time before its first item with index first - 1, and backClipped
        // items appended after its last with index last + 1; with looping, indices wrap around the
        // data count. The run becomes the new pool order and its first index is stored as
        // m_lastSafeIndex.
        if (!m_isLooped)
        {
            // Without looping, items that would get an index below 0 move to the back list and
            // items that would pass the last index move to the front list, so the run grows toward
            // the side where data remains.
            for (int i = 0; i < frontClipped.Count; ++i)
            {
                if (unclipped[0].Index - i - 1 < 0)
                {
                    backClipped.Add(frontClipped[i]);
                    frontClipped.RemoveAt(i);
                    --i;
                }
            }

            for (int i = 0; i < backClipped.Count; ++i)
            {
                if (unclipped[unclipped.Count - 1].Index + i + 1 >= m_numberOfItems)
                {
                    frontClipped.Add(backClipped[i]);
                    backClipped.RemoveAt(i);
                    --i;
                }
            }
        }

        int frontCount = frontClipped.Count;
        for (int i = 0; i < frontCount; ++i)
        {
            RectTransform newItemTransform = frontClipped[0].RectTransform;
            RectTransform oldItemTransform = unclipped[0].RectTransform;
            int newIndex = unclipped[0].Index - 1;
            if (newIndex < 0)
            {
                if (m_isLooped)
                {
                    newIndex += m_numberOfItems;
                }
                else
                {
                    // Without looping the index is clamped to 0, which can repeat an index; the
                    // error is logged only when the data count is at least the pool size.
                    if (m_numberOfItems >= m_itemCount) Debug.LogError("Bad index detected!");
                    newIndex = 0;
                }
            }

            SetItemIndex(frontClipped[0], newIndex);

            if (m_isHorizontal)
            {
                // Each prepended item ends one item length plus spacing before the current first:
                // first at x 550, a 100-wide item at scale 1 and spacing 10 gives 440.
                newItemTransform.anchoredPosition = new Vector2(oldItemTransform.anchoredPosition.x
                                                                  - newItemTransform.rect.width * newItemTransform.localScale.x - m_spacing,
                                                                m_anchoredPosition.y);
            }
            else
            {
                // Vertically, prepended items sit above the current first, so their y is larger.
                newItemTransform.anchoredPosition = new Vector2(m_anchoredPosition.x, oldItemTransform.anchoredPosition.y
                                                                                        + newItemTransform.rect.height * newItemTransform.localScale.y + m_spacing);
            }

            unclipped.Insert(0, frontClipped[0]);
            frontClipped.RemoveAt(0);
        }

        int backCount = backClipped.Count;
        for (int i = 0; i < backCount; ++i)
        {
            RectTransform newItemTransform = backClipped[0].RectTransform;
            RectTransform oldItemTransform = unclipped[unclipped.Count - 1].RectTransform;
            int newIndex = unclipped[unclipped.Count - 1].Index + 1;
            if (newIndex >= m_numberOfItems)
            {
                if (m_isLooped)
                {
                    newIndex -= m_numberOfItems;
                }
                else
                {
                    Debug.LogError("Bad index detected!");
                    // Without looping, an index past the end is clamped to the last index.
                    newIndex = m_numberOfItems - 1;
                }
            }

            SetItemIndex(backClipped[0], newIndex);

            if (m_isHorizontal)
            {
                // Appended items start after the previous item's width, scaled by the new item's
                // scale, plus spacing.
                newItemTransform.anchoredPosition = new Vector2(oldItemTransform.anchoredPosition.x
                                                                + oldItemTransform.rect.width * newItemTransform.localScale.x + m_spacing,
                                                                m_anchoredPosition.y);
            }
            else
            {
                newItemTransform.anchoredPosition = new Vector2(m_anchoredPosition.x, oldItemTransform.anchoredPosition.y
                                                                                        - oldItemTransform.rect.height * newItemTransform.localScale.y - m_spacing);
            }

            unclipped.Add(backClipped[0]);
            backClipped.RemoveAt(0);
        }

        // The caller's list object becomes m_itemList.
        m_itemList = unclipped;
        m_lastSafeIndex = m_itemList[0].Index;
    }
    
    private void CheckItemCount()
    {
        // Syncs the pool to the data count: slots at or beyond m_numberOfItems are deactivated and
        // earlier inactive ones reactivated. When the pool is larger than the data, or items were
        // reactivated, every slot is re-laid out from the start with its index equal to its slot,
        // so the scroll position is lost.
        int maxItems = m_numberOfItems;
        int newItemCount = 0;
        m_itemCount = m_itemList.Count;

        for (int i = 0; i < m_itemCount; ++i)
        {
            if (i >= maxItems)
            {
                m_itemList[i].gameObject.SetActive(false);
            }
            else
            {
                if (!m_itemList[i].gameObject.activeSelf)
                {
                    m_itemList[i].gameObject.SetActive(true);
                    ++newItemCount; // This flags the method to reposition items
                }
            }
        }

        //Check if now only a few are left active
        m_isShort = maxItems < m_itemCount;
        // Short layout places all slots end to end from zero, then measures the active run.
        if (m_isShort)
        {
            m_components.m_content.anchoredPosition = !m_isHorizontal ? new Vector2(0, -m_padding) : new Vector2(m_padding, 0);
            float curPosition = 0f;
            float selLength = 0f;
            for (int i = 0; i < m_itemList.Count; ++i)
            {
                m_itemList[i].Index = i;
                m_itemList[i].RectTransform.anchoredPosition = !m_isHorizontal ?
                   new Vector2(m_anchoredPosition.x, curPosition) : new Vector2(curPosition, m_anchoredPosition.y);
                curPosition = m_isHorizontal
                    ? (m_itemList[i].RectTransform.anchoredPosition.x +
                       m_itemList[i].RectTransform.rect.width +
                       m_spacing)
                    : (m_itemList[i].RectTransform.anchoredPosition.y -
                       m_itemList[i].RectTransform.rect.height -
                       m_spacing);
                if (m_itemList[i].gameObject.activeSelf)
                {
                    // selLength is the trailing edge of the last active item, without the spacing
                    // after it.
                    selLength = curPosition - (m_isHorizontal ? m_spacing : -m_spacing);
                }
            }
            // If the active items still overflow the viewport minus padding, the list is treated
            // as normal and the pool count drops to the data count so later loops only touch
            // active slots.
            if (selLength > m_viewportSize - m_padding || selLength < (-m_viewportSize + m_padding))
            {
                m_isShort = false;
                m_itemCount = maxItems;
            }
            if (m_isShort)
            {
                switch (m_advanced.m_shortAlignment)
                {
                    // Three 100-wide items with spacing 10 give selLength 320; in an 800 viewport
                    // Middle sets x = -160 + 400 = 240, so the run spans 240 to 560.
                    case ShortAlignment.Middle:
                        m_components.m_content.anchoredPosition = !m_isHorizontal ?
                              new Vector2(0, -selLength / 2 - m_viewportSize / 2) :
                              new Vector2(-selLength / 2 + m_viewportSize / 2, 0);
                        break;
                    // Same example: x = -320 + 800 - 10 = 470, so the run ends at 790, the padding
                    // from the far edge.
                    case ShortAlignment.RightOrBottom:
                        m_components.m_content.anchoredPosition = !m_isHorizontal ?
                            new Vector2(0, -selLength - m_viewportSize + m_padding) :
                            new Vector2(-selLength + m_viewportSize - m_padding, 0);
                        break;
                }
            }
        }
        else if (newItemCount > 0)
        {
            // Newly reactivated items need slots laid out again from the start, each with its slot
            // as index.
            m_components.m_content.anchoredPosition = !m_isHorizontal ? new Vector2(0, -m_padding) : new Vector2(m_padding, 0);
            float curPosition = 0f;
            for (int i = 0; i < m_itemList.Count; ++i)
            {
                m_itemList[i].Index = i;
                m_itemList[i].RectTransform.anchoredPosition = !m_isHorizontal ?
                   new Vector2(m_anchoredPosition.x, curPosition) : new Vector2(curPosition, m_anchoredPosition.y);
                curPosition = m_isHorizontal ?
                   m_itemList[i].RectTransform.anchoredPosition.x + m_itemList[i].RectTransform.rect.width + m_spacing
                   : m_itemList[i].RectTransform.anchoredPosition.y - m_itemList[i].RectTransform.rect.height - m_spacing;
            }
        }
    }

    private void CheckExpandingItemBounds()
    {
        // For m_itemExpansionTime after an expansion, the content is dragged by the amount the
        // expanding item sticks out of the viewport, so it grows into view; the leading edge wins
        // when it sticks out at both ends. Once the timer passes, tracking ends.
        if (Time.unscaledTime > m_expansionTimer)
        {
            m_expandingItem = null;
            m_hasExpandingItem = false;
        }
        else
        {
            RectTransform itemTransform = m_expandingItem.RectTransform;

            if (m_isHorizontal)
            {
                float leftEdge = 0f;
                float rightEdge = m_components.m_viewport.rect.width;
                float itemXMin = itemTransform.rect.xMin * itemTransform.localScale.x
                               + itemTransform.anchoredPosition.x + m_components.m_content.anchoredPosition.x;
                float itemXMax = itemTransform.rect.xMax * itemTransform.localScale.x
                               + itemTransform.anchoredPosition.x + m_components.m_content.anchoredPosition.x;

                if (itemXMin < leftEdge)
                {
                    Drag(leftEdge - itemXMin);
                }
                else if (itemXMax > rightEdge)
                {
                    Drag(rightEdge - itemXMax);
                }
            }
            else
            {
                float bottomEdge = -m_components.m_viewport.rect.height;
                float topEdge = 0f;
                float itemYMin = itemTransform.rect.yMin * itemTransform.localScale.y
                               + itemTransform.anchoredPosition.y + m_components.m_content.anchoredPosition.y;
                float itemYMax = itemTransform.rect.yMax * itemTransform.localScale.y
                               + itemTransform.anchoredPosition.y + m_components.m_content.anchoredPosition.y;

                if (itemYMin < bottomEdge)
                {
                    Drag(bottomEdge - itemYMin);
                }
                else if (itemYMax > topEdge)
                {
                    Drag(topEdge - itemYMax);
                }
            }
        }
    }

    private void OnItemDimensionsChanged(HutchScrollerItem item)
    {
        int itemIndex = -1;
        // The search stops before the last slot so itemIndex + 1 is always valid; a change in the
        // last slot repositions nothing.
        for (int i = 0; i < m_itemCount - 1; ++i)
        {
            if (m_itemList[i] == item)
            {
                itemIndex = i;
                break;
            }
        }

        if (itemIndex >= 0)
        {
            RectTransform itemTransform = item.RectTransform;
            RectTransform nextItemTransform = m_itemList[itemIndex + 1].RectTransform;
            RectTransform oldItemTransform = null;

            // Every item after the changed one is placed end to end using its predecessor's rect
            // size plus spacing.
            if (m_isHorizontal)
            {
                for (int i = itemIndex + 1; i < m_itemCount; ++i)
                {
                    oldItemTransform = m_itemList[i - 1].RectTransform;
                    m_itemList[i].RectTransform.anchoredPosition = new Vector2(oldItemTransform.anchoredPosition.x
                                                                             + oldItemTransform.rect.width + m_spacing,
                                                                               m_anchoredPosition.y);
                }
            }
            else
            {
                for (int i = itemIndex + 1; i < m_itemCount; ++i)
                {
                    oldItemTransform = m_itemList[i - 1].RectTransform;
                    m_itemList[i].RectTransform.anchoredPosition = new Vector2(m_anchoredPosition.x, oldItemTransform.anchoredPosition.y
                                                                                                  - oldItemTransform.rect.height - m_spacing);
                }
            }
        }
    }

    private void OnItemExpaned(HutchScrollerItem item)
    {
        // Collapses every other pooled item unless multiple expansion is allowed, and starts the
        // keep-in-view timer for the expanded one when the expansion time is above 0.
        for (int i = 0; i < m_itemCount; ++i)
        {
            if (m_itemList[i] != item)
            {
                if (!m_advanced.m_allowMultipleExpaned)
                {
                    m_itemList[i].Expand(false);
                }
            }
            else
            {
                if (m_advanced.m_itemExpansionTime > 0f)
                {
                    m_expandingItem = m_itemList[i];
                    m_hasExpandingItem = true;
                    m_expansionTimer = Time.unscaledTime + m_advanced.m_itemExpansionTime;
                }
            }
        }
    }

    private void OnItemSelected(int index)
    {
        // Records the index and deselects every pooled item showing another index; if the item
        // showing that index is not selected, the selection is cleared to -1.
        m_selectedIndex = index;
        for (int i = 0; i < m_itemCount; ++i)
        {
            if (m_itemList[i].Index != index)
            {
                m_itemList[i].Select(false, true);
            }
            else if (!m_itemList[i].IsSelected)
            {
                m_selectedIndex = -1;
            }
        }
    }

    private void CheckMask()
    {
        // Needs all three transforms. Masking moves the content under the mask rect and enables
        // its RectMask2D, or its Mask when there is no RectMask2D; unmasking moves it back under
        // the viewport and disables that component. Nothing happens when the parent already
        // matches.
        if (m_components.m_content != null && m_components.m_maskRect != null && m_components.m_viewport != null)
        {
            if (m_isMasked && m_components.m_content.parent != m_components.m_maskRect
                || !m_isMasked && m_components.m_content.parent == m_components.m_maskRect)
            {
                m_components.m_content.SetParent(!m_isMasked ? m_components.m_viewport : m_components.m_maskRect);
                var rectMask2D = m_components.m_maskRect.GetComponent<RectMask2D>();
                
                if (rectMask2D != null)
                {
                    rectMask2D.enabled = m_isMasked;
                }
                else
                {
                    var mask = m_components.m_maskRect.GetComponent<Mask>();

                    if (mask != null)
                    {
                        mask.enabled = m_isMasked;
                    }
                }
            }
        }
    }

    private IEnumerator SetupNextFrame()
    {
        // Waiting for the end of the frame lets layout components finish sizing the viewport
        // before the pool is measured.
        yield return new WaitForEndOfFrame();
        Setup();
    }

    private IEnumerator RebuildNextFrame()
    {
        // Clearing m_isSetup stops Update and makes the later Setup build from scratch; speed,
        // spring force and expansion state are dropped because they refer to the old layout.
        m_isSetup = false;
        m_expandingItem = null;
        m_hasExpandingItem = false;
        m_scrollSpeed = 0;
        m_elasticForce = 0;

        // Give items a chance to rebuild
        yield return new WaitForEndOfFrame();

        // If we detect the upper viewport size changed we need to recalculate everything.
        Debug.LogWarning("Scroll Rect Dimensions have changed! Destroying and resetting the item list.\n"
            + "This is expensive! Size changes should be done before the Scroll Rect is enabled.");
        // Every pooled object is destroyed and the list emptied before Setup measures the new
        // viewport.
        int itemCount = m_itemList.Count;
        for (int i = 0; i < itemCount; ++i)
        {
            Destroy(m_itemList[0].gameObject);
            m_itemList.RemoveAt(0);
        }

        m_itemList.Clear(); // Make sure Clear is invoked on our list
        Setup();
    }

    /// <summary>
    /// Transforms the scroller works on: the content is moved and parents the items, the viewport
    /// sets the visible length and default hit zone, and the mask rect is the other parent
    /// CheckMask can use.
    /// </summary>
    [Serializable]
    public class ScrollerComponentsBlock
    {
        public RectTransform m_viewport;
        public RectTransform m_maskRect;
        public RectTransform m_content;

        public ScrollerComponentsBlock() { }

        public ScrollerComponentsBlock(RectTransform viewport, RectTransform mask, RectTransform content)
        {
            m_viewport = viewport;
            m_maskRect = mask;
            m_content = content;
        }
    }
    
    /// <summary>
    /// Tuning for UpdateAutoScroll; the teleport threshold is compared with differences of data
    /// indices, so it counts items.
    /// </summary>
    [Serializable]
    public class AutoscrollBlock
    {
        [Range(100, 100000)]
        [Tooltip("This determines how quickly the scroller accelerates and moves towards the target. This forces decreases once we are \"Near\" to the target")]
        public float m_autoscrollForce = 5000f;
        [Range(10, 400)]
        [Tooltip("If we are less than this number of pixels away then we consider ourselves \"Near\" the target.")]
        public float m_autoscrollNearLimit = 100f;
        [Range(0.05f, 1f)]
        [Tooltip("If we are \"Near\" the target then this extra damping force is applied to the scroll speed.")]
        public float m_autoscrollNearDamping = 0.2f;
        [Range(0, 400)]
        [Tooltip("If an autoscroll target is this distance (or greater) from either end of the item buffer then the scroller will snap the focus to that point. Setting this value to zero disables the snapping.")]
        public int m_autoscrollTeleportThresh = 100;
    }

    [Serializable]
    public class ScrollerAdvancedBlock
    {
        public float m_startPosition;
        /// <summary>
        /// When true, a canvas hierarchy change while set up and enabled snaps back to the starting
        /// focus.
        /// </summary>
        public bool m_resetFocusOnEnable;
        /// <summary>
        /// When false, expanding one item collapses every other pooled item.
        /// </summary>
        public bool m_allowMultipleExpaned;
        /// <summary>
        /// Also widens the recycle lines in CheckWrapping and the pool-versus-data check in
        /// CheckBounds.
        /// </summary>
        [Range(1, 10)]
        [Tooltip("This is the number of items drawn outside of the scroll rect on either side. Increasing this number makes the scroller more expensive to draw but gives you more frames to dynamically load content before an item becomes visible. NOTE: You may also want to set a higher item padding if you are using dynamically resized items")]
        public int m_itemBuffer = 1;
        [Range(1, 250)]
        [Tooltip("Once the scroller has been dragged this distance the content canvas group will stop blocking raycasts. This is in order to prevent users from accidentally activating buttons when they try to scroll. Buttons become enabled again when the scroller is released.")]
        public float m_dragDisableThreshold = 40;
        /// <summary>
        /// When set, replaces the viewport for click and wheel hit tests.
        /// </summary>
        public RectTransform m_overrideHitZone;
        public ShortAlignment m_shortAlignment;
        /// <summary>
        /// Behaviour at the ends of non-looped data; forced to Clamped after a Snap until the next
        /// drag or autoscroll.
        /// </summary>
        public ScrollRect.MovementType m_movementType = ScrollRect.MovementType.Elastic;
        /// <summary>
        /// Furthest the content may sit past an end in Elastic mode before it is clamped.
        /// </summary>
        public float m_elasticBuffer = 150;
        /// <summary>
        /// Multiplies the overshoot into the spring speed UpdateForces adds to the movement.
        /// </summary>
        public float m_elasticConstant = 10;
        public bool m_inertia = true;
        /// <summary>
        /// A quarter of this fraction of the speed is removed every frame.
        /// </summary>
        public float m_decelerationRate = 0.135f;
        /// <summary>
        /// Multiplies mouse movement along the scroll axis while dragging.
        /// </summary>
        public float m_scrollSensitivity = 1;
        /// <summary>
        /// Multiplies each wheel tick into a direct content move.
        /// </summary>
        public float m_scrollWheelSensitivity = 20;

        [Tooltip("Enabling this flag will make the startup slightly slower but it can fix common issues caused by Content Size Fitters and other scripts that might change the dimensions of the scroll area on awake.")]
        public bool m_setupAtEndOfFrame = true;
        [Tooltip("This is the amount of time that the scroll rect will auto-scroll to ensure that an expanding item remains fully within the viewport.")]
        public float m_itemExpansionTime = 0.5f;

        /// <summary>
        /// Applied through SelectedIndex in Start when 0 or more.
        /// </summary>
        public int m_selectedIndex = -1;

        public AutoscrollBlock m_autoscroll = new AutoscrollBlock();
    }
}
