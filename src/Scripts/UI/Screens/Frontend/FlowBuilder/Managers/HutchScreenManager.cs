/*
 * Manages the game's UI screens, popups and overlays as prefabs loaded asynchronously from
 * Resources and driven entirely by global router events. Every entry is addressed by one resource
 * index: screen, popup and overlay enum values are packed into consecutive ranges, with each
 * enum's None excluded. Open and prewarm requests pass through AddToLoadingQueue into the awaiting
 * queue. LoadNextAsync moves them into the loading queue while fewer than m_maxActiveLoads are in
 * flight, and Update's ProcessLoadingQueues hands finished assets to PrefabLoaded, which
 * instantiates them, records the instance in m_dict and opens it if asked. m_currentScreen is
 * updated only by ScreenOpened events, and screen-centre raycasts decide popup sorting and which
 * screen receives a back press.
 */
using System;

using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class HutchScreenManager : EventSubscriber, ICloneAndDeprecate
{
	private const string k_enumPath = "UI/Code/Enums";
	/// <summary>
	/// Lowest sorting order a popup is given by RaycastPopupSortingOrder, whatever lies beneath it.
	/// </summary>
	private const int k_minPopupSorting = 5;
    private const int k_maxImmediateLoads = 5;
	/// <summary>
	/// PlayerPrefs key holding the A/B group number that Start reads, with 0 when the key is
	/// absent.
	/// </summary>
	private const string k_abGroupKey = "UIABTestGroup";

	[SerializeField]
	[Tooltip("Screens: Only one screen is ever open at a time. Screens have a " +
			 "concept of forwards and backwards. By default they remember the " +
			 "screen that they came from but this can be overridden to " +
			 "specify a screen to transition back to.")]
	private ScreenResource[] m_screens;

    [SerializeField]
	[Tooltip("Popups: There can be any number of popups open at once. They " +
			 "stack on top of each other. Backwards means closing the popup at " +
			 "the top of the stack.")]
	private ScreenResource[] m_popups;

    [SerializeField]
	[Tooltip("Overlays: These are anything that falls outside of the Screen and " +
             "Popup categories. There can be any number of overlays open at once. " +
             "They are typically opened and closed by the screens that require them. " +
             "For example, multiple screens might require a Top Bar overlay. " +
             "Tutorial specific overlays are another good example of this type of UI. " +
             "Overlays have no concept of backwards.")]
    private ScreenResource[] m_overlays;

    [SerializeField]
    [HideInInspector]
    private bool m_remap = false;

    /// <summary>
    /// Limit on loading-queue entries whose asset has not arrived yet. LoadNextAsync starts nothing
    /// new while this many are in flight.
    /// </summary>
    [SerializeField]
    [Range(1,10)]
    private int m_maxActiveLoads = 5;

    /// <summary>
    /// Resource index to resource entry for screens, popups and overlays together, since their
    /// index ranges don't overlap. Entries are added on the first open, prewarm or Init of a
    /// resource, and hold the instance once PrefabLoaded has created it.
    /// </summary>
    private Dictionary<int, ScreenResource> m_dict = new Dictionary<int, ScreenResource>();
    /// <summary>
    /// Requests not yet started, served first in first out. AddToLoadingQueue keeps at most one
    /// entry per resource index here.
    /// </summary>
    private List<ScreenResourceRequest> m_awaitingLoadQueue = new List<ScreenResourceRequest>();
    /// <summary>
    /// Requests whose Resources.LoadAsync has started. Each stays until its Asset is non-null and
    /// ProcessLoadingQueues removes it.
    /// </summary>
    private List<ScreenResourceRequest> m_loadingQueue = new List<ScreenResourceRequest>();

    /// <summary>
    /// Decides which of two colliding screens CheckForScreenCollision moves forward. It flips after
    /// each collision so the choice alternates.
    /// </summary>
    private bool m_collisionSwitch = true;
    /// <summary>
    /// When true, FindScreenResource also matches the resource's ID text against the enum name.
    /// Start clears it outside the editor.
    /// </summary>
    private bool m_useExtraChecks = true;

    private bool m_isBackButtonAllowed = true;

    [HideInInspector]
    [SerializeField]
    private bool m_justAdded = true;

	//--------------------------------------------------------------------------

	public bool WasJustAdded
	{
		get { return m_justAdded; }
		set { m_justAdded = value; }
	}

	public bool IsRemapping
    {
        get { return m_remap; }
        set { m_remap = value; }
    }
    
    /// <summary>
    /// Update stops polling the queues while this is true, and ProcessLoadingQueues uses it to
    /// release GestureController.WaitingForScreens.
    /// </summary>
    public bool AllAssetsLoaded
    {
        get { return m_loadingQueue.Count == 0 && m_awaitingLoadQueue.Count == 0; }
    }

    public static ScreenResource.ABGroup ABTestingGroup
    {
        get { return ScreenResource.ABTestingGroup; }
        set { ScreenResource.ABTestingGroup = value; }
    }

    /// <summary>
    /// Cached value counts of the three name enums, filled once by CheckEnums and shared by every
    /// instance because they are static.
    /// </summary>
    private static bool m_enumsSetup = false;
    private static int m_screenEnumSize = 0;
    private static int m_popupEnumSize = 0;
    private static int m_overlayEnumSize = 0;

    /// <summary>
    /// Set only from ScreenOpened events in OnScreenOpened. Opening a screen here does not assign
    /// it directly.
    /// </summary>
    private HutchScreenBase m_currentScreen;

    public HutchScreenBase CurrentScreen
    {
        get { return m_currentScreen; }
    }

    //--------------------------------------------------------------------------

    private void Start()
    {
        // The stored integer is cast straight to the A/B group enum.
        ABTestingGroup = (ScreenResource.ABGroup)PlayerPrefs.GetInt(k_abGroupKey, 0);

        // The ID comparison in FindScreenResource costs string work on every lookup, so it runs
        // only in the editor.
        if(!UnityEngine.Application.isEditor)
        {
            m_useExtraChecks = false;
        }

        DisplaySettings();

        // Each Init call appends prewarm requests to the awaiting queue, so overlays start loading
        // first, then screens, then popups.
        Init<OverlayNames>(m_overlays);
        Init<ScreenNames>(m_screens);
        Init<PopupNames>(m_popups);

        // Started after Init so the awaiting queue already holds the prewarm requests. The
        // coroutine ends as soon as that queue empties, and later requests are driven by Update.
        StartCoroutine(PreloadAsyncRoutine());
    }

	private void Update()
    {
        // Completed loads are turned into instances here, one frame after they finish at the
        // earliest.
        if(!AllAssetsLoaded)
        {
            ProcessLoadingQueues();
        }

        // Escape, joystick button 0 and Backspace all act as back. Both the overridable
        // IsBackButtonAllowed and the gesture controller must agree before RaycastAndBack is
        // routed.
        if(UnityEngine.Input.GetKeyDown(KeyCode.Escape) ||
           UnityEngine.Input.GetKeyDown(KeyCode.JoystickButton0) ||
           UnityEngine.Input.GetKeyDown(KeyCode.Backspace) )
        {
            if(IsBackButtonAllowed() == true && GestureController.CanPressButton(0, false) == true)
            {
                EventRouter.Global.RouteEvent(WelnoDexEventCode.RaycastAndBack);
            }
        }
    }

    protected override void OnDestroy()
    {
        // Drops the screen reference before the base class does its own teardown.
        m_currentScreen = null;
        base.OnDestroy();
    }

    protected override void Subscribe()
    {
        // Each global event code is bound to the matching handler below. The base subscription
        // runs after all of these are registered.
        SubscribeTo(WelnoDexEventCode.GoToScreen, OnGoToScreen);
        SubscribeTo(WelnoDexEventCode.OpenPopup, OnOpenPopup);
        SubscribeTo(WelnoDexEventCode.ClosePopup, OnClosePopup);
        SubscribeTo(WelnoDexEventCode.Back, OnBack);
        SubscribeTo(WelnoDexEventCode.RaycastAndBack, OnRaycastAndBack);
        SubscribeTo(WelnoDexEventCode.ScreenOpened, OnScreenOpened);
        SubscribeTo(WelnoDexEventCode.OpenOverlay, OnOpenOverlay);
        SubscribeTo(WelnoDexEventCode.CloseOverlay, OnCloseOverlay);
        SubscribeTo(WelnoDexEventCode.CloseUnusedOverlays, OnCloseUnusedOverlays);
        SubscribeTo(WelnoDexEventCode.Prewarm, OnPrewarm);
        SubscribeTo(WelnoDexEventCode.RefreshContent, OnRefreshContent);

        base.Subscribe();
    }

    private void OnRefreshContent(Enum enumType, object parameter)
    {
        // An object[] of the form [name enum, payload] refreshes only that one instance. Arrays
        // with fewer than two elements do nothing at all.
        if(parameter != null && parameter.GetType().IsArray)
        {
            object[] array = (object[])parameter;

            if(array.Length > 1)
            {
                object name = array[0];
                object payload = array[1];

                int resourceIndex = -1;
                HutchScreenBase screen = null;

                // The runtime type of the name picks the index formula. Any other type leaves
                // resourceIndex at -1.
                if(name.GetType() == typeof(ScreenNames))
                {
                    resourceIndex = EnumToResourceIndex((ScreenNames)name);
                }
                else if(name.GetType() == typeof(PopupNames))
                {
                    resourceIndex = EnumToResourceIndex((PopupNames)name);
                }
                else if(name.GetType() == typeof(OverlayNames))
                {
                    resourceIndex = EnumToResourceIndex((OverlayNames)name);
                }

                if(m_dict.ContainsKey(resourceIndex) == true)
                {
                    screen = m_dict[resourceIndex].Instance;
                }

                // Nothing happens when the target was never requested or has not finished loading.
                if(screen != null)
                {
                    screen.RefreshContent(payload);
                }
            }
        }
        else
        {
            object payload = null;

            if(parameter != null)
            {
                payload = parameter;
            }

            // A non-array parameter is broadcast as the payload to the current screen and to every
            // open popup and overlay.
            if(m_currentScreen != null)
            {
                m_currentScreen.RefreshContent(payload);
            }

            // This walks the inspector arrays, so every loaded popup and overlay is reached
            // whether or not m_dict was used to find it.
            for(int i = 0 ; i < m_popups.Length ; ++i)
            {
                if(m_popups[i].Instance != null && m_popups[i].Instance.IsOpen == true)
                {
                    m_popups[i].Instance.RefreshContent(payload);
                }
            }

            for(int i = 0 ; i < m_overlays.Length ; ++i)
            {
                if(m_overlays[i].Instance != null && m_overlays[i].Instance.IsOpen == true)
                {
                    m_overlays[i].Instance.RefreshContent(payload);
                }
            }
        }
    }

    private void OnGoToScreen(Enum enumType, object parameter)
    {
        // Three parameter shapes are accepted: an EventPayloadGoToScreen carrying a direction, a
        // bare ScreenNames value, or an object[] whose first element is the ScreenNames and whose
        // whole array becomes the payload. Any other shape leaves None and only logs a warning.
        ScreenNames screenName = ScreenNames.None;
        object payload = null;
        bool isForward = true;

        string prefabPath = null;
        bool isScreenOpen = false;

        if(parameter.GetType() == typeof(EventPayloadGoToScreen))
        {
            EventPayloadGoToScreen goToPayload = (EventPayloadGoToScreen)parameter;

            isForward = goToPayload.m_isForward;
            screenName = goToPayload.m_target;
            payload = goToPayload.m_payload;
        }
        else if(parameter.GetType().IsEnum == true && parameter.GetType() == typeof(ScreenNames))
        {
            screenName = (ScreenNames)parameter;
        }
        else if(parameter.GetType().IsArray == true)
        {
            object[] inParams = (object[])parameter;
            screenName = (ScreenNames)inParams[0];
            payload = inParams;
        }

        if(screenName != ScreenNames.None)
        {
            int resourceIndex = EnumToResourceIndex(screenName);

            // First, close the current screen.
            // Don't do this if you already the current target screen open.
            // Doing this because you are already there would 
            // needlessly re-trigger the screen open process.
            if(m_currentScreen != null)
            {
                // Asking for the screen already current returns here, so its payload is not
                // applied and it is not reopened.
                if(m_currentScreen.ScreenName != screenName)
                {
                    m_currentScreen.Close();
                }
                else
                {
                    return;
                }
            }

            if(m_dict.ContainsKey(resourceIndex) == true)
            {
                ScreenResource resource = m_dict[resourceIndex];

                if(resource.Instance != null)
                {
                    HutchScreenBase screen = resource.Instance;

                    // Only forward moves record where the user came from. Back navigation passes
                    // isForward false so the target keeps its existing Source.
                    if(m_currentScreen != null)
                    {
                        if(isForward == true)
                        {
                            screen.Source = m_currentScreen.ScreenName;
                            // When the current screen has no ScreenName, the object itself is kept
                            // so OnBack can reopen it directly.
                            screen.SourceObj = m_currentScreen.ScreenName == ScreenNames.None ? m_currentScreen : null;
                        }
                    }

                    isScreenOpen = true;

                    screen.RefreshContent(payload);
                    // The collision check must run before Open, while m_currentScreen still refers
                    // to the screen being left.
                    CheckForScreenCollision(screen);
                    screen.Open();
                }
                else
                {
                    // The entry exists but has no instance yet, for example after a prewarm, so
                    // the path is used to queue an opening request.
                    prefabPath = m_dict[resourceIndex].PrefabPath;
                }
            }
            else
            {
                // First time this screen is asked for: find it in the inspector array and cache
                // it. On a failed lookup prefabPath stays null and nothing is queued.
                ScreenResource resource = FindScreenResource(m_screens, resourceIndex);
                
                if(resource != null)
                {
                    m_dict.Add(resourceIndex, resource);
                    prefabPath = resource.PrefabPath;
                }
            }

            if(isScreenOpen == false && string.IsNullOrEmpty(prefabPath) == false)
            {
                // openOnLoad is true, so AddToLoadingQueue can upgrade an earlier prewarm of the
                // same index into an opening load.
                ScreenResourceRequest request = new ScreenResourceRequest(prefabPath, resourceIndex, true, payload, isForward);
                AddToLoadingQueue(request);
            }
        }
        else
        {
            Debug.LogWarning("Ignoring goto screen request None!");
        }
	}

    private void OnOpenPopup(Enum enumType, object parameter)
    {
        PopupNames popupName = PopupNames.None;
        object payload = null;

        string prefabPath = null;

        bool isPopupOpen = false;

        // An object[] must hold the PopupNames first, and the whole array is passed on as the
        // payload. Otherwise the parameter itself must be a PopupNames.
        if(parameter.GetType().IsArray == true)
        {
            object[] inParams = (object[])parameter;
            popupName = (PopupNames)inParams[0];
            payload = inParams;
        }
        else
        {
            popupName = (PopupNames)parameter;
        }

        if(popupName != PopupNames.None)
        {
            int resourceIndex = EnumToResourceIndex(popupName);

            if(m_dict.ContainsKey(resourceIndex) == true)
            {
                ScreenResource resource = m_dict[resourceIndex];

                if(resource.Instance != null)
                {
                    isPopupOpen = true;
                    resource.Instance.RefreshContent(payload);
                    // Sorting is set before Open so the popup already sits above whatever is under
                    // the screen centre when it shows.
                    RaycastPopupSortingOrder(resource.Instance);
                    resource.Instance.Open();
                }
                else
                {
                    prefabPath = m_dict[resourceIndex].PrefabPath;
                }
            }
            else
            {
                ScreenResource resource = FindScreenResource(m_popups, resourceIndex);

                if(resource != null)
                {
                    m_dict.Add(resourceIndex, resource);
                    prefabPath = resource.PrefabPath;
                }
            }

            if(isPopupOpen == false && string.IsNullOrEmpty(prefabPath) == false)
            {
                // Popups are queued with isForward true, but PrefabLoaded records no Source for
                // popups.
                ScreenResourceRequest request = new ScreenResourceRequest(prefabPath, resourceIndex, true, payload, true);
                AddToLoadingQueue(request);
            }
        }
        else
        {
            Debug.LogWarning("Ignoring open popup request None!");
        }
    }

    private void OnClosePopup(Enum enumType, object parameter)
    {
        // Closing touches only a loaded, open instance. An opening load still in the queue is not
        // cancelled and will open when it arrives.
        PopupNames popupName = (PopupNames)parameter;
        int resourceIndex = EnumToResourceIndex(popupName);

        if(m_dict.ContainsKey(resourceIndex) == true)
        {
            HutchScreenBase popup = m_dict[resourceIndex].Instance;

            if(popup != null && popup.IsOpen == true)
            {
                popup.Close();
            }
        }
    }

	private void OnBack(Enum enumType, object parameter)
	{
        if(m_currentScreen != null)
        {
            // A named Source means going back routes a GoToScreen with isForward false to that
            // screen, after the current screen has handled its own back logic.
            if(m_currentScreen.Source != ScreenNames.None)
            {
                m_currentScreen.OnBackButton();

                EventPayloadGoToScreen payload = new EventPayloadGoToScreen(m_currentScreen.Source, null, false);
                EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, payload);
            }
            else if(m_currentScreen.SourceObj != null)
            {
                m_currentScreen.SourceObj.Open();
            }
        }
    }

    private void OnRaycastAndBack(Enum enumType, object parameter)
    {
        EventSystem currentEventSystem = EventSystem.current;
        bool hasBacked = false;

        if(currentEventSystem != null)
        {
            List<RaycastResult> raycastResults = new List<RaycastResult>();
            PointerEventData pointerEvent = new PointerEventData(currentEventSystem);
            // The ray is cast at the middle of the display, so whatever UI covers the centre
            // decides who handles back.
            pointerEvent.position = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);

            currentEventSystem.RaycastAll(pointerEvent, raycastResults);

            int results = raycastResults.Count;

            // EventSystem.RaycastAll returns hits sorted front to back, so the topmost
            // HutchScreenBase that does not ignore raycast back gets the back press, and only that
            // one.
            for(int i = 0; i < results; i++)
            {
                HutchScreenBase hutchScreen = raycastResults[i].gameObject.GetComponentInParent<HutchScreenBase>();

                if(hutchScreen != null && hutchScreen.IgnoreRaycastBack == false)
                {
                    hutchScreen.OnBackButton();
                    hasBacked = true;
                    break;
                }
            }
        }

        // If nothing under the centre took the back press, it goes to the current screen.
        if(hasBacked == false && m_currentScreen != null)
        {
            m_currentScreen.OnBackButton();
        }
    }

    private void OnScreenOpened(Enum enumType, object parameter)
    {
        // The sender passes the screen instance that opened, and it becomes the target for back
        // handling and collision checks.
        m_currentScreen = (HutchScreenBase)parameter;
    }

    private void OnOpenOverlay(Enum enumType, object parameter)
    {
        OverlayNames overlayName = OverlayNames.None;
        object payload = null;

        string prefabPath = null;

        bool isOverlayOpen = false;

        bool isImmediate = false;

        // An array is read as [name, payload, isImmediate], with the last two optional. Unlike
        // popups, only element 1 becomes the payload.
        if(parameter.GetType().IsArray == true)
        {
            object[] inParams = (object[])parameter;
            overlayName = (OverlayNames)inParams[0];

            if(inParams.Length > 1)
            {
                payload = inParams[1];

                if(inParams.Length > 2)
                {
                    isImmediate = (bool)inParams[2];
                }
            }
        }
        else
        {
            overlayName = (OverlayNames)parameter;
        }

        // None maps to -1 here, and the check below ignores it without a warning.
        int resourceIndex = EnumToResourceIndex(overlayName);

        if(overlayName != OverlayNames.None)
        {
            // Check if we already have an entry for this overlay; its asset may already be here.
            if(m_dict.ContainsKey(resourceIndex) == true)
            {
                ScreenResource resource = m_dict[resourceIndex];

                if(resource.Instance != null)
                {
                    isOverlayOpen = true;
                    resource.Instance.RefreshContent(payload);

                    // isImmediate selects OpenImmediate instead of Open.
                    if(isImmediate == true)
                    {
                        resource.Instance.OpenImmediate();
                    }
                    else
                    {
                        resource.Instance.Open();
                    }
                }
                else
                {
                    prefabPath = m_dict[resourceIndex].PrefabPath;
                }
            }
            else
            {
                ScreenResource resource = FindScreenResource(m_overlays, resourceIndex);

                if(resource != null)
                {
                    m_dict.Add(resourceIndex, resource);
                    prefabPath = resource.PrefabPath;
                }
            }

            if(isOverlayOpen == false && string.IsNullOrEmpty(prefabPath) == false)
            {
                // Overlays are queued with isForward false, and the immediate flag travels with
                // the request so PrefabLoaded opens them the same way.
                ScreenResourceRequest request = new ScreenResourceRequest(prefabPath, resourceIndex, true, payload, false, isImmediate);
                AddToLoadingQueue(request);
            }
        }
    }

    private void OnCloseOverlay(Enum enumType, object parameter)
    {
        // As with popups, an overlay still loading with openOnLoad set is unaffected and will open
        // later.
        OverlayNames overlayName = (OverlayNames)parameter;
        int resourceIndex = EnumToResourceIndex(overlayName);

        if(m_dict.ContainsKey(resourceIndex))
        {
            HutchScreenBase overlay = m_dict[resourceIndex].Instance;

            if(overlay != null && overlay.IsOpen == true)
            {
                overlay.Close();
            }
        }
    }

    private void OnCloseUnusedOverlays(Enum enumType, object parameter)
    {
        // The parameter lists the overlays to keep. For example, with overlays A, B and C open and
        // [B] passed, A and C are closed. An empty array closes every open overlay.
        OverlayNamesClass[] overlaysUsed = (OverlayNamesClass[])parameter;
        int numUsed = overlaysUsed.Length;
        int numOverlays = m_overlays.Length;

        bool[] used = new bool[numOverlays];

        for(int i = 0; i < numUsed; i++)
        {
            OverlayNames overlayName = overlaysUsed[i].Value;
            int resourceIndex = EnumToResourceIndex(overlayName);

            // Matching is by each inspector entry's ResourceIndex, so overlays never requested
            // through m_dict are covered too.
            for(int j = 0; j < numOverlays; j++)
            {
                if(m_overlays[j].ResourceIndex == resourceIndex)
                {
                    used[j] = true;
                }
            }
        }

        for(int i = 0; i < numOverlays; i++)
        {
            if(used[i] == false)
            {
                HutchScreenBase overlay = m_overlays[i].Instance;

                if(overlay != null && overlay.IsOpen == true)
                {
                    overlay.Close();
                }
            }
        }
    }

    private void OnPrewarm(Enum enumType, object parameter)
    {
        // The enum's runtime type picks which inspector array is searched. Every branch queues a
        // load with openOnLoad false and no payload, so the prefab is instantiated and then
        // hidden.
        Type paramType = parameter.GetType();

        if(paramType.IsEnum == true)
        {
            if(paramType == typeof(ScreenNames))
            {
                ScreenNames screenName = (ScreenNames)parameter;
                int resourceIndex = EnumToResourceIndex(screenName);
                ScreenResource resource = FindScreenResource(m_screens, resourceIndex);

                // Nothing is queued once an instance exists. The dict entry is added only if
                // missing, so an earlier registration is kept.
                if(resource != null && resource.Instance == null)
                {
                    if(m_dict.ContainsKey(resourceIndex) == false)
                    {
                        m_dict.Add(resourceIndex, resource);
                    }

                    ScreenResourceRequest request = new ScreenResourceRequest(resource.PrefabPath, resourceIndex, false, null, true);
                    // If a load was already requested for this index, AddToLoadingQueue drops this
                    // non-opening request.
                    AddToLoadingQueue(request);
                }
            }
            else if(paramType == typeof(PopupNames))
            {
                PopupNames popupName = (PopupNames)parameter;
                int resourceIndex = EnumToResourceIndex(popupName);
                ScreenResource resource = FindScreenResource(m_popups, resourceIndex);

                if(resource != null && resource.Instance == null)
                {
                    if(m_dict.ContainsKey(resourceIndex) == false)
                    {
                        m_dict.Add(resourceIndex, resource);
                    }

                    ScreenResourceRequest request = new ScreenResourceRequest(resource.PrefabPath, resourceIndex, false, null, true);
                    AddToLoadingQueue(request);
                }
            }
            else if(paramType == typeof(OverlayNames))
            {
                OverlayNames overlayName = (OverlayNames)parameter;
                int resourceIndex = EnumToResourceIndex(overlayName);
                ScreenResource resource = FindScreenResource(m_overlays, resourceIndex);

                if(resource != null && resource.Instance == null)
                {
                    if(m_dict.ContainsKey(resourceIndex) == false)
                    {
                        m_dict.Add(resourceIndex, resource);
                    }

                    ScreenResourceRequest request = new ScreenResourceRequest(resource.PrefabPath, resourceIndex, false, null, true);
                    AddToLoadingQueue(request);
                }
            }
            else
            {
                Debug.LogError("Prewarm enum type " + paramType + " not recognised!");
            }
        }
        else
        {
            Debug.LogError("Prewarm requires an enum as a parameter!");
        }
    }

    //--------------------------------------------------------------------------

    private static void CheckEnums()
    {
        // The flag is set before the counts are read, and the counts come from Enum.GetValues, so
        // the work happens once per process.
        if(m_enumsSetup == false)
        {
            m_enumsSetup = true;

            m_screenEnumSize = Enum.GetValues(typeof(ScreenNames)).Length;
            m_popupEnumSize = Enum.GetValues(typeof(PopupNames)).Length;
            m_overlayEnumSize = Enum.GetValues(typeof(OverlayNames)).Length;
        }
    }

    private void Init<T>(ScreenResource[] resourceArr) where T : struct, IConvertible
    {
        // T only acts as a guard here: the ID is parsed against ScreenNames, then PopupNames, then
        // OverlayNames, whichever array is passed, so the first enum defining that name wins.
        if(typeof(T).IsEnum == false)
        {
            Debug.LogError("Template must be an enum!");
            return;
        }

        int numEntries = resourceArr.Length;

        for(int i = 0 ; i < numEntries ; ++i)
        {
            // Only resources flagged Prewarm are queued, as non-opening loads.
            if(resourceArr[i].Prewarm == true)
            {
                ScreenNames screenNameResult = ScreenNames.None;
                PopupNames popupNameResult = PopupNames.None;
                OverlayNames overlayNameResult = OverlayNames.None;
                int resourceIndex = -1;

                if(TryParse(resourceArr[i].ID, ref screenNameResult) == true)
                {
                    resourceIndex = EnumToResourceIndex(screenNameResult);
                }
                else if(TryParse(resourceArr[i].ID, ref popupNameResult) == true)
                {
                    resourceIndex = EnumToResourceIndex(popupNameResult);
                }
                else if(TryParse(resourceArr[i].ID, ref overlayNameResult) == true)
                {
                    resourceIndex = EnumToResourceIndex(overlayNameResult);
                }
                else
                {
                    // An unknown ID stops the whole loop, so later entries in the same array are
                    // not prewarmed.
                    Debug.LogError("Unable to prewarm screen: " + resourceArr[i].ID + " because the enum is undefined!");
                    return;
                }

                ScreenResourceRequest request = new ScreenResourceRequest(resourceArr[i].PrefabPath, resourceIndex, false, null, true);

                // The guard keeps -1 and duplicate indices out of m_dict, but the request is
                // queued either way.
                if(resourceIndex >= 0 && m_dict.ContainsKey(resourceIndex) == false)
                {
                    m_dict.Add(resourceIndex, resourceArr[i]);
                }

                AddToLoadingQueue(request);
            }
        }
    }

    /// <summary>
    /// Linear search by ResourceIndex. In the editor the ID must also match the enum name once
    /// spaces are removed and case ignored, so an ID of "Main Menu" matches a value named MainMenu.
    /// </summary>
    private ScreenResource FindScreenResource(ScreenResource[] resourceArr, int resourceIndex)
    {
        string name = null;

        if(m_useExtraChecks == true)
        {
            name = ResourceIndexToEnum(resourceIndex).ToString();
        }

        int numResources = resourceArr.Length;

        for(int i = 0 ; i < numResources ; ++i)
        {
            if(resourceArr[i].ResourceIndex == resourceIndex)
            {
                bool isMatch = true;

                if(m_useExtraChecks == true)
                {
                    string resourceID = resourceArr[i].ID.Replace(" ", string.Empty).ToLower();

                    if(resourceID != name.ToLower())
                    {
                        isMatch = false;
                    }
                }

                if(isMatch == true)
                {
                    return resourceArr[i];
                }
            }
        }

        // Outside the editor the name was not computed above, so it is built here only for the
        // error message.
        if(m_useExtraChecks == false)
        {
            name = ResourceIndexToEnum(resourceIndex).ToString();
        }

        // Returns null after logging, and every caller then skips queuing.
        Debug.LogError("HutchScreenManager: <b>" + name + "</b> not found! Try to validate and rebuild enums\nThe expected resource index is <b>" + resourceIndex + "</b>");
        return null;
    }

    private IEnumerator PreloadAsyncRoutine()
    {
        // LoadNextAsync returns null when the in-flight limit is reached or nothing is waiting.
        // Only then does the routine yield a frame, so while slots are free it starts several
        // loads in the same frame.
        while(m_awaitingLoadQueue.Count > 0)
        {
            ResourceRequest request = LoadNextAsync();

            if(request == null)
            {
                yield return null;
            }
        }
    }

    private ResourceRequest LoadNextAsync()
    {
        ResourceRequest request = null;

        // Only requests whose asset has not arrived count against the limit. Finished entries
        // waiting for ProcessLoadingQueues do not. For example, with a limit of 5 and 5 in flight,
        // nothing starts and null is returned.
        int numLoadingRequests = m_loadingQueue.Count(r => r.Asset == null);

        if(numLoadingRequests < m_maxActiveLoads && m_awaitingLoadQueue.Count > 0)
        {
            ScreenResourceRequest entry = m_awaitingLoadQueue[0];

            // The head of the awaiting queue is started and moved to the loading queue, which
            // keeps loads in request order.
            request = Resources.LoadAsync(m_awaitingLoadQueue[0].m_path);

            entry.SetAsyncRequest(request);
            m_loadingQueue.Add(entry);
            m_awaitingLoadQueue.RemoveAt(0);
        }

        return request;
    }

    private void AddToLoadingQueue(ScreenResourceRequest request)
    {
        // When a load was already requested for this index, a non-opening request is discarded. An
        // opening request replaces a non-opening one already loading, then returns.
        if(m_dict.ContainsKey(request.m_resourceIndex) == true)
        {
            if(m_dict[request.m_resourceIndex].LoadRequested == true)
            {
                if(request.m_openOnLoad == false)
                {
                    return;
                }

                for(int i = 0 ; i < m_loadingQueue.Count; ++i)
                {
                    if(m_loadingQueue[i].m_resourceIndex == request.m_resourceIndex)
                    {
                        if(m_loadingQueue[i].m_openOnLoad == false)
                        {
                            // The replacement starts its own LoadAsync so it sits in the loading
                            // queue with a live request and carries the new payload and flags.
                            request.SetAsyncRequest(Resources.LoadAsync(request.m_path));
                            m_loadingQueue[i] = request;
                            GestureController.WaitingForScreens = true;
                        }

                        // A matching loading entry that already opens on load is left as it is,
                        // and the new request is dropped.
                        return;
                    }
                }
            }
            else
            {
                // The first request for a registered index marks it, so later duplicates take the
                // branch above.
                m_dict[request.m_resourceIndex].LoadRequested = true;
            }
        }

        bool alreadyQueued = false;
        int awaitingIndex = -1;

        for(int i = 0 ; i < m_awaitingLoadQueue.Count; ++i)
        {
            if(request.m_resourceIndex == m_awaitingLoadQueue[i].m_resourceIndex)
            {
                awaitingIndex = i;
                alreadyQueued = true;
                break;
            }
        }

        if(alreadyQueued == false)
        {
            m_awaitingLoadQueue.Add(request);
        }
        else
        {
            // Because && binds tighter than ||, a queued entry is replaced either when a
            // non-opening entry is upgraded by an opening request or whenever the new request
            // carries a payload.
            if(m_awaitingLoadQueue[awaitingIndex].m_openOnLoad == false && request.m_openOnLoad == true || request.m_payload != null)
            {
                m_awaitingLoadQueue[awaitingIndex] = request;
            }
        }

        // An opening request raises the gesture controller's waiting flag, which
        // ProcessLoadingQueues clears once both queues are empty.
        if(m_awaitingLoadQueue.Count > 0 && request.m_openOnLoad == true)
        {
            GestureController.WaitingForScreens = true;
        }
    }

    private void ProcessLoadingQueues()
    {
        for(int i = 0 ; i < m_loadingQueue.Count; ++i)
        {
            ScreenResourceRequest request = m_loadingQueue[i];

            if(request.Asset != null)
            {
                // The entry is removed before PrefabLoaded runs, and i is stepped back so the
                // element shifted into this slot is not skipped.
                m_loadingQueue.RemoveAt(i);
                PrefabLoaded(request.Asset, request);
                --i;
            }
        }

        if(m_awaitingLoadQueue.Count > 0)
        {
            // Update calls this every frame, so at most one new load starts per frame after the
            // preload coroutine has ended.
            LoadNextAsync();
        }

        if(AllAssetsLoaded == true)
        {
            GestureController.WaitingForScreens = false;
        }
    }

    private void PrefabLoaded(UnityEngine.Object prefab, ScreenResourceRequest request)
    {
        // Instances are parented under this manager's transform.
        GameObject go = (GameObject)Instantiate(prefab, transform);
        HutchScreenBase screen = go.GetComponent<HutchScreenBase>();

        // A prefab without HutchScreenBase is instantiated but never recorded, opened or
        // announced.
        if(screen != null)
        {
            if(screen.gameObject.activeSelf == false)
            {
                Debug.LogError("Screen prefab disabled! " + screen.gameObject.name + "\n<b>Activating this gameobject is very slow!</b> Always leave screen prefabs active.");
                screen.gameObject.SetActive(true);
            }

            screen.gameObject.name = screen.gameObject.name.Replace("(Clone)", string.Empty);

            // The kind comes from the index range. Example: with 4 ScreenNames values, index 3 is
            // a popup and ResourceIndexToEnum gives PopupNames value 1. Overlays end up with both
            // PopupName and ScreenName set to None.
            screen.IsPopup = IsPopup(request.m_resourceIndex);
            screen.IsOverlay = IsOverlay(request.m_resourceIndex);
            screen.PopupName = screen.IsPopup == false || screen.IsOverlay == true ? PopupNames.None : (PopupNames)ResourceIndexToEnum(request.m_resourceIndex);
            screen.ScreenName = screen.IsPopup == true || screen.IsOverlay == true ? ScreenNames.None : (ScreenNames)ResourceIndexToEnum(request.m_resourceIndex);

            // Popups record no Source. Screens and overlays loaded on a forward move remember the
            // current screen, as OnGoToScreen does for loaded screens.
            if(m_currentScreen != null && screen.IsPopup == false && request.m_isForward == true)
            {
                screen.Source = m_currentScreen.ScreenName;
                screen.SourceObj = m_currentScreen.ScreenName == ScreenNames.None ? m_currentScreen : null;
            }

            // The instance is stored before opening, so later open and close events find it
            // instead of queuing another load.
            m_dict[request.m_resourceIndex].Instance = screen;

            if(request.m_openOnLoad == true)
            {
                screen.RefreshContent(request.m_payload);

                if(screen.IsPopup == true)
                {
                    // The prefab's own lowest sorting order is captured here and later used as a
                    // floor by RaycastPopupSortingOrder.
                    screen.DefaultSorting = screen.GetLowestSortingOrder();
                    RaycastPopupSortingOrder(screen);
                }
                else if(screen.IsOverlay == false)
                {
                    CheckForScreenCollision(screen);
                }

                if(request.m_isImmediate == true)
                {
                    screen.OpenImmediate();
                }
                else
                {
                    screen.Open();
                }
            }
            else
            {
                // Prewarmed instances are hidden at once so they stay loaded but not visible.
                screen.CloseImmediate();
            }

            // ScreenCreated is raised for every recorded instance, whether it opened or was
            // hidden.
            EventRouter.Global.RouteEvent(WelnoDexEventCode.ScreenCreated, screen);
        }
    }

    private void RaycastPopupSortingOrder(HutchScreenBase popup)
    {
        if(popup != null)
        {
            // Starting value, used when no screen lies under the centre or there is no
            // EventSystem.
            int defaultSortingOrder = k_minPopupSorting;

            EventSystem currentEventSystem = EventSystem.current;

            if(currentEventSystem != null)
            {
                List<RaycastResult> raycastResults = new List<RaycastResult>();
                PointerEventData pointerEvent = new PointerEventData(currentEventSystem);
                pointerEvent.position = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);

                currentEventSystem.RaycastAll(pointerEvent, raycastResults);

                int results = raycastResults.Count;

                for(int i = 0; i < results; i++)
                {
                    HutchScreenBase hutchScreen = raycastResults[i].gameObject.GetComponentInParent<HutchScreenBase>();

                    // Overlays and the popup itself are skipped, so the popup stacks on the
                    // topmost screen or popup beneath it.
                    if(hutchScreen != null && hutchScreen.IsOverlay == false && hutchScreen != popup)
                    {
                        defaultSortingOrder = hutchScreen.GetHighestSortingOrder() + 1;
                        break;
                    }
                }
            }

            // Example: the topmost hit's highest order is 12, giving 13. If the popup's
            // DefaultSorting is 20, the popup is placed at 20. With no hit, the result is the
            // larger of 5 and DefaultSorting.
            if(defaultSortingOrder < k_minPopupSorting)
            {
                defaultSortingOrder = k_minPopupSorting;
            }

            if(defaultSortingOrder < popup.DefaultSorting)
            {
                defaultSortingOrder = popup.DefaultSorting;
            }

            popup.SetSortingOver(defaultSortingOrder);
        }
    }

    private void CheckForScreenCollision(HutchScreenBase screen)
    {
        if(screen != null && m_currentScreen != null && m_currentScreen != screen)
        {
            int minScreenA_SortOrder = m_currentScreen.GetLowestSortingOrder();
            int maxScreenA_SortOrder = m_currentScreen.GetHighestSortingOrder();
            
            int minScreenB_SortOrder = screen.GetLowestSortingOrder();
            int maxScreenB_SortOrder = screen.GetHighestSortingOrder();

            // Overlap test between the current screen A and the new screen B. For example, A
            // spanning 0 to 3 and B spanning 2 to 5 collide, while B spanning 5 to 8 does not.
            if(minScreenB_SortOrder == minScreenA_SortOrder ||
               (minScreenB_SortOrder > minScreenA_SortOrder && minScreenB_SortOrder <= maxScreenA_SortOrder) ||
               (maxScreenB_SortOrder >= minScreenA_SortOrder && maxScreenB_SortOrder <= maxScreenA_SortOrder))
            {
                // With the switch on, or when the current screen collided before, the new screen
                // is moved above the current one. Otherwise the current screen is moved above the
                // new one.
                if(m_collisionSwitch == true || m_currentScreen.HasCollided == true)
                {
                    screen.SetSortingOver(m_currentScreen.GetHighestSortingOrder() + 1);

                    if(m_currentScreen.HasCollided == true)
                    {
                        // This toggle cancels the one below, so the switch keeps its value when
                        // the current screen had already collided.
                        m_collisionSwitch = !m_collisionSwitch;
                    }

                    LogScreenCollision(m_currentScreen.name, screen.name);
                }
                else
                {
                    m_currentScreen.SetSortingOver(screen.GetHighestSortingOrder() + 1);
                    LogScreenCollision(screen.name, m_currentScreen.name);
                }

                // Both screens are flagged, which steers later collisions involving either of them
                // into the first branch.
                screen.HasCollided = true;
                m_currentScreen.HasCollided = true;

                m_collisionSwitch = !m_collisionSwitch;
            }
        }
    }

    private void LogScreenCollision(string screen1, string screen2)
    {
        // The log appears only in the editor. The second name is always the screen that was moved
        // forward.
        if(UnityEngine.Application.isEditor == true)
        {
            screen1 = screen1.Replace("(Clone)", string.Empty);
            screen2 = screen2.Replace("(Clone)", string.Empty);

	        Debug.LogWarning("Screen collision detected between: <b>" + screen1 + "</b> and <b>" + screen2 + "</b>" +
							 "\nTo avoid collision set the <b>Canvas Sort Order</b> in the prefab." +
							 "\nScreens that can transition to one another should have\n" +
							 "different sorting orders. Shifting " + screen2 + " forward.\n");
        }
    }

    public static bool TryParse<T>(string id, ref T result) where T : struct, IConvertible
    {
        // Enum.IsDefined with a string needs an exact, case-sensitive name. On failure result is
        // left untouched.
        if(Enum.IsDefined(typeof(T), (object)id) == true)
        {
            result = (T)Enum.Parse(typeof(T), id);
            return true;
        }

        return false;
    }
   
	/// <summary>
	/// Screen values map to their value minus one, so value 1 gives index 0. None gives -1.
	/// </summary>
	public static int EnumToResourceIndex(ScreenNames enumName)
	{
		if(enumName == ScreenNames.None)
		{
			return -1;
		}

        return (int)enumName - 1;
	}

	/// <summary>
	/// Popups follow the screens. Example: with 4 ScreenNames values, screen indices run 0 to 2 and
	/// popup value 1 gives 1 + 4 - 2 = 3.
	/// </summary>
	public static int EnumToResourceIndex(PopupNames enumName)
	{
        CheckEnums();

        if(enumName == PopupNames.None)
		{
			return -1;
		}

		return (int)enumName + m_screenEnumSize - 2;
	}

	/// <summary>
	/// Overlays follow the popups. Example: with 4 screen and 3 popup values, popup indices are 3
	/// and 4, and overlay value 1 gives 1 + 4 + 3 - 3 = 5.
	/// </summary>
	public static int EnumToResourceIndex(OverlayNames enumName)
	{
		if(enumName == OverlayNames.None)
		{
			return -1;
		}

        CheckEnums();
        return (int)enumName + m_screenEnumSize + m_popupEnumSize - 3;
	}

    /// <summary>
    /// Inverse of the three EnumToResourceIndex overloads. Negative indices and indices past the
    /// last overlay both return ScreenNames.None.
    /// </summary>
    public static Enum ResourceIndexToEnum(int resourceIndex)
    {
        CheckEnums();

        if(resourceIndex < 0)
        {
            return ScreenNames.None;
        }
        else if(resourceIndex < m_screenEnumSize - 1)
        {
            return (ScreenNames)(resourceIndex + 1);
        }
        else if(resourceIndex < (m_screenEnumSize + m_popupEnumSize - 2))
        {
            return (PopupNames)((resourceIndex - m_screenEnumSize + 2));
        }
        else if(resourceIndex < (m_screenEnumSize + m_popupEnumSize + m_overlayEnumSize - 3))
        {
            return (OverlayNames)((resourceIndex - m_screenEnumSize - m_popupEnumSize + 3));
        }

        return ScreenNames.None;
    }

    /// <summary>
    /// These range checks use the same boundaries as ResourceIndexToEnum.
    /// </summary>
    public static bool IsScreen(int resourceIndex)
    {
        CheckEnums();

        return resourceIndex >= 0 && resourceIndex < (m_screenEnumSize - 1);
    }

    public static bool IsPopup(int resourceIndex)
    {
        CheckEnums();

        return resourceIndex >= (m_screenEnumSize -1) && resourceIndex < (m_screenEnumSize + m_popupEnumSize - 2);
    }
    
    public static bool IsOverlay(int resourceIndex)
    {
        CheckEnums();

        return resourceIndex >= (m_screenEnumSize + m_popupEnumSize - 2) && resourceIndex < (m_screenEnumSize + m_popupEnumSize + m_overlayEnumSize - 3);
    }

    public bool IsScreenOpen(ScreenNames screenName)
    {
        // Returns false for anything never requested, and true only once an instance exists and
        // reports open.
        int resourceIndex = EnumToResourceIndex(screenName);
        
        if(m_dict.ContainsKey(resourceIndex) == false)
        {
            return false;
        }

        return m_dict[resourceIndex].Instance != null && m_dict[resourceIndex].Instance.IsOpen;
    }

    public bool IsPopupOpen(PopupNames popupName)
    {
        int resourceIndex = EnumToResourceIndex(popupName);

        if(m_dict.ContainsKey(resourceIndex) == false)
        {
            return false;
        }

        return m_dict[resourceIndex].Instance != null && m_dict[resourceIndex].Instance.IsOpen;
    }

    public bool IsOverlayOpen(OverlayNames overlayName)
    {
        int resourceIndex = EnumToResourceIndex(overlayName);

        if(m_dict.ContainsKey(resourceIndex) == false)
        {
            return false;
        }

        return m_dict[resourceIndex].Instance != null && m_dict[resourceIndex].Instance.IsOpen;
    }

    /// <summary>
    /// Only entries already in m_dict are scanned, and popups and overlays are skipped using the
    /// flags set in PrefabLoaded.
    /// </summary>
    public bool IsAnyScreenOpen()
	{
        foreach(KeyValuePair<int, ScreenResource> entry in m_dict)
        {
			HutchScreenBase screen = entry.Value.Instance;

            if(screen != null)
            {
				if(screen.IsPopup == true || screen.IsOverlay == true)
				{
					continue;
				}

				if(screen.IsOpen == true)
                {
					return true;
                }
            }
        }

		return false;
	}

    public bool IsAnyPopupOpen()
	{
        foreach(KeyValuePair<int, ScreenResource> entry in m_dict)
        {
			HutchScreenBase screen = entry.Value.Instance;

            if(screen != null)
            {
				if(screen.IsPopup == true && screen.IsOpen == true)
                {
					return true;
                }
            }
        }

		return false;
	}

    public bool IsAnyOverlayOpen()
    {
        foreach(KeyValuePair<int, ScreenResource> entry in m_dict)
        {
            HutchScreenBase screen = entry.Value.Instance;

            if(screen != null)
            {
                if(screen.IsOverlay == true && screen.IsOpen == true)
                {
                    return true;
                }
            }
        }

        return false;
    }

    //--------------------------------------------------------------------------

    protected virtual void DisplaySettings()
    {
        // Caps a single frame's delta at 0.0667 seconds, syncs to every vertical blank and asks
        // for 60 frames per second. Subclasses can override this to change these settings.
        Time.maximumDeltaTime = 0.0667f;
        QualitySettings.vSyncCount = 1;
        Application.targetFrameRate = 60;
    }

    /// <summary>
    /// Update checks this before routing back input. Nothing in this class changes the field, so
    /// subclasses override this to block back presses.
    /// </summary>
    protected virtual bool IsBackButtonAllowed()
    {
        return m_isBackButtonAllowed;
    }
}
