using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[PersistentResource("DebugPanelSettings")]
[PersistSubPath("Debug Panel")]
public class DebugPanel : PersistentSingleton<DebugPanel, DebugPanelSettings>
{
    private LocalSettings Settings = new LocalSettings(new string[] {"DebugPanel"});
    private PanelState State = new PanelState();
    private List<DebugSection> DebugSections = new List<DebugSection>();

    public static readonly Vector2 ReferenceResolution = new Vector2(1920, 1080);

    private const float FindInstancesUpdate = 0.5f;
    public delegate void OnDebugVisiblityChanged(bool isDebugVisible);

    public static event OnDebugVisiblityChanged VisibilityChanged;

    #region Section
    public class DebugSection
    {
        public string Name;
        public Func<KeyValuePair<string, bool>> GetInfo;
        public Action FindInstancesAction;
        public string OnOpenDescription;
        public Action OnOpen;
        public Action Render;
        public string OnCloseDescription;
        public Action OnClose;

        public DebugSection()
        {
        }

        public DebugSection(string name, Action render)
        {
            Name = name;
            GetInfo = () => new KeyValuePair<string, bool>("local", true);
            FindInstancesAction = null;
            OnOpen = null;
            Render = render;
            OnClose = null;
        }

        public void FindInstances()
        {
            if (FindInstancesAction != null)
            {
                FindInstancesAction();
            }
        }
    }
    #endregion

    public class PanelState
    {
        public List<WeakReference> OpenSections = new List<WeakReference>();
        public List<WeakReference> PinnedSections = new List<WeakReference>();
    }

    public int ScreenWidth { get; private set; }
    public int ScreenHeight { get; private set; }
    public float ScreenRatio { get; private set; }

    public static float ContentWidth { get; private set; }
    private float OldTimeScale = 1;

    private bool IsVisible;

    private List<string> PinnedSectionNames;

    private bool Dragging;
    private Rect PinnedArea;

    private GameObject OpenButton;
    private EventBlocker Blocker;
    private Dictionary<DebugSection, EventBlocker.Region> BlockedRegions;
    private float LastFindInstances;
    private EventBlocker.Region BlockedVerticalScrollbar;
    private EventBlocker.Region BlockedHorizontalScrollbar;

    private GuiScroll FullScroller = new GuiScroll();
    private GuiScroll PinnedScroller = new GuiScroll();

    public static GUIStyle TopOpenButtonStyle { get; private set; }
    public static GUIStyle OpenButtonStyle { get; private set; }
    public static GUIStyle CloseButtonStyle { get; private set; }
    public static GUIStyle BackgroundStyle { get; private set; }
    public static GUIStyle TitleStyle { get; private set; }
    public static GUIStyle BoxStyle { get; private set; }

    public const int MinScreenWidth = 512;
    public const int MaxScreenWidth = 2048;
    public const int MinScreenHeight = 288;
    public const int MaxScreenHeight = 1536;
    
    private enum eDisplayMode
    {
        Closed,
        ShowingPinned,
        Opening,
        ShowingAll,
        Closing,
    }
    
    private eDisplayMode DisplayMode;
    private float TransitionScale;
    private const Topic LogTopic = Topic.DebugPanel;

    private void Start()
    {
        if (Data.DebugSkin != null)
        {
            TopOpenButtonStyle = Data.DebugSkin.customStyles[0];
            OpenButtonStyle = Data.DebugSkin.customStyles[1];
            CloseButtonStyle = Data.DebugSkin.customStyles[2];
            BackgroundStyle = Data.DebugSkin.customStyles[3];
            TitleStyle = Data.DebugSkin.customStyles[4];
            BoxStyle = Data.DebugSkin.customStyles[5];
        }

        ScreenWidth = LoadScreenWidth(Screen.width);
        PinnedSectionNames = LoadPinnedSections();

        OpenButton = CreateOpenButton();

        Blocker = EventBlocker.Create(transform);
        BlockedRegions = new Dictionary<DebugSection, EventBlocker.Region>();

        enabled = false;
#if !DEBUG_PANEL
        Destroy(gameObject);
#endif
    }

