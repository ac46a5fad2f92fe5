using System; 
using System.Collections.Generic; 
using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// This is the base class for UI Screens.
/// A screen is any full screen view that doesn't "pop up" over another screen.
/// They are the backbone of the state machine.
/// </summary>
[RequireComponent(typeof(HutchAnimatedUI))]
[RequireComponent(typeof(ScreenEventCollector))]
[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(AudioEventRouter))]
public class HutchScreenBase : MonoBehaviour, IScreenEventListener, IRapidActionListener, IScreenTransitionListener, ICloneAndDeprecate
{
	protected const string k_transitionIn = "TransitionIn";
	protected const string k_transitionOut = "TransitionOut";

	/// <summary>
	/// This is a list of all the canvases that make up this screen.
	/// They will be enabled or disabled depending on if the screen is open or not.
	/// </summary>
	[SerializeField]
	private Canvas[] m_canvases;

	[HideInInspector]
	[SerializeField]
	private RuntimeAnimatorController m_customController;

	[HideInInspector]
	[SerializeField]
	private bool m_flickerCanvases;

	/// <summary>
	/// This will set the overlays as defined in the inspector. If false, nothing will happen here and it will be assumed 
	/// that the overlays are set by something else.
	/// </summary>
	[SerializeField]
	private bool m_setOverlays;

	/// <summary>
	/// The animation manager. Controls the screen transitions in and out.
	/// </summary>
	private HutchAnimatedUI m_animManager;
	/// <summary>
	/// True if this screen is a popup.
	/// </summary>
	private bool m_isPopup;
	/// <summary>
	/// True if this screen is an overlay.
	/// </summary>
	private bool m_isOverlay;
	/// <summary>
	/// False until the screen is told to open for the first time.
	/// Prevents transition callbacks from firing after the screen has closed and been re-enabled by the canvas group.
	/// Reset when fully closed.
	/// </summary>
	private bool m_hasCalledOpen;
	/// <summary>
	/// If this screen is a popup, this defines the name of the popup we have.
	/// </summary>
	private PopupNames m_popupName;
	/// <summary>
	/// If this screen is a screen, this defines the name of the screen.
	/// </summary>
	private ScreenNames m_screenName;
	/// <summary>
	/// The name of the screen we are coming from. 
	/// This is used when pressing the back button when the screen doesn't have a defined back action.
	/// </summary>
	private ScreenNames m_source;
	/// <summary>
	/// The name of the screen we are coming from. 
	/// This is sent along to ensure we can return to the same instance of a screen if it's made abstract.
	/// </summary>
	private HutchScreenBase m_sourceObj;
	/// <summary>
	/// Our main canvas group, contols the block raycasts variable.
	/// </summary>
	private CanvasGroup m_canvasGroup;
	/// <summary>
	/// Overlay ignores collisions until it can be enabled during a one-ness cycle.
	/// </summary>
	private bool m_hasCollided;

	/// <summary>
	/// If true, raycasts will continue up the chain to the next screen beyond the overlay.
	/// Overrides the inspector value and is always true for overlays, which should never pass raycasts on to their parent screens.
	/// </summary>
	private bool m_ignoreRaycastBack;

	/// <summary>
	/// If frequent checking whether we have listeners is to be avoided.
	/// </summary>
	private bool m_hasListeners;

	/// <summary>
	/// The default sorting order defined in the prefab.
	/// </summary>
	private int m_defaultSorting;

	private ZalnoviaRectMask2D[] m_rectMasks;

	/// <summary>
	/// For directional transitions.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private ScreenAnimationNamesClass m_animationType = new ScreenAnimationNamesClass(ScreenAnimationNames.Default);
	/// <summary>
	/// The action to perform on the back button.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private BackActionTypeClass m_backActionType = new BackActionTypeClass(BackActionType.Default);
	/// <summary>
	/// For BackAction_Screen only. The screen to navigate to.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private ScreenNamesClass m_backButtonScreen = new ScreenNamesClass();
	/// <summary>
	/// For BackAction_Popup only. The popup to navigate to.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private PopupNamesClass m_backButtonPopup = new PopupNamesClass();
	[HideInInspector]
	[SerializeField]
	private ScreenNamesClass m_backButtonFallback = new ScreenNamesClass();

