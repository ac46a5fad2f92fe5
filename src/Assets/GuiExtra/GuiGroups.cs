/*
 * Disposable layout scopes for IMGUI. Constructing a GuiArea, GuiHorizontal or GuiVertical opens
 * the matching GUILayout group, and disposing it closes the group, so a using block pairs every
 * Begin with its End. GuiGroup holds the shared state and picks which Begin overload to call from
 * whether a style and content were given. It also pads with flexible space to align the children.
 * Because it inherits GuiEnable, it narrows GUI.enabled for its lifetime, and Dispose unwinds
 * alignment, group and enable state in reverse order.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public abstract class GuiGroup : GuiEnable {
    static int Depth;

    protected GUIContent Content;
    protected GUIStyle Style;
    GuiAlign Align;
    GUILayoutOption[] Options;
    /// <summary>
    /// Set by Start; a second Start throws, so a group is never begun twice.
    /// </summary>
    bool Started;

    protected abstract void StartGroup(params GUILayoutOption[] options);
    protected abstract void StartGroup(GUIStyle style, params GUILayoutOption[] options);
    /// <summary>
    /// Each subclass maps these to its own GUILayout Begin and End calls; Start chooses one of the
    /// three Begin forms.
    /// </summary>
    protected abstract void StartGroup(GUIContent content, GUIStyle style, params GUILayoutOption[] options);
    protected abstract void EndGroup();
    
    /// <summary>
    /// The GuiEnable base constructor has already ANDed enable into GUI.enabled before any group is
    /// begun.
    /// </summary>
    public GuiGroup(GuiAlign align, bool enable, params GUILayoutOption[] options) : base(enable) {
        Align = align;
        Options = options;
    }

    public GuiGroup(GuiAlign align, bool enable, GUIStyle style, params GUILayoutOption[] options) : this(align, enable, options) {
        Style = style;
    }

    public GuiGroup(GuiAlign align, bool enable, string text, GUIStyle style, params GUILayoutOption[] options) : this(align, enable, style, options) {
        Content = new GUIContent(text);
    }

    public GuiGroup(GuiAlign align, bool enable, Texture image, GUIStyle style, params GUILayoutOption[] options) : this(align, enable, style, options) {
        Content = new GUIContent(image);
    }

    public GuiGroup(GuiAlign align, bool enable, GUIContent content, GUIStyle style, params GUILayoutOption[] options) : this(align, enable, style, options) {
        Content = content;
    }

    /// <summary>
    /// Called by the most-derived constructor, not the base one. StartGroup overrides such as
    /// GuiArea's read fields that are only assigned after the base constructor returns.
    /// </summary>
    protected void Start() {
        if(Started)
            throw new System.Exception("Start() called again!");
        Started = true;

        // Content is only used when a style is also given. With a null style the options-only
        // overload runs and any content is dropped.
        if(Style == null)
            StartGroup(Options);
        else if(Content == null)
            StartGroup(Style, Options);
        else
            StartGroup(Content, Style, Options);

        // Leading flexible space goes in after the group opens, so it lands before the caller's
        // controls.
        StartAlignment();
    }

    /// <summary>
    /// Runs Start in reverse: trailing space, then the group end, then the GUI.enabled restore.
    /// Nested using blocks dispose inner groups first, which keeps Begin and End calls paired.
    /// </summary>
    public override void Dispose() {
        EndAlignment();
        EndGroup();
        base.Dispose();
    }

    /// <summary>
    /// Right, Bottom and Centre push the children toward the far edge with space before them.
    /// Centre also gets trailing space in EndAlignment, splitting the spare room between both
    /// sides. None adds no space at all.
    /// </summary>
    void StartAlignment() {
        if(Align == GuiAlign.Right || Align == GuiAlign.Bottom || Align == GuiAlign.Centre) {
            GUILayout.FlexibleSpace();
        }
    }

    void EndAlignment() {
        if(Align == GuiAlign.Left || Align == GuiAlign.Top || Align == GuiAlign.Centre) {
            GUILayout.FlexibleSpace();
        }
    }
}

/// <summary>
/// Places a GUILayout area at a fixed screen rectangle; the layout options are not passed on to
/// BeginArea.
/// </summary>
public class GuiArea : GuiGroup {
    Rect Area;

    public GuiArea(Rect area) : this(area, GuiAlign.None, true, (GUIContent)null, (GUIStyle)null) {}
    public GuiArea(Rect area, GuiAlign align) : this(area, align, true, (GUIContent)null, (GUIStyle)null) {}
    public GuiArea(Rect area, bool enable) : this(area, GuiAlign.None, enable, (GUIContent)null, (GUIStyle)null) {}
    public GuiArea(Rect area, GuiAlign align, bool enable) : this(area, align, enable, (GUIContent)null, (GUIStyle)null) {}

    public GuiArea(Rect area, GUIStyle style) : this(area, GuiAlign.None, true, (GUIContent)null, style)  {}
    public GuiArea(Rect area, GuiAlign align, GUIStyle style) : this(area, align, true, (GUIContent)null, style) {}
    public GuiArea(Rect area, bool enable, GUIStyle style) : this(area, GuiAlign.None, enable, (GUIContent)null, style) {}

    public GuiArea(Rect area, string text, GUIStyle style) : this(area, GuiAlign.None, true, new GUIContent(text), style) {}
    public GuiArea(Rect area, Texture texture, GUIStyle style) : this(area, GuiAlign.None, true, new GUIContent(texture), style) {}

    /// <summary>
    /// Start runs only once Area is set, since every StartGroup override here reads it.
    /// </summary>
    public GuiArea(Rect area, GuiAlign align, bool enable, GUIContent content, GUIStyle style) : base(align, enable, content, style) {
        Area = area;
        Start();
    }

    protected override void StartGroup(params GUILayoutOption[] options) {
        GUILayout.BeginArea(Area);
    }

    protected override void StartGroup(GUIStyle style, params GUILayoutOption[] options) {
        GUILayout.BeginArea(Area, style);
    }

    protected override void StartGroup(GUIContent content, GUIStyle style, params GUILayoutOption[] options) {
        GUILayout.BeginArea(Area, content, style);
    }

    /// <summary>
    /// Closes the area opened by whichever of the three StartGroup forms ran.
    /// </summary>
    protected override void EndGroup() {
        GUILayout.EndArea();
    }
}

public class GuiHorizontal : GuiGroup {
    public GuiHorizontal(params GUILayoutOption[] options) : this(GuiAlign.None, true, (GUIContent)null, (GUIStyle)null, options) {}
    public GuiHorizontal(GuiAlign align, params GUILayoutOption[] options) : this(align, true, (GUIContent)null, (GUIStyle)null, options) {}
    public GuiHorizontal(bool enable, params GUILayoutOption[] options) : this(GuiAlign.None, enable, (GUIContent)null, (GUIStyle)null, options) {}
    public GuiHorizontal(GuiAlign align, bool enable, params GUILayoutOption[] options) : this(align, enable, (GUIContent)null, (GUIStyle)null, options) {}
    public GuiHorizontal(GUIStyle style, params GUILayoutOption[] options) : this(GuiAlign.None, true, (GUIContent)null, style, options) {}
    public GuiHorizontal(GuiAlign align, GUIStyle style, params GUILayoutOption[] options) : this(align, true, (GUIContent)null, style, options) {}
    public GuiHorizontal(bool enable, GUIStyle style, params GUILayoutOption[] options) : this(GuiAlign.None, enable, (GUIContent)null, style, options) {}

    public GuiHorizontal(string text, GUIStyle style, params GUILayoutOption[] options) : this(GuiAlign.None, true, new GUIContent(text), style, options) {}
    public GuiHorizontal(Texture texture, GUIStyle style, params GUILayoutOption[] options) : this(GuiAlign.None, true, new GUIContent(texture), style, options) {}

    /// <summary>
    /// Every public constructor ends up here and begins the group at once.
    /// </summary>
    public GuiHorizontal(GuiAlign align, bool enable, GUIContent content, GUIStyle style, params GUILayoutOption[] options) : base(align, enable, content, style, options) {
        Start();
    }

    /// <summary>
    /// Does not call Start, so a subclass can set its own fields first and then call Start itself.
    /// derived only tells this overload apart, and no content is set.
    /// </summary>
    protected GuiHorizontal(bool derived, GuiAlign align, bool enable, GUIStyle style, params GUILayoutOption[] options) : base(align, enable, style, options) {}

    protected override void StartGroup(params GUILayoutOption[] options) {
        GUILayout.BeginHorizontal(options);
    }

    protected override void StartGroup(GUIStyle style, params GUILayoutOption[] options) {
        GUILayout.BeginHorizontal(style, options);
    }

    protected override void StartGroup(GUIContent content, GUIStyle style, params GUILayoutOption[] options) {
        GUILayout.BeginHorizontal(content, style, options);
    }

    protected override void EndGroup() {
        GUILayout.EndHorizontal();
    }
}

/// <summary>
/// Same shape as GuiHorizontal, but opens a vertical group.
/// </summary>
public class GuiVertical : GuiGroup {
    public GuiVertical(params GUILayoutOption[] options) : this(GuiAlign.None, true, (GUIContent)null, (GUIStyle)null, options) {}
    public GuiVertical(GuiAlign align, params GUILayoutOption[] options) : this(align, true, (GUIContent)null, (GUIStyle)null, options) {}
    public GuiVertical(bool enable, params GUILayoutOption[] options) : this(GuiAlign.None, enable, (GUIContent)null, (GUIStyle)null, options) {}
    public GuiVertical(GuiAlign align, bool enable, params GUILayoutOption[] options) : this(align, enable, (GUIContent)null, (GUIStyle)null, options) {}
    public GuiVertical(GUIStyle style, params GUILayoutOption[] options) : this(GuiAlign.None, true, (GUIContent)null, style, options) {}
    public GuiVertical(GuiAlign align, GUIStyle style, params GUILayoutOption[] options) : this(align, true, (GUIContent)null, style, options) {}
    public GuiVertical(bool enable, GUIStyle style, params GUILayoutOption[] options) : this(GuiAlign.None, enable, (GUIContent)null, style, options) {}

    public GuiVertical(string text, GUIStyle style, params GUILayoutOption[] options) : this(GuiAlign.None, true, new GUIContent(text), style, options) {}
    public GuiVertical(Texture texture, GUIStyle style, params GUILayoutOption[] options) : this(GuiAlign.None, true, new GUIContent(texture), style, options) {}

    /// <summary>
    /// Every public constructor ends up here and begins the vertical group at once.
    /// </summary>
    public GuiVertical(GuiAlign align, bool enable, GUIContent content, GUIStyle style, params GUILayoutOption[] options) : base(align, enable, content, style, options) {
        Start();
    }

    protected override void StartGroup(params GUILayoutOption[] options) {
        GUILayout.BeginVertical(options);
    }

    protected override void StartGroup(GUIStyle style, params GUILayoutOption[] options) {
        GUILayout.BeginVertical(style, options);
    }

    protected override void StartGroup(GUIContent content, GUIStyle style, params GUILayoutOption[] options) {
        GUILayout.BeginVertical(content, style, options);
    }

    protected override void EndGroup() {
        GUILayout.EndVertical();
    }
}