    private GameObject CreateOpenButton()
    {
        var canvasRect = TransformExtensions.AddUiChild(transform, "Canvas");
        var canvas = canvasRect.AddOverlayCanvas(ReferenceResolution, true);
        canvas.sortingOrder = 100;
        var size = new Vector2(300, 100);
        var pivot = new Vector2(Data.XPosition, 1);
        var buttonRect = canvasRect.AddChild("Open Button", size, pivot);

        var button = buttonRect.AddComponent<Button>();
        button.onClick.AddListener(Activate);

        var image = buttonRect.AddComponent<Image>();

        if (Data.DebugButtonBeVisible)
        {
            image.color = new Color(1f, 1f, 1f, .5f);

            var textRect = buttonRect.AddChild("Text");
            textRect.AddText("Open Debug", 48, new Color(0f, 0f, 0f, 0.75f), TextAnchor.MiddleCenter);
        }
        else
        {
            image.color = Color.clear;
        }

        return button.gameObject;
    }

    private void Activate()
    {
        enabled = true;
        OpenButton.SetActive(false);
        Blocker.gameObject.SetActive(true);

        // If there are pinned sections...
        if (SingletonBehaviour<DebugPanel>.Instance.State.PinnedSections.Count > 0)
        {
            SetMode(eDisplayMode.ShowingPinned);
        }
        else
        {
            Open();
        }
    }

    private void Deactivate()
    {
        SetMode(eDisplayMode.Closed);
        Blocker.gameObject.SetActive(false);
        OpenButton.SetActive(true);
        enabled = false;
    }
    
    [Conditional("DEBUG_PANEL")]
    public static void RegisterSection(DebugSection section)
    {
        SingletonBehaviour<DebugPanel>.Instance.AddSection(section);
    }

	[Conditional("DEBUG_PANEL")]
	public static void UnregisterSection(string sName)
	{
		DebugSection matchingSection = SingletonBehaviour<DebugPanel>.Instance.DebugSections.FirstOrDefault(x => x.Name == sName);
		if (matchingSection != null)
		{
			int idx = SingletonBehaviour<DebugPanel>.Instance.DebugSections.IndexOf(matchingSection);
			SingletonBehaviour<DebugPanel>.Instance.DebugSections.RemoveAt(idx);
			var instance = SingletonBehaviour<DebugPanel>.Instance;
			instance.State.OpenSections.RemoveAll(x => x.Target == matchingSection);
			instance.State.PinnedSections.RemoveAll(x => x.Target == matchingSection);
			instance.RemoveBlockedRegion(matchingSection);
		}
	}

	[Conditional("DEBUG_PANEL")]
	public static void Open()
	{
		if (!SingletonBehaviour<DebugPanel>.Instance.IsVisible)
		{
            SingletonBehaviour<DebugPanel>.Instance.SetMode(eDisplayMode.Opening);
            SingletonBehaviour<DebugPanel>.Instance.StartedOpening();
		}
	}

	[Conditional("DEBUG_PANEL")]
	public static void Close()
	{
		if (SingletonBehaviour<DebugPanel>.Instance.IsVisible)
		{
            SingletonBehaviour<DebugPanel>.Instance.SetMode(eDisplayMode.Closing);
		}
	}

    private void StartedOpening()
    {
        IsVisible = true;

        // Pause game...
        if (Data.PauseWhenOpen)
        {
            OldTimeScale = Time.timeScale;
            Time.timeScale = 0;
        }

        // Find instances...
        foreach (var section in DebugSections)
        {
            section.FindInstances();
        }

        // Open sections (and call action, ignoring pinned sections)...
        var pinnedSectionNames = PinnedSectionNames;
        var panelState = State;
        foreach (var section in panelState.OpenSections)
        {
            if (section.IsAlive)
            {
                var debugSection = (DebugSection)section.Target;
                if (!pinnedSectionNames.Contains(debugSection.Name))
                {
                    Invoke(debugSection.OnOpen, debugSection.OnOpenDescription);
                }
            }
        }

        // Notify of visibility change...
        if (VisibilityChanged != null)
        {
            VisibilityChanged(IsVisible);
        }
    }

    private void FinishedClosing()
    {
        IsVisible = false;
        if (Data.PauseWhenOpen)
        {
            Time.timeScale = SingletonBehaviour<DebugPanel>.Instance.OldTimeScale;
        }

        // Open sections (and call action, ignoring pinned sections)...
        var pinnedSectionNames = PinnedSectionNames;
        var panelState = State;
        foreach (var section in panelState.OpenSections)
        {
            if (section.IsAlive)
            {
                var debugSection = (DebugSection)section.Target;
                if (!pinnedSectionNames.Contains(debugSection.Name))
                {
                    Invoke(debugSection.OnClose, debugSection.OnCloseDescription);
                }
            }
        }

        // Notify of visibility change...
        if (VisibilityChanged != null)
        {
            VisibilityChanged(IsVisible);
        }
    }