	/// <summary>
	/// The list of overlays this screen has that are not affected by optional state management. Defined in the inspector.
	/// </summary>
	[SerializeField]
	private OverlayNamesClass[] m_overlays = new OverlayNamesClass[2];
	/// <summary>
	/// The list of overlays this screen has that can be state managed. Defined in the inspector.
	/// </summary>
	[SerializeField]
	private OptionalOverlayNamesClass[] m_optionalOverlays = new OptionalOverlayNamesClass[2];
	[SerializeField]
	private List<ScreenTransitionListener> m_listeners = new List<ScreenTransitionListener>();
	
	/// <summary>
	/// Starts true, so the first Open passes only because m_hasCalledOpen is still false.
	/// </summary>
	private bool m_isOpen = true;

	protected List<RouterSubscription> m_eventSubscriptions = new List<RouterSubscription>();

	[HideInInspector]
	[SerializeField]
	private bool m_justAdded = true;
	
	//*******************************************************************************
	//Getters and setters
	//*******************************************************************************
	public bool IsPopup { get { return m_isPopup; } set { m_isPopup = value; } }
	public bool IsOverlay { get { return m_isOverlay; } set { m_isOverlay = value; } }
	public bool IsOpen { get { return m_isOpen; } }
	public bool DoesSetOverlays { get { return m_setOverlays; } set { m_setOverlays = value; } }
	public ScreenAnimationNames AnimationType { get { return m_animationType.Value; } set { m_animationType.Value = value; } }
	public PopupNames PopupName { get { return m_popupName; } set { m_popupName = value; } }
	public ScreenNames ScreenName { get { return m_screenName; } set { m_screenName = value; } }
	public ScreenNames Source
	{
		get
		{	
			// The fallback applies only when neither a source name nor a source object is
			// recorded. A source object with a None name still returns None.
			if (m_source == ScreenNames.None && m_sourceObj == null)
			{
				return m_backButtonFallback.Value;
			}
			else
			{
				return m_source;
			}
		}
		set { m_source = value; }
	}

	public HutchScreenBase SourceObj { get { return m_sourceObj; } set { m_sourceObj = value; } }
	public Canvas[] Canvases { get { return m_canvases; } }
	public CanvasGroup CanvasGroup { get { return m_canvasGroup; } }
	public bool HasCollided { get { return m_hasCollided; } set { m_hasCollided = value; } }
	public OverlayNamesClass[] Overlays { get { return m_overlays; } set { m_overlays = value; } }
	public OptionalOverlayNamesClass[] OptionalOverlays { get { return m_optionalOverlays; } set { m_optionalOverlays = value; } }
	public bool FlickerCanvases { get { return m_flickerCanvases; } set { m_flickerCanvases = value; } }
	public int DefaultSorting { get { return m_defaultSorting; } set { m_defaultSorting = value; } }

