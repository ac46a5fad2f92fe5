/*
 * Wraps IMGUI scroll views so that a long-lived GuiScroll keeps the scroll offset between frames
 * and records the sizes of what it shows. Container and FixedContainer each return a disposable
 * container that has already begun the scroll view. Disposing it ends the view and, on Repaint,
 * reports the content, container and visible rectangles back to the GuiScroll. New offsets
 * returned by the scroll view are held as pending and only become Position during a Layout event,
 * so the rest of the frame sees one offset.
 */
using UnityEngine;

public abstract class GuiScrollBaseContainer : System.IDisposable {
    GuiScroll Scroll;
    bool AlwaysShowHorizontal;
    bool AlwaysShowVertical;
    
    protected abstract Rect End();

    public GuiScrollBaseContainer(GuiScroll scroll, Vector2 position) {
        Scroll = scroll;
        Position = position;
    }

    public Vector2 Position { get; private set; }

    /// <summary>
    /// Only Repaint reports rectangles; any other event just closes the view.
    /// </summary>
    public void Dispose() {
        if(Event.current.type != EventType.Repaint) {
            End();
            return;
        }

        // Read before End, so this is the rect of the last control drawn inside the scroll view.
        var lastContentRect = GUILayoutUtility.GetLastRect();

        Scroll.SetLastContentRect(lastContentRect);
        
        var containerRect = End();

        Scroll.SetContainerRect(containerRect);
        
        var visibleRect = containerRect;
        
        // Each forced scrollbar takes ScrollbarSize off the visible area: a 300 by 200 container
        // with both forced leaves 285 by 185.
        if(AlwaysShowHorizontal)
            visibleRect.height -= GuiScroll.ScrollbarSize;
        if(AlwaysShowVertical)
            visibleRect.width -= GuiScroll.ScrollbarSize;
        
        Scroll.SetVisibleRect(visibleRect);
    }

    protected void Begin(bool alwaysShowHorizontal, bool alwaysShowVertical) {
        AlwaysShowHorizontal = alwaysShowHorizontal;
        AlwaysShowVertical = alwaysShowVertical;
    }

    /// <summary>
    /// The view's offset is always returned to the caller, but the container's own Position only
    /// moves during Layout.
    /// </summary>
    protected Vector2 UpdatePosition(Vector2 newPosition) {
        if(Event.current.type == EventType.Layout)
            Position = newPosition;
        return newPosition;
    }
}

public class GuiScrollContainer : GuiScrollBaseContainer {
    System.IDisposable Wrapper;

    public GuiScrollContainer(GuiScroll scroll, Vector2 position, System.IDisposable wrapper) : base(scroll, position) {
        Wrapper = wrapper;
    }

    public Vector2 Begin(bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) {
        base.Begin(alwaysShowHorizontal, alwaysShowVertical);

        return UpdatePosition(
            GUILayout.BeginScrollView(Position, alwaysShowHorizontal, alwaysShowVertical, options)
        );
    }

    /// <summary>
    /// The wrapper was opened before the scroll view began. It is closed only after EndScrollView
    /// and after the view's rect is read, which keeps the groups nested.
    /// </summary>
    protected override Rect End() {
        GUILayout.EndScrollView();

        var rect = GUILayoutUtility.GetLastRect();

        if(Wrapper != null)
            Wrapper.Dispose();

        return rect;
    }
}

public class GuiScrollFixedContainer : GuiScrollBaseContainer {
    Rect ContainerRect;

    public GuiScrollFixedContainer(Rect containerRect, GuiScroll scroll, Vector2 position) : base(scroll, position) {
        ContainerRect = containerRect;
    }

    /// <summary>
    /// contentRect is the scrollable area inside the fixed ContainerRect, which End returns
    /// unchanged.
    /// </summary>
    public Vector2 Begin(Rect contentRect, bool alwaysShowHorizontal, bool alwaysShowVertical) {
        Begin(alwaysShowHorizontal, alwaysShowVertical);

        return UpdatePosition(
            GUI.BeginScrollView(ContainerRect, Position, contentRect, alwaysShowHorizontal, alwaysShowVertical)
        );
    }

    protected override Rect End() {
        GUI.EndScrollView();

        return ContainerRect;
    }
};