    [Conditional("DEBUG_PANEL")]
    public void RenderDebugPanelSections(PanelState panelState, bool showPinned = false)
    {
        int openIndex = 0;
        int pinnedIndex = 0;

        bool resizeVertical = false;
        bool resizeHorizontal = false;

        foreach (var section in DebugSections)
        {
            // Determine current section state...
            var isOpen = false;
            if (openIndex < panelState.OpenSections.Count)
            {
                var state = panelState.OpenSections[openIndex];
                if (state.IsAlive && state.Target == section)
                {
                    isOpen = true;
                    ++openIndex;
                }
            }

            var wasPinned = false;
            if (pinnedIndex < panelState.PinnedSections.Count)
            {
                var state = panelState.PinnedSections[pinnedIndex];
                if (state.IsAlive && state.Target == section)
                {
                    wasPinned = true;
                    ++pinnedIndex;
                }
            }

            // Filter pinned/unpinned...
            if (showPinned && !wasPinned)
            {
                continue;
            }

            var info = section.GetInfo();
            var title = "{0} - {1}".Args(section.Name, info.Key);
            var endPinned = wasPinned;

            Rect endRect;
            endRect = new Rect();

            // Open
            if (isOpen)
            {
                using (new GuiVertical(CloseButtonStyle))
                {
                    var render = true;
                    using (new GuiHorizontal())
                    {
                        // Close button...
                        if (GUILayout.Button(title, TitleStyle))
                        {
                            --openIndex;
                            panelState.OpenSections.RemoveAt(openIndex);

                            Info("Closing section {0}", section.Name.Quote());

                            // On Close...
                            Invoke(section.OnClose, section.OnCloseDescription);

                            render = false;
                        }

                        GUILayout.FlexibleSpace();

                        endPinned = GUILayout.Toggle(wasPinned, "Pin");
                    }

                    if (render)
                    {
                        using (new GuiHorizontal())
                        {
                            // Indent
                            GUILayout.Space(Data.IndentSize);

                            using (new GuiVertical())
                            {
                                // Render...
                                section.Render();
                            }
                        }
                    }
                }

                endRect = GUILayoutUtility.GetLastRect();
            }
            // Closed
            else
            {
                using (new GuiHorizontal())
                {
                    // Right alignment...
                    if (showPinned && DebugPanelOptions.HorizontalAlignment != HorizontalAlignment.Left)
                    {
                        GUILayout.FlexibleSpace();
                    }

                    // Button...
                    using (new GuiEnable(info.Value))
                    {
                        if (GUILayout.Button(title, OpenButtonStyle, GUILayout.ExpandWidth(false)))
                        {
                            // Open this...
                            panelState.OpenSections.Insert(openIndex, new WeakReference(section));
                            ++openIndex;

                            Info("Opening section {0}", section.Name.Quote());

                            // On Open...
                            Invoke(section.OnOpen, section.OnOpenDescription);
                        }

                        endRect = GUILayoutUtility.GetLastRect();
                    }

                    // Pinning toggle...
                    using (new GuiHorizontal(BoxStyle))
                    {
                        endPinned = GUILayout.Toggle(wasPinned, "Pin");
                    }

                    endRect = endRect.Extend(GUILayoutUtility.GetLastRect());

                    // Left alignment...
                    if (!showPinned || DebugPanelOptions.HorizontalAlignment != HorizontalAlignment.Right)
                    {
                        GUILayout.FlexibleSpace();
                    }
                }
            }

            // Update pinned area
            if (showPinned)
            {
                if (endPinned && Event.current.type == EventType.Repaint)
                {
                    // Remove offset...
                    var pinnedAreaScrollPosition = PinnedScroller.Position;
                    endRect = endRect.Offset(PinnedArea.x - pinnedAreaScrollPosition.x, PinnedArea.y - pinnedAreaScrollPosition.y);
                    var pinnedHotspot = endRect.Clip(PinnedArea);

                    if (!Mathf.Approximately(pinnedHotspot.height, endRect.height))
                    {
                        resizeVertical = true;
                    }

                    if (!Mathf.Approximately(pinnedHotspot.width, endRect.width))
                    {
                        resizeHorizontal = true;
                    }

                    EventBlocker.Region region;
                    if (!BlockedRegions.TryGetValue(section, out region))
                    {
                        BlockedRegions[section] = region = Blocker.AddRegion();
                    }

                    region.SetPosition(pinnedHotspot.Scale(ScreenRatio));
                }
            }

            // Update pinned list
            if (wasPinned != endPinned)
            {
                if (endPinned)
                {
                    // Add...
                    panelState.PinnedSections.Insert(pinnedIndex, new WeakReference(section));
                    ++pinnedIndex;
                }
                else
                {
                    // Remove...
                    --pinnedIndex;

                    panelState.PinnedSections.RemoveAt(pinnedIndex);

                    RemoveBlockedRegion(section);
                }

                SavePinnedSections();
            }
        }

        if (Event.current.type == EventType.Repaint)
        {
            var skin = Data.DebugSkin;

            var vsWidth = skin.verticalScrollbar.fixedWidth;
            var hsHeight = skin.horizontalScrollbar.fixedHeight;

            if (resizeVertical)
            {
                if (BlockedVerticalScrollbar == null)
                {
                    BlockedVerticalScrollbar = Blocker.AddRegion();
                }

                var x = PinnedArea.x + PinnedArea.width - vsWidth;
                var h = PinnedArea.height - (resizeHorizontal ? hsHeight : 0f);

                var resized = new Rect(x, PinnedArea.y, vsWidth, h);
                BlockedVerticalScrollbar.SetPosition(resized.Scale(ScreenRatio));
            }
            else
            {
                Blocker.RemoveRegion(BlockedVerticalScrollbar);
                BlockedVerticalScrollbar = null;
            }

            if (resizeHorizontal)
            {
                if (BlockedHorizontalScrollbar == null)
                {
                    BlockedHorizontalScrollbar = Blocker.AddRegion();
                }

                var y = PinnedArea.y + PinnedArea.height - hsHeight;
                var w = PinnedArea.width - (resizeVertical ? vsWidth : 0f);

                var resized = new Rect(PinnedArea.x, y, w, hsHeight);
                BlockedHorizontalScrollbar.SetPosition(resized.Scale(ScreenRatio));
            }
            else
            {
                Blocker.RemoveRegion(BlockedHorizontalScrollbar);
                BlockedHorizontalScrollbar = null;
            }
        }
    }
    