	public BackActionType BackAction { get { return m_backActionType.Value; } set { m_backActionType.Value = value; } }
	public ScreenNames BackButtonScreen { get { return m_backButtonScreen.Value; } set { m_backButtonScreen.Value = value; } }
	public PopupNames BackButtonPopup { get { return m_backButtonPopup.Value; } set { m_backButtonPopup.Value = value; } }
	/// <summary>
	/// Overlays always report true, whatever was last assigned through the setter.
	/// </summary>
	public bool IgnoreRaycastBack { get { return m_ignoreRaycastBack || m_isOverlay; } set { m_ignoreRaycastBack = value; } }
	public bool WasJustAdded { get { return m_justAdded; } set { m_justAdded = value; } }
	//*******************************************************************************
	//MonoBehaviour Lifecycle
	//*******************************************************************************
	protected virtual void Awake() 
	{
		// m_hasListeners is a cached flag, refreshed here, in RefreshContent, Register and
		// Deregister. A change to m_listeners made any other way is ignored by the transition
		// callbacks until one of these runs.
		m_hasListeners = m_listeners.Count > 0;
		m_animManager = GetComponent<HutchAnimatedUI>();
		m_canvasGroup = GetComponent<CanvasGroup>();

		if (m_animManager != null)
		{
			// Only Custom and Default replace the controller. Any other type keeps the controller
			// already on the Animator. Both branches expect an Animator on this object.
			switch (m_animationType.Value)
			{
			case ScreenAnimationNames.Custom:
			{
				GetComponent<Animator>().runtimeAnimatorController = m_customController; 
				break;
			}
			case ScreenAnimationNames.Default:
			{
				GetComponent<Animator>().runtimeAnimatorController = null;	
				break;
			}
			}
			// The animation manager and its Animator start disabled; they are not enabled anywhere
			// in this class.
			m_animManager.enabled = false;
			m_animManager.GetComponent<Animator>().enabled = false;
		}
		
		// Canvases are only auto-found when the inspector list is empty. Inactive children are
		// included.
		if (m_canvases == null || m_canvases.Length == 0)
		{
			FindCanvases();
		}

		// Masks are cached once, so masks added under this screen later are not toggled by the
		// transition callbacks.
		m_rectMasks = GetComponentsInChildren<ZalnoviaRectMask2D>();
	}
	
	protected virtual void Start() 
	{
		// m_isOpen starts true, so a screen that nobody opened or closed before Start opens itself
		// here with a null payload and runs both transition-in callbacks.
		if (m_isOpen && !m_hasCalledOpen)
		{
			RefreshContent(null);
			OpenImmediate(true);
		}
	}

	protected virtual void OnDestroy()
	{
		Unsubscribe();
	}

	//*******************************************************************************
	//Canvas Management
	//*******************************************************************************
	/// <summary>
	/// Automatically finds and assigns all canvases.
	/// Useful when instantiating a screen from code to automatically find all the canvases that make it up.
	/// </summary>
	public void FindCanvases()
	{
		m_canvases = this.GetComponentsInChildren<Canvas>(true); //Find our canvases
	}
	/// <summary>
	/// When first initializing the screens, they won't have been called open so they can't open by an EnableCanvas.
	/// So this makes sure they are called open at least once before even a CloseImmediate happens.
	/// </summary>
	public virtual void OpenImmediate(bool transitionCallbacks = false)
	{
		// When callbacks are requested on a screen that is already open, alpha and canvases are
		// left alone, but the open events, overlay refresh and callbacks below still run.
		if (!m_isOpen || !transitionCallbacks)
		{
			m_isOpen = true;
			m_canvasGroup.alpha = 1;
			EnableCanvas(true);
		}
		
		if (!m_isOverlay)
		{
			if (!m_isPopup)
			{
				// Without callbacks, only full screens are marked as opened here; popups and
				// overlays are marked only when transitionCallbacks is true.
				m_hasCalledOpen = true;
				EventRouter.Global.RouteEvent(WelnoDexEventCode.ScreenOpened, this);
			}
			else
			{
				EventRouter.Global.RouteEvent(WelnoDexEventCode.PopupOpened, this);
			}
		}
		RefreshOverlays(true);

		if (transitionCallbacks)
		{
			m_hasCalledOpen = true;
			OnWillTransitionIn();
			OnHasTransitionedIn();
		}
	}
	public virtual void CloseImmediate(bool transitionCallbacks = false)
	{
		// Canvases are hidden before Close, so nothing is drawn during the out animation; Close
		// still fires OnWillTransitionOut and the out trigger, and does nothing if the screen is
		// already closed.
		EnableCanvas(false);
		Close();
	}
	