public class GuiScroll {
    public const int ScrollbarSize = 15;

    bool DefaultAlwaysShowHorizontal;
    bool DefaultAlwaysShowVertical;

    GUIStyle DefaultStyle;

    /// <summary>
    /// The offset the scroll view last returned; it becomes Position at the next Layout event.
    /// </summary>
    Vector2 PendingPosition;

    public GuiScroll() {
        DefaultStyle = GUIStyle.none;
    }

    public GuiScroll(GuiScrollFlags flags) : this() {
        SetFlags(flags);
    }

    public GuiScroll(GUIStyle style) {
        DefaultStyle = style;
    }

    public GuiScroll(GUIStyle style, GuiScrollFlags flags) : this(style) {
        SetFlags(flags);
    }

    public GuiScroll(Vector2 scrollPos) : this() {
        SetPosition(scrollPos);
    }

    public GuiScroll(Vector2 scrollPos, GuiScrollFlags flags) : this(scrollPos) {
        SetFlags(flags);
    }

    public Vector2 Position { get; private set; }
    public Rect ContainerRect { get; private set; }
    public Rect VisibleRect { get; private set; }
    public Rect LastContentRect { get; private set; }

    /// <summary>
    /// Recomputed on every Layout-time GetPosition call, so it only tells whether the latest such
    /// call moved Position.
    /// </summary>
    public bool Scrolled { get; private set; }

    public GuiScrollContainer Container(bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) {
        return Container(DefaultStyle, alwaysShowHorizontal, alwaysShowVertical, options);
    }

    public GuiScrollContainer Container(params GUILayoutOption[] options) {
        return Container(DefaultStyle, DefaultAlwaysShowHorizontal, DefaultAlwaysShowVertical, options);
    }

    /// <summary>
    /// width and height size the content from the origin. Null flags fall back to the defaults
    /// taken from the constructor flags.
    /// </summary>
    public GuiScrollFixedContainer FixedContainer(Rect containerRect, int width, int height, bool? alwaysShowHorizontal = null, bool? alwaysShowVertical = null) {
        var container = new GuiScrollFixedContainer(containerRect, this, GetPosition());

        var dimensions = new Rect(0, 0, width, height);

        bool hor = alwaysShowHorizontal ?? DefaultAlwaysShowHorizontal;
        bool ver = alwaysShowVertical ?? DefaultAlwaysShowVertical;

        UpdatePosition(container.Begin(dimensions, hor, ver));

        return container;
    }

    public void SetPosition(Vector2 position) {
        // Setting both values means the next Layout finds no pending change.
        Position = PendingPosition = position;
    }

    public void SetContainerRect(Rect rect) {
        ContainerRect = rect;
    }

    public void SetVisibleRect(Rect rect) {
        VisibleRect = rect;
    }

    public void SetLastContentRect(Rect rect) {
        LastContentRect = rect;
    }

    void SetFlags(GuiScrollFlags flags) {
        DefaultAlwaysShowHorizontal = (flags & GuiScrollFlags.AlwaysShowHorizontal) != 0;
        DefaultAlwaysShowVertical = (flags & GuiScrollFlags.AlwaysShowVertical) != 0;
    }

    GuiScrollContainer Container(GUIStyle style, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) {
        // Any style other than GUIStyle.none opens a styled vertical group around the scroll view,
        // and the container closes it on Dispose.
        var vertical = (style != GUIStyle.none) ? new GuiVertical(style) : null;
        var container = new GuiScrollContainer(this, GetPosition(), vertical);

        UpdatePosition(container.Begin(alwaysShowHorizontal, alwaysShowVertical, options));

        return container;
    }

    // Sets Position to the latest PendingPosition and returns same
    Vector2 GetPosition() {
        if(Event.current.type == EventType.Layout) {
            Scrolled = (Position != PendingPosition);
            Position = PendingPosition;
        }
        return Position ;
    }

    // Updates the PendingPosition to the new value
    void UpdatePosition(Vector2 position) {
        // Example: Position is (0,0) and a wheel event returns (0,40). Pending becomes (0,40), and
        // Position follows at the next Layout.
        if(position != Position)
            PendingPosition = position;

        GetPosition();
    }
}