    private void SetMode(eDisplayMode mode)
    {
        Info("Switching mode to {0}", mode);
        DisplayMode = mode;
    }

    private void AddSection(DebugSection section)
    {
        DebugSections.Add(section);
        DebugSections.SortOn(x => x.Name);

        if (PinnedSectionNames != null && PinnedSectionNames.Contains(section.Name))
        {
            section.FindInstances();

            State.PinnedSections.Add(new WeakReference(section));
            State.PinnedSections.SortOn(x => (x.Target as DebugSection).Name);
        }
    }

    private void Invoke(Action action, string description)
    {
        if (action != null)
        {
            Info("Calling {0}...", description);
            action();
        }
    }

    private Rect DisplayDebugPanel(float screenWidth, float screenHeight)
    {
        var topHeight = Data.ButtonSize.y;
        var area = new Rect(0f, topHeight, screenWidth, Mathf.Max((screenHeight - topHeight) * TransitionScale, 1f));

        using (new GuiArea(area, BackgroundStyle))
        {
            if (DebugSections.Count > 0)
            {
                using (FullScroller.Container())
                {
                    RenderDebugPanelSections(State);
                }
            }
        }

        return area;
    }

    private Rect DisplayPinnedPanels(float screenWidth, float screenHeight)
    {
        if (State.PinnedSections.Count <= 0)
        {
            return new Rect();
        }

        // size & position...
        var topHeight = Data.ButtonSize.y;
        var w = Mathf.Min(screenWidth, DebugPanelOptions.WidthLimit);
        var h = Mathf.Min(screenHeight - topHeight, DebugPanelOptions.HeightLimit);
        var x = (screenWidth - w) * DebugPanelOptions.HorizontalPosition;
        var y = topHeight + (screenHeight - h - topHeight) * DebugPanelOptions.VerticalPosition;

        PinnedArea = new Rect(x, y, w, h);

        // Area & Background...
        var backgroundStyle = DebugPanelOptions.ShowBackground ? BackgroundStyle : GUIStyle.none;

        // Check for instances every now and then...
        LastFindInstances += Time.deltaTime;

        if (LastFindInstances >= FindInstancesUpdate && Event.current.type == EventType.Layout)
        {
            foreach (var pinned in State.PinnedSections)
            {
                if (pinned.IsAlive)
                {
                    (pinned.Target as DebugSection).FindInstances();
                }
            }

            LastFindInstances = 0f;
        }

        using (new GuiArea(PinnedArea, backgroundStyle))
        {
            using (PinnedScroller.Container())
            {
                if (DebugPanelOptions.VerticalAlignment != VerticalAlignment.Top)
                {
                    GUILayout.FlexibleSpace();
                }

                RenderDebugPanelSections(State, true);

                if (DebugPanelOptions.VerticalAlignment != VerticalAlignment.Bottom)
                {
                    GUILayout.FlexibleSpace();
                }
            }
        }

        return PinnedArea;
    }