	public void EnableCanvas(bool state)
	{
		for (int i = 0; i < m_canvases.Length; ++i)
		{
			if (m_canvases[i] != null)
			{
				m_canvases[i].enabled = state;
			}
		}
		// The component's enabled flag follows the canvases, so a hidden screen is also a disabled
		// behaviour.
		this.enabled = state;
	}

	/// <summary>
	/// Sets the order of all boards in a screen such that the lowest board sorting order is set to the given number and the rest of the boards scale accordingly.
	/// </summary>
	/// <param name="sortingOrder">The lowest sorting order set amongst all boards in the screen.</param>
	public void SetSortingOver(int sortingOrder)
	{
		// Shifts every canvas by the same amount so their relative order is kept. Example: orders
		// 5, 7 and 10 with sortingOrder 20 become 20, 22 and 25. With no canvases, nothing
		// changes.
		int lowestSortingOrder = int.MaxValue;
		for (int i = 0; i < m_canvases.Length; ++i)
		{
			if (m_canvases[i].sortingOrder < lowestSortingOrder) 
			{
				lowestSortingOrder = m_canvases[i].sortingOrder;
			}
		}
		if (lowestSortingOrder < int.MaxValue)
		{
			for (int i = 0; i < m_canvases.Length; ++i)
			{
				m_canvases[i].sortingOrder = m_canvases[i].sortingOrder - lowestSortingOrder + sortingOrder;
			}
		}
	}
	/// <summary>
	/// Scans the canvases for the highest canvas sorting order.
	/// </summary>
	/// <returns></returns>
	public int GetHighestSortingOrder()
	{
		int highestSortingOrder = int.MinValue;
		for (int i = 0; i < m_canvases.Length; ++i)
		{
			if (m_canvases[i].sortingOrder > highestSortingOrder)
			{
				highestSortingOrder = m_canvases[i].sortingOrder;
			}
		}
		// With no canvases, 0 is returned rather than int.MinValue.
		if (highestSortingOrder == int.MinValue)
		{
			return 0;
		}
		else
		{
			return highestSortingOrder;
		}
	}
	/// <summary>
	/// Scans the canvases for the lowest canvas sorting order.
	/// </summary>
	/// <returns></returns>
	public int GetLowestSortingOrder()
	{
		int lowestSortingOrder = int.MaxValue;
		for (int i = 0; i < m_canvases.Length; ++i)
		{
			if (m_canvases[i].sortingOrder < lowestSortingOrder)
			{
				lowestSortingOrder = m_canvases[i].sortingOrder;
			}
		}
		// With no canvases, 0 is returned rather than int.MaxValue.
		if (lowestSortingOrder == int.MaxValue)
		{
			return 0;
		}
		else
		{
			return lowestSortingOrder;
		}
	}

	//*******************************************************************************
	//Open/Close
	//*******************************************************************************
	/// <summary> 
	/// Tells the screen to open. Any animations and "open" logic is handled in this function.
	/// </summary>
	public virtual void Open()
	{
		// Either condition is enough: a closed screen reopens, and an open one that was never
		// called open still runs the open path once.
		if (!m_isOpen || !m_hasCalledOpen)
		{
			m_hasCalledOpen = true;
			m_isOpen = true;

			if (m_canvasGroup != null)
			{
				m_canvasGroup.blocksRaycasts = true;
			}

			//the overlay tells everyone else to pay attention, but doesn't need to go through the transition process or other fancy stuff
			if (!m_isOverlay)
			{
				if (!m_isPopup)
				{
					//the screen is initially opening and has not set the defaults on the overlays yet
					EventRouter.Global.RouteEvent(WelnoDexEventCode.ScreenOpened, this);
				}
				else
				{
					EventRouter.Global.RouteEvent(WelnoDexEventCode.PopupOpened, this);
				}
			}

			// OnWillTransitionIn runs before the trigger is set. The pending out trigger is reset
			// first so the two are never set together, and OnHasTransitionedIn is handed over to
			// run when the in transition finishes.
			OnWillTransitionIn();
			if (m_animManager != null)
            {
				m_animManager.ResetTrigger(k_transitionOut);
				m_animManager.SetTrigger(k_transitionIn, OnHasTransitionedIn); 
			}
			EnableCanvas(true);
			RefreshOverlays();
		}
		//Flicker canvases off and on again if necessary due to update order issues that arose.
		if (m_flickerCanvases || m_isOverlay)
		{
			EnableCanvas(false);
			EnableCanvas(true);
		}
	}