    private void OnGUI()
    {
        var opacity = Mathf.Clamp(DebugPanelOptions.Opacity, 0.1f, 1f);

        using (new GuiColour(new Color(1f, 1f, 1f, opacity)))
        {
            RenderOnGUI();
        }
    }

    [Conditional("DEBUG_PANEL")]
    private void RenderOnGUI()
    {
        ScreenRatio = (float)Screen.width / ScreenWidth;
        ScreenHeight = (int)(Screen.height / ScreenRatio);

        var prev = GUI.matrix;
	    GUI.matrix *= Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one * ScreenRatio);
        GUI.skin = Data.DebugSkin;

        ContentWidth = ScreenWidth - Data.IndentSize * 2f - GUI.skin.verticalScrollbar.fixedWidth - DebugPanel.BackgroundStyle.padding.left - DebugPanel.BackgroundStyle.padding.right - DebugPanel.CloseButtonStyle.padding.left - DebugPanel.CloseButtonStyle.padding.right - 20f;

        // Pivot point for the "close button" when pinned panel are displayed...
        var pivotCloseButton = new Rect(ScreenWidth * Data.XPosition - Data.ButtonSize.x / 2f, 0f, Data.ButtonSize.x, Data.ButtonSize.y);
        
        Rect panelArea;
        panelArea = new Rect();

        switch (DisplayMode)
        {
            case eDisplayMode.Closed:
                {
                    Debug.LogWarning("Urrr, we should be disabled!");
                }
                break;

            case eDisplayMode.ShowingPinned:
                {
                    // Pinned section only...
                    panelArea = DisplayPinnedPanels(ScreenWidth, ScreenHeight);

                    // Position the close button to the right of the open button...
                    var distance = Data.ButtonSize.x / 2f;

                    var openButtonPos = pivotCloseButton;
                    openButtonPos.x -= distance;
                    DrawOpenButton(openButtonPos);

                    var closeButtonPos = pivotCloseButton;
                    closeButtonPos.x += distance;
                    DrawCloseButton(closeButtonPos);
                }
                break;

            case eDisplayMode.Opening:
                {
                    panelArea = DisplayDebugPanel(ScreenWidth, ScreenHeight);
                    DrawSizeButtons();
                    DrawCloseButton(pivotCloseButton);

                    // Grow the panel...
                    if (Event.current.type == EventType.Repaint)
                    {
                        TransitionScale = Mathf.Clamp01(TransitionScale + Time.unscaledDeltaTime * Data.TransitionSpeed);
                        if (TransitionScale == 1f)
                        {
                            SetMode(eDisplayMode.ShowingAll);
                        }
                    }
                }
                break;

            case eDisplayMode.ShowingAll:
                {
                    panelArea = DisplayDebugPanel(ScreenWidth, ScreenHeight);
                    DrawSizeButtons();
                    DrawCloseButton(pivotCloseButton);
                }
                break;

            case eDisplayMode.Closing:
                {
                    panelArea = DisplayDebugPanel(ScreenWidth, ScreenHeight);
                    DrawSizeButtons();

                    // Shrink the panel...
                    if (Event.current.type == EventType.Repaint)
                    {
                        TransitionScale = Mathf.Clamp01(TransitionScale - Time.unscaledDeltaTime * Data.TransitionSpeed);
                        if (TransitionScale == 0f)
                        {
                            FinishedClosing();

                            if (State.PinnedSections.Count > 0)
                            {
                                SetMode(eDisplayMode.ShowingPinned);
                            }
                            else
                            {
                                Deactivate();
                            }
                        }
                    }
                }
                break;
        }