	/// <summary>
	/// Tells the screen to close.
	/// </summary>
	public virtual void Close()
	{
		// Only an open screen closes, so repeated Close calls are no-ops. OnWillTransitionOut also
		// disposes every event subscription, so handlers added with SubscribeTo must be added
		// again on each open.
		if (m_isOpen)
		{
			m_isOpen = false;
			OnWillTransitionOut();
			m_canvasGroup.blocksRaycasts = false;
			m_animManager.ResetTrigger(k_transitionIn);
			m_animManager.SetTrigger(k_transitionOut, OnHasTransitionedOut);
		}
	}

	//*******************************************************************************
	//Event Handlers - Interaction (IScreenEventListener)
	//*******************************************************************************
	/// <summary>
	/// The user has pressed a back button.
	/// </summary>
	public virtual void OnBackButton() 
	{
		if (m_isOpen)
		{
			BackActionType action = m_backActionType.Value;
			//If the back button action is the default, it determines its action based on its parent
			if (m_backActionType.Value == BackActionType.Default)
			{
				if (m_isPopup)
				{
					action = BackActionType.Close;
				}
				else if (m_isOverlay)
				{
					action = BackActionType.RaycastSendBack;
				}
				else
				{
					action = BackActionType.PreviousScreen;
				}
			}
		
			switch (action)
			{
			case BackActionType.Close:
			{
				Close();
				break;
			}
			case BackActionType.GoToScreen:
			{
				// A None target makes this action do nothing, and the screen stays open.
				if (m_backButtonScreen.Value != ScreenNames.None)
				{
					object payload = CreateScreenPayload(m_backButtonScreen.Value, null);
					// This passes false as the third argument and closes before routing, while
					// GoToScreenWithPayload passes true and routes before closing.
					EventPayloadGoToScreen goToScreen = new EventPayloadGoToScreen(m_backButtonScreen.Value, payload, false);
					if (!m_isOverlay)
					{
						Close(); //the overlay passes this context to the actual screen, so let the screen close itself
					}
					EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, goToScreen);
				}
				break;
			}
			case BackActionType.OpenPopup:
			{
				if (m_backButtonPopup.Value != PopupNames.None)
				{
					object payload = CreatePopupPayload(m_backButtonPopup.Value, null);
					EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, new object[] { m_backButtonPopup.Value, payload});
				}
				break;
			}
			case BackActionType.PreviousScreen:
			{
				// Source falls back to m_backButtonFallback, so a fallback set in the inspector
				// allows a back step even when no source was recorded.
				if ((Source != ScreenNames.None || m_sourceObj != null))
				{
					Close();
					EventRouter.Global.RouteEvent(WelnoDexEventCode.Back);
					
				}
				break;
			}
			case BackActionType.RaycastSendBack:
			{
				// This stays true after the event; nothing in this class sets it back.
				m_ignoreRaycastBack = true;
				EventRouter.Global.RouteEvent(WelnoDexEventCode.RaycastAndBack);
				break;
			}
			}
		}
	}
	
	//The player has confirmed a choice in a popup. Close the popup.
	public virtual void Confirm(GameObject source = null)
	{
		if (m_isPopup)
		{
			Close();
		}
	}
	
	//The player has cancelled out of a popup. Close the popup.
	public virtual void Cancel(GameObject source = null)
	{
		if (m_isPopup)
		{
			Close();
		}
	}
	
	//The player has pressed a NavigateToPrev button
	public virtual void Prev(GameObject source = null)
	{
	}

	public virtual void Next(GameObject source = null)
	{
	}

	//Tells the currently open screen to go somewhere.
	public virtual void GoToScreen(ScreenNames target, GameObject source = null)
	{
		object payload = CreateScreenPayload(target, source);
		GoToScreenWithPayload(target, payload);
	}
	
	//Tells the currently open screen to open a popup.
	public virtual void OpenPopup(PopupNames target, GameObject source = null)
	{
		object payload = CreatePopupPayload(target, source);
		OpenPopupWithPayload(target, payload);
	}
	
	//Tells the currently open screen to open an overlay.
	public virtual void OpenOverlay(OverlayNames target, bool immediate = false)
	{
		object payload = CreateOverlayPayload(target, null);
		OpenOverlayWithPayload(target, payload, immediate);
	}

	//selecting slate in library
	public virtual void Select(int index, GameObject source = null)
	{
	}

	//deselecting slate in library
	public virtual void Deselect(int index, GameObject source = null)   
	{
	}

	public virtual bool RapidActionStart(RapidActionType action, string custom, GameObject source) {
		return true;
	}

	public virtual void RapidActionEnd(RapidActionType action, string custom, GameObject source) { }
	public virtual void RapidAction(RapidActionType action, string custom, GameObject source) { }
	public virtual void RapidActionPressure(RapidActionType action, float pressure, string custom, GameObject source) { }

	//*******************************************************************************
	//Event Handlers - Transitions
	//*******************************************************************************
	
	/// <summary>
	/// This is the first thing that happens when a screen is told to open. The payload will not necessarily be the same one given to the
	/// previous screen, particularly if the source screen was a popup or overlay.
	/// </summary>
	/// <param name="payload">The payload given to this screen from EventRouter. The contents depend on who gave it the payload.</param>
	public virtual void RefreshContent(object payload)
	{
		// The flag is recomputed here because this can run before any Register call, for example
		// from Start.
		m_hasListeners = m_listeners.Count > 0;
		if (m_hasListeners)
		{
			for (int i = 0; i < m_listeners.Count; ++i)
			{
				if (m_listeners[i] != null)
				{
					m_listeners[i].RefreshContent(payload);
				}
			}
		}
	}
	
	/// <summary>
	/// The screen has received a command to open and the opening animation has started.
	/// </summary>
	public virtual void OnWillTransitionIn()
	{
		if (m_hasListeners)
		{
			for (int i = 0; i < m_listeners.Count; ++i)
			{
				if (m_listeners[i] != null)
				{
					m_listeners[i].OnWillTransitionIn();
				}
			}
		}

		// Masks are switched on for the in transition and off only after the out transition
		// completes.
		if (m_rectMasks != null)
		{
			for (int i = 0; i < m_rectMasks.Length; ++i)
			{
				m_rectMasks[i].enabled = true;
			}
		}
	}
	/// <summary>
	/// The screen just finished transitioning from closed to open.
	/// </summary>
	public virtual void OnHasTransitionedIn()
	{
		if (m_hasListeners)
		{
			for (int i = 0; i < m_listeners.Count; ++i)
			{
				if (m_listeners[i] != null)
				{
					m_listeners[i].OnHasTransitionedIn();
				}
			}
		}
	}
	
	/// <summary>
	/// The screen has received a command to close and the closing animation has started.
	/// </summary>
	public virtual void OnWillTransitionOut()
	{
		if (m_hasListeners)
		{
			for (int i = 0; i < m_listeners.Count; ++i)
			{
				if (m_listeners[i] != null)
				{
					m_listeners[i].OnWillTransitionOut();
				}
			}
		}
		// Subscriptions end as soon as closing starts, so no routed event reaches this screen
		// during its out animation.
		Unsubscribe();
	}
	
	/// <summary>
	/// The screen just finished transitioning from open to closed.
	/// </summary>
	public virtual void OnHasTransitionedOut()
	{
		// Canvases are hidden and the animator is put to sleep before listeners hear about it, and
		// ScreenClosed or PopupClosed is routed last of all.
		EnableCanvas(false);
		m_animManager.SleepAnimator();
		if (m_hasListeners)
		{
			for (int i = 0; i < m_listeners.Count; ++i)
			{
				if (m_listeners[i] != null)
				{
					m_listeners[i].OnHasTransitionedOut();
				}
			}
		}

		if (m_rectMasks != null)
		{
			for (int i = 0; i < m_rectMasks.Length; ++i)
            {
				m_rectMasks[i].enabled = false;
            }
		}
		if (!m_isOverlay)
		{
			if (!m_isPopup)
			{
				EventRouter.Global.RouteEvent(WelnoDexEventCode.ScreenClosed, this);
			}
			else
			{
				EventRouter.Global.RouteEvent(WelnoDexEventCode.PopupClosed, this);
			}
		}
	}
	
	//*******************************************************************************
	//Payload Creation
	//*******************************************************************************
	/// <summary>
	/// Creates a custom payload based on what is going to happen next.
	/// Should be overridden on a per screen basis to automatically determine what needs to happen next.
	/// </summary>
	/// <param name="target">The screen we are going to.</param>
	/// <param name="source">The gameobject that we got the screen request from.</param>
	/// <returns>The payload given to the previous screen when a GoToScreenCommand happens.</returns>
	protected virtual object CreateScreenPayload(ScreenNames target, GameObject source) { return null; }
	
	/// <summary>
	/// Creates a custom payload based on what is going to happen next.
	/// Should be overridden on a per screen basis to automatically determine what needs to happen next.
	/// </summary>
	/// <param name="target">The popup we are going to.</param>
	/// <param name="source">The gameobject that we got the popup request from.</param>
	/// <returns>The payload given to the previous screen when an OpenPopupCommand happens.</returns>
	protected virtual object CreatePopupPayload(PopupNames target, GameObject source) { return null; }
	
	/// <summary>
	/// Creates a custom payload based on what is going to happen next.
	/// Should be overridden on a per screen basis to automatically determine what needs to happen next.
	/// </summary>
	/// <param name="target">The overlay we are going to.</param>
	/// <param name="source">The gameobject that we got the overlay request from.</param>
	/// <returns>The payload given to the previous screen when an OpenOverlayCommand happens.</returns>
	protected virtual object CreateOverlayPayload(OverlayNames target, GameObject source) 
	{
		// Unlike the screen and popup payloads, the default overlay payload is this screen's name
		// rather than null.
		return m_screenName;
	}

	public virtual void Register(ScreenTransitionListener listener)
	{
		// Registering the same listener twice has no effect.
		if (!m_listeners.Contains(listener))
		{
			m_listeners.Add(listener);
		}
		m_hasListeners = m_listeners.Count > 0;
	}
	public virtual void Deregister(ScreenTransitionListener listener)
	{
		// Removing a listener that was never registered leaves the list unchanged.
		m_listeners.Remove(listener);
		m_hasListeners = m_listeners.Count > 0;
	}
	
	//*******************************************************************************
	//Overlays
	//*******************************************************************************
	protected virtual void OnOverlaysRefreshed() { }
	void RefreshOverlays(bool immediate = false)
	{
		// Only full screens with m_setOverlays set manage overlays; popups and overlays never do.
		if (m_setOverlays && !m_isOverlay && !m_isPopup)
		{
			List<OverlayNamesClass> overlaysToOpen = new List<OverlayNamesClass>();
			List<OverlayNames> overlaysToRemove = new List<OverlayNames>();
			if (m_optionalOverlays != null && m_optionalOverlays.Length > 0)
			{
				for (int i = 0; i < m_optionalOverlays.Length; ++i)
				{
					if (m_optionalOverlays[i].Value != OverlayNames.None)
					{
						switch(m_optionalOverlays[i].State)
						{
						case OptionalOverlayNamesClass.StateName.Active:
							overlaysToOpen.Add(m_optionalOverlays[i]);
							break;
						// One-shot states are consumed by a single refresh: after this pass the
						// entry is reset to None, which neither opens nor removes anything, so the
						// next refresh falls back to the fixed overlays alone.
						case OptionalOverlayNamesClass.StateName.ActiveOneShot:
							overlaysToOpen.Add(m_optionalOverlays[i]);
							m_optionalOverlays[i].State = OptionalOverlayNamesClass.StateName.None;
							break;
						case OptionalOverlayNamesClass.StateName.Disabled:
							overlaysToRemove.Add(m_optionalOverlays[i].Value); 
							break;
						case OptionalOverlayNamesClass.StateName.DisabledOneShot:
							overlaysToRemove.Add(m_optionalOverlays[i].Value); 
							m_optionalOverlays[i].State = OptionalOverlayNamesClass.StateName.None;
							break;
						}
					}
				}
			}
			if (m_overlays != null && m_overlays.Length > 0)
			{
				for (int i = 0; i < m_overlays.Length; ++i)
				{
					// A Disabled or DisabledOneShot optional entry suppresses the fixed overlay
					// with the same name. Optional overlays are added before fixed ones, so they
					// open first, and a name that is both Active optional and fixed is added
					// twice.
					if (m_overlays[i].Value != OverlayNames.None && !overlaysToRemove.Contains(m_overlays[i].Value))
					{
						overlaysToOpen.Add(m_overlays[i]);
					}
				}
			}
			
			//If nothing was open, we are setting this screen to have to have no overlays and overriding the inspector here.
			if (overlaysToOpen.Count == 0) 
			{
				OverlayNamesClass none = new OverlayNamesClass();
				none.Value = OverlayNames.None;
				overlaysToOpen.Add(none);
			}
			//Order matters when opening, since they aren't looked up by enum name.
			for (int i = 0; i < overlaysToOpen.Count; ++i)
			{
				OpenOverlay(overlaysToOpen[i].Value, immediate);
			}
			// This runs after every OpenOverlay call, so the router learns the full set to keep
			// only once all of them have been requested.
			EventRouter.Global.RouteEvent(WelnoDexEventCode.CloseUnusedOverlays, overlaysToOpen.ToArray());
			OnOverlaysRefreshed();
		}
	}
	
	//-------------------------
	//CHANGE METHODS
	private void GoToScreenWithPayload(ScreenNames target, object payload)
	{
		EventPayloadGoToScreen goToScreen = new EventPayloadGoToScreen(target, payload, true);
		EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, goToScreen);
		if (!m_isOverlay)
		{
			Close();
		}
	}
	
	private void OpenPopupWithPayload(PopupNames target, object payload)
	{
		EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, new object[] { target, payload });
	}
	
	private void OpenOverlayWithPayload(OverlayNames target, object payload, bool immediate = false)
	{
		EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenOverlay, new object[] { target, payload, immediate});
	}

	#region Event handlers

	/// <summary>
	/// Clears all event Subscriptions related to this screen.
	/// </summary>
	void Unsubscribe()
	{
		// Every subscription is disposed, then the list is cleared. This runs both when closing
		// starts and on destroy.
		int count = m_eventSubscriptions.Count;
		for (int i = 0; i < count; ++i)
		{
			m_eventSubscriptions[i].Dispose();
		}
		m_eventSubscriptions.Clear();
	}

	/// <summary>
	/// Each subscription is stored so that it is disposed when the screen starts closing or is
	/// destroyed.
	/// </summary>
	protected void SubscribeTo(Enum enumType, EventRouter.Handler0 callback)
	{
		m_eventSubscriptions.Add(EventRouter.Global.Subscribe(callback, enumType));
	}
	protected void SubscribeTo(Enum enumType, EventRouter.Handler1 callback)
	{
		m_eventSubscriptions.Add(EventRouter.Global.Subscribe(callback, enumType));
	}
	protected void SubscribeTo(Enum enumType, EventRouter.Handler2 callback)
	{
		m_eventSubscriptions.Add(EventRouter.Global.Subscribe(callback, enumType));
	}
	#endregion

}