        GUI.matrix = prev;

        // Drag...
        var guiEvent = Event.current;

        if (guiEvent.button == 0)
        {
            HandleDrag(guiEvent, panelArea);
        }
    }

    private void DrawOpenButton(Rect rect)
    {
        if (GUI.Button(rect, "Open Debug", OpenButtonStyle))
        {
            Open();
        }
    }

	private void DrawCloseButton(Rect rect)
	{
		if (GUI.Button(rect, "Close Debug", CloseButtonStyle))
		{
			if (DisplayMode == eDisplayMode.ShowingPinned)
			{
			    Deactivate();
			}
			else
			{
				Close();
			}
		}
	}

	private void DrawSizeButtons()
	{
		var rectLeft = new Rect(0f, 0f, Data.ButtonSize.x, Data.ButtonSize.y);
		var rectMid = new Rect(Data.ButtonSize.x, 0f, Data.ButtonSize.x, Data.ButtonSize.y);
		var rectRight = new Rect(ScreenWidth - Data.ButtonSize.x, 0f, Data.ButtonSize.x, Data.ButtonSize.y);

		if (GUI.Button(rectLeft, "Chunkier"))
		{
			ScreenWidth = Mathf.Max((ScreenWidth * 3) / 4, MinScreenWidth);
			SaveScreenWidth();
		}

		if (GUI.Button(rectMid, "Reset"))
		{
			ScreenWidth = Screen.width;
			SaveScreenWidth();
		}

		if (GUI.Button(rectRight, "Slimmer"))
		{
			ScreenWidth = Mathf.Min((ScreenWidth * 4) / 3, MaxScreenWidth);
			SaveScreenWidth();
		}
	}

    private void HandleDrag(Event guiEvent, Rect area)
    {
        switch (guiEvent.type)
        {
            case EventType.MouseDown:
                var guiPosition = guiEvent.mousePosition / ScreenRatio;

                if (area.Contains(guiPosition))
                {
                    Dragging = true;
                }
                break;

            case EventType.MouseDrag:
                if (Dragging)
                {
                    var delta = guiEvent.delta;
                    delta /= ScreenRatio;

                    delta.y = -delta.y;

                    if (TransitionScale == 0f)
                    {
                        PinnedScroller.SetPosition(PinnedScroller.Position - delta);
                    }
                    else
                    {
                        FullScroller.SetPosition(FullScroller.Position - delta);
                    }
                }
                break;

            case EventType.MouseUp:
                Dragging = false;
                break;
        }
    }

    public static bool IsOpen { get { return false; } }

    private int LoadScreenWidth(int defaultWidth)
    {
        var width = Settings.GetInt("ScreenWidth", defaultWidth);
        ScreenWidth = width.Clamp(MinScreenWidth, MaxScreenWidth);

        Info("Loaded screen width of {0}", ScreenWidth);

        return width;
    }

    private void SaveScreenWidth()
    {
        Settings.SetInt("ScreenWidth", ScreenWidth);
        Settings.Save();
        Info("Saved screen width of {0}", ScreenWidth);
    }

    private List<string> LoadPinnedSections()
    {
        var result = Settings.GetStringList("PinnedSections");
        Info("Loaded {0}", result.Count.Item("pinned section"));
        return result;
    }

    private void RemoveBlockedRegion(DebugSection section)
    {
        EventBlocker.Region region;
        if (BlockedRegions != null && BlockedRegions.TryGetValue(section, out region))
        {
            BlockedRegions.Remove(section);
            Blocker.RemoveRegion(region);
        }
    }

    private void SavePinnedSections()
    {
        var sectionNames = new List<string>();
        foreach (var section in State.PinnedSections)
        {
            if (section.IsAlive)
            {
                sectionNames.Add((section.Target as DebugSection).Name);
            }
        }

        Settings.SetStringList("PinnedSections", sectionNames);
        Info("Saved {0}", sectionNames.Count.Item("pinned section"));
    }

    private static void Info(string format, params object[] args)
    {
        Debug.Log(LogTopic, format.Args(args));
    }

    private static void Warn(string format, params object[] args)
    {
        Debug.LogWarning(LogTopic, format.Args(args));
    }

    private static void Error(string format, params object[] args)
    {
        Debug.LogError(LogTopic, format.Args(args));
    }
}
