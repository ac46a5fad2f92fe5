/*
 * A UI button that turns a pointer press, or a held mapped key, into start, repeat, pressure and
 * end calls on a parent ScreenEventCollector, or into a global screen or popup navigation event.
 * SetPressed is the single place where presses begin and end; the pointer callbacks, the key
 * polling in UpdateInput and the release fallback in Update all go through it. Each frame, Update
 * works out the cooldown, re-fires held actions through CheckNextTrigger, fills the cooldown
 * gauge, and samples pressure. It then polls keys and finally has UpdateState choose a visual
 * state, which OnStateChange turns into animator triggers. Awake caches components and presence
 * flags that every later method relies on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(UISleepMonoUpdate))]
[RequireComponent(typeof(RectTransform))]
public class ZalnoviaRapidActionButton : ZalnoviaEventTrigger, ICloneAndDeprecate
{
    /// <summary>
    /// Trigger and parameter names passed to the HutchAnimatedUI; OnClick fires on each action,
    /// OnDisabledClick on a press while not interactable.
    /// </summary>
    private const string k_normalTrigger = "Normal";
    private const string k_disabledTrigger = "Disabled";
    private const string k_pressedTrigger = "Pressed";
    private const string k_cooldownTrigger = "Cooldown";
    private const string k_clickTrigger = "OnClick";
    private const string k_disabledClickTrigger = "OnDisabledClick";
    private const string k_pressureParameter = "Pressure";
    /// <summary>
    /// None is only the starting value; UpdateState never produces it, so the first UpdateState
    /// after Awake always calls OnStateChange.
    /// </summary>
    public enum RapidActionButtonState
    {
        None = -1,
        Normal,
        Pressed,
        Disabled,
        Cooldown
    }
    [HideInInspector][SerializeField] private bool m_interactable = true;
    [HideInInspector][SerializeField] private RapidActionTypeClass m_actionType = new RapidActionTypeClass();
    [HideInInspector][SerializeField][Tooltip("If this is set to a value above zero then the action will tigger every N seconds so long as the button is held down.")] private float m_cooldownTime = 0.5f;
    [HideInInspector][SerializeField] private ButtonAnimationNamesClass m_animationType = new ButtonAnimationNamesClass(ButtonAnimationNames.Default);
    [HideInInspector][SerializeField][Tooltip("If this flag is set then the animator will get a \"Cooldown\" trigger.")] private bool m_useCooldownState;
    [HideInInspector][SerializeField] private bool m_useCooldownGauge;
    [HideInInspector][SerializeField] private SoundClipNamesClass m_buttonDownSound = new SoundClipNamesClass(SoundClipNames.None);
    [HideInInspector][SerializeField] private SoundClipNamesClass m_buttonUpSound = new SoundClipNamesClass(SoundClipNames.None);
    [HideInInspector][SerializeField] private SoundClipNamesClass m_triggerSound = new SoundClipNamesClass(SoundClipNames.None);
    [HideInInspector][SerializeField] private SoundClipNamesClass m_disabledSound = new SoundClipNamesClass(SoundClipNames.None);
    [HideInInspector][SerializeField] private Image m_cooldownGauge;
    [HideInInspector][SerializeField] private string m_customActionString = "custom1";
    [HideInInspector][SerializeField] private ScreenEventCollector m_parentScreen;
    [HideInInspector][SerializeField] private RuntimeAnimatorController m_customController;
    [HideInInspector][SerializeField] private bool m_useBlendTree = true;
    [HideInInspector][SerializeField] private bool m_isPressureSensitive = false;
    /// <summary>
    /// The two bounds map raw touch pressure onto the 0..1 animator parameter; with 0 and 2, a
    /// pressure of 1 gives 0.5.
    /// </summary>
    [HideInInspector][SerializeField][Range(0f, 5f)] private float m_minPressure = 0f;
    [HideInInspector][SerializeField][Range(0f, 5f)] private float m_maxPressure = 2f;
    /// <summary>
    /// Holding any one of these keys counts as a press; UpdateInput turns it into simulated pointer
    /// events.
    /// </summary>
    [SerializeField] private KeyCode[] m_keyMappings;
    /// <summary>
    /// Minimum seconds between pressure samples; 0.016 is roughly one frame at 60 fps.
    /// </summary>
    [HideInInspector][SerializeField][Range(0.016f, 0.25f)] private float m_sampleTime = 0.016f;
    [HideInInspector][SerializeField] private ScreenNamesClass m_targetScreen = new ScreenNamesClass();
    [HideInInspector][SerializeField] private PopupNamesClass m_targetPopup = new PopupNamesClass();

    private RapidActionButtonState m_currentState = RapidActionButtonState.None;
    private bool m_isCoolingDown;
    private bool m_isPressed;
    private bool m_hasAnim;
    private bool m_hasGauge;
    /// <summary>
    /// Measured in scaled Time.time, while m_enableTime and m_noStateChangeUntil use unscaled time,
    /// so pausing time scale stalls the cooldown but not the state freeze.
    /// </summary>
    private float m_nextTrigger;
    private float m_nextPressureUpdate;
    private float m_enableTime;
    private float m_noStateChangeUntil;
    private bool m_hasParentScreen;
    /// <summary>
    /// Key state from the previous poll, compared in UpdateInput to detect key down and key up.
    /// </summary>
    private bool m_isKeyPressed;

    private RectTransform m_rectTransform;
    private HutchAnimatedUI m_animManager;
    private Canvas m_parentCanvas;

    [HideInInspector][SerializeField]
    private bool m_justAdded = true;

    public bool WasJustAdded
    {
        get { return m_justAdded; }
        set { m_justAdded = value; }
    }
    public bool Interactable
    {
        get
        {
            return m_interactable;
        }
        set
        {
            m_interactable = value;
        }
    }
    public RapidActionType ActionType
    {
        get
        {
            return m_actionType.Value;
        }
        set
        {
            m_actionType.Value = value;
        }
    }
    /// <summary>
    /// Reads the field live, unlike m_hasParentScreen, which is cached only in Awake and
    /// OnTransformParentChanged.
    /// </summary>
    public bool HasParentScreen
    {
        get
        {
            return m_parentScreen != null;
        }
    }
    public ButtonAnimationNames ButtonAnimationType
    {
        get
        {
            return m_animationType.Value;
        }
        set
        {
            m_animationType.Value = value;
        }
    }
    public float CooldownTime
    {
        get
        {
            return m_cooldownTime;
        }
        set
        {
            m_cooldownTime = value;
        }
    }
    public bool UseCooldownGauge
    {
        get
        {
            return m_useCooldownGauge;
        }
    }
    public string CustomAction
    {
        get
        {
            return m_customActionString;
        }
        set
        {
            m_customActionString = value;
        }
    }
    public Image CooldownGauge
    {
        get
        {
            return m_cooldownGauge;
        }
        set
        {
            m_cooldownGauge = value;
            // Refreshing the flag lets Update drive a gauge assigned after Awake.
            m_hasGauge = m_cooldownGauge != null;
        }
    }
    /// <summary>
    /// Caches components and presence flags so Update can skip null checks each frame.
    /// </summary>
    private void Awake()
    {
        m_rectTransform = GetComponent<RectTransform>();
        m_hasParentScreen = m_parentScreen != null;
        m_animManager = GetComponent<HutchAnimatedUI>();
        m_hasAnim = m_animManager != null;
        m_hasGauge = m_cooldownGauge != null;
        m_parentCanvas = GetComponentInParent<Canvas>();

        if (m_hasAnim)
        {
            // Custom installs the serialized controller and Default clears it; any other animation
            // name leaves the Animator's controller as it is.
            switch (m_animationType.Value)
            {
                case ButtonAnimationNames.Custom:
                    {
                        GetComponent<Animator>().runtimeAnimatorController = m_customController;
                        break;
                    }
                case ButtonAnimationNames.Default:
                    {
                        GetComponent<Animator>().runtimeAnimatorController = null;
                        break;
                    }
            }
        }
        GetComponent<UISleepMonoUpdate>().TargetScript = this;
    }

    private void OnEnable()
    {
        // OnStateChange compares against this to skip the Pressed animation for presses within
        // 0.25 s of enabling.
        m_enableTime = Time.unscaledTime;
    }

    /// <summary>
    /// The order matters: the cooldown flag and release fallback come first, then pressure, then
    /// key polling, and UpdateState runs last so it sees this frame's changes.
    /// </summary>
    private void Update()
    {
        if (Application.isPlaying)
        {
            if (ActionHasCooldown())
            {
                m_isCoolingDown = Time.time <= m_nextTrigger;
                // Repeat firing needs a parent screen, a live press, interactability and a
                // positive cooldown; otherwise only the press itself can fire.
                if (m_hasParentScreen && m_isPressed && m_interactable && m_cooldownTime > 0f)
                {
                    CheckNextTrigger();
                }
                if (m_hasGauge && m_useCooldownGauge)
                {
                    if (m_isCoolingDown)
                    {
                        // The gauge drains from 1 to 0: with a cooldown of 0.5, m_nextTrigger 10.4
                        // and time 10.2, the fill is 0.4.
                        m_cooldownGauge.fillAmount = Mathf.Clamp01((m_nextTrigger - Time.time) / m_cooldownTime);
                        if (!m_cooldownGauge.enabled)
                        {
                            m_cooldownGauge.enabled = true;
                        }
                    }
                    else if (m_cooldownGauge.enabled)
                    {
                        m_cooldownGauge.enabled = false;
                    }
                }
            }
            // Ends a pointer press once mouse button 0 is no longer held and no key holds it, so
            // the press ends even without a pointer-up event.
            if (m_isPressed && !m_isKeyPressed && !Input.GetMouseButton(0))
            {
                SetPressed(false);
            }
            if (m_isPressed || m_isKeyPressed)
            {
                if (m_isPressureSensitive)
                {
                    UpdatePressure();
                }
            }
            UpdateInput();
            UpdateState();
        }
    }
    private void OnTransformParentChanged()
    {
        // FindParentScreen only searches when the field is null, so it is cleared first to pick up
        // the screen above the new parent.
        if (ActionRequiresParentScreen())
        {
            m_parentScreen = null;
            FindParentScreen();
            m_hasParentScreen = m_parentScreen != null;
        }
        // Re-cached because ConvertWorldSpaceToScreenSpace depends on the enclosing canvas.
        m_parentCanvas = GetComponentInParent<Canvas>();
    }
    /// <summary>
    /// A press starts only if GestureController allows it, passing the multitouch setting; a
    /// non-interactable button instead plays the disabled sound and trigger. The base handler runs
    /// in every case.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (m_interactable)
        {
            if (GestureController.CanPressButton(0f, m_advanced.m_allowMultitouch))
            {
                SetPressed(true);
            }
        }
        else
        {
            PlaySound(m_disabledSound.Value);
            if (m_hasAnim)
            {
                m_animManager.SetTrigger(k_disabledClickTrigger);
            }
        }
        base.OnPointerDown(eventData);
    }
    /// <summary>
    /// Dragging off the button ends the press.
    /// </summary>
    public override void OnPointerExit(PointerEventData eventData)
    {
        SetPressed(false);
        base.OnPointerExit(eventData);
    }
    /// <summary>
    /// Lets a held mouse slide onto the button and start a press, when GestureController permits
    /// dragging.
    /// </summary>
    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (m_interactable && Input.GetMouseButton(0) && GestureController.CanDrag)
        {
            SetPressed(true);
        }
        base.OnPointerEnter(eventData);
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        SetPressed(false);
        base.OnPointerUp(eventData);
    }
    /// <summary>
    /// Polls the mapped keys and replays changes as pointer down or up at the button's screen
    /// position.
    /// </summary>
    private void UpdateInput()
    {
        if (m_interactable)
        {
            var newState = false;
            for (int i = 0; i < m_keyMappings.Length; i++)
            {
                if (Input.GetKey(m_keyMappings[i]))
                {
                    newState = true;
                    break;
                }
            }
            // Runs on a key change, or while a key stays held but the pointer press has ended, for
            // example after OnPointerExit, which re-presses the button.
            if (m_isKeyPressed != newState || (!m_isPressed && newState != false))
            {
                m_isKeyPressed = newState;
                if (EventSystem.current != null)
                {
                    var pointerEventData = new PointerEventData(EventSystem.current);
                    pointerEventData.position = ConvertWorldSpaceToScreenSpace(transform.position);
                    // The button is pressed only if the topmost raycast hit is this object or a
                    // direct child. If neither hit matches, m_isKeyPressed is still set and
                    // m_isPressed stays false, so the second clause above retries every frame
                    // while the key is held.
                    if (newState)
                    {
                        var hadTarget = false;
                        var results = new List<RaycastResult>();
                        EventSystem.current.RaycastAll(pointerEventData, results);
                        if (results.Count > 0)
                        {
                            if (results[0].gameObject.transform == transform)
                            {
                                OnPointerDown(pointerEventData);
                                hadTarget = true;
                            }
                            else if (results[0].gameObject.transform.parent == transform)
                            {
                                OnPointerDown(pointerEventData);
                                hadTarget = true;
                            }
                        }
                        if (!hadTarget)
                        {
                            // Second attempt, aimed at the rect's centre offset from the pivot,
                            // for buttons whose pivot point is covered or outside the graphic.
                            pointerEventData.position = ConvertWorldSpaceToScreenSpace(transform.position + new Vector3(m_rectTransform.rect.center.x, m_rectTransform.rect.center.y, 0f));
                            EventSystem.current.RaycastAll(pointerEventData, results);
                            if (results.Count > 0)
                            {
                                if (results[0].gameObject.transform == transform)
                                {
                                    OnPointerDown(pointerEventData);
                                }
                                else if (results[0].gameObject.transform.parent == transform)
                                {
                                    OnPointerDown(pointerEventData);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Key release always goes through OnPointerUp, whether or not the key
                        // press had registered.
                        OnPointerUp(pointerEventData);
                    }
                }
            }
        }
        else
        {
            // A non-interactable button forgets held keys without sending a release.
            m_isKeyPressed = false;
        }
    }
    /// <summary>
    /// The priority is Disabled, then Cooldown (only when m_useCooldownState is set), then Pressed,
    /// then Normal. Nothing changes while the 0.25 s navigation freeze set in SetPressed is
    /// running.
    /// </summary>
    private void UpdateState()
    {
        if (Time.unscaledTime > m_noStateChangeUntil)
        {
            var newState = RapidActionButtonState.None;
            if (!m_interactable)
            {
                newState = RapidActionButtonState.Disabled;
            }
            else if (m_isCoolingDown && m_useCooldownState)
            {
                newState = RapidActionButtonState.Cooldown;
            }
            else if (m_isPressed)
            {
                newState = RapidActionButtonState.Pressed;
            }
            else
            {
                newState = RapidActionButtonState.Normal;
            }
            if (newState != m_currentState)
            {
                OnStateChange(newState);
            }
        }
    }
    /// <summary>
    /// Throttled to one sample per m_sampleTime. Pressure defaults to 1 when the device has no
    /// pressure support or no touches. Otherwise it uses the touch with the smallest squared
    /// distance to the rect transform's x,y position.
    /// </summary>
    private void UpdatePressure()
    {
        if (Time.unscaledTime >= m_nextPressureUpdate)
        {
            m_nextPressureUpdate = Time.unscaledTime + m_sampleTime;
            var currentPressure = 1f;
            if (Input.touchPressureSupported)
            {
                var touchCount = Input.touchCount;
                var closestTouchIndex = -1;
                var closestTouchDist = float.MaxValue;
                for (var i=0; i<touchCount; i++)
                {
                    var touchRecord = Input.GetTouch(i);
                    var touchDist = (touchRecord.position - new Vector2(m_rectTransform.position.x, m_rectTransform.position.y)).sqrMagnitude;
                    if (touchDist < closestTouchDist)
                    {
                        closestTouchDist = touchDist;
                        closestTouchIndex = i;
                    }
                }
                if (closestTouchIndex >= 0)
                {
                    currentPressure = Input.GetTouch(closestTouchIndex).pressure;
                }
            }
            if (m_useBlendTree && m_hasAnim)
            {
                // This sends the normalised value to the animator, while the parent screen below
                // gets the raw pressure.
                m_animManager.SetFloat(k_pressureParameter, Mathf.Clamp01((currentPressure - m_minPressure) / (m_maxPressure - m_minPressure)));
            }
            if (m_hasParentScreen)
            {
                m_parentScreen.RapidActionPressure(m_actionType.Value, currentPressure, m_customActionString, gameObject);
            }
        }
    }
    /// <summary>
    /// Records the new state even without an animator, so the same state is not processed again.
    /// </summary>
    protected virtual void OnStateChange(RapidActionButtonState state)
    {
        if (m_hasAnim)
        {
            switch (state)
            {
                case RapidActionButtonState.Normal:
                    {
                        // Clears a pending Pressed trigger so it cannot fire after returning to
                        // Normal.
                        m_animManager.ResetTrigger(k_pressedTrigger);
                        m_animManager.SetTrigger(k_normalTrigger);
                        break;
                    }
                case RapidActionButtonState.Pressed:
                    {
                        if (Time.unscaledTime - m_enableTime < 0.25f)
                        {
                            // Skips the press animation for presses right after enabling.
                            m_animManager.FastForward(k_pressedTrigger);
                        }
                        else
                        {
                            m_animManager.SetTrigger(k_pressedTrigger);
                        }
                        break;
                    }
                case RapidActionButtonState.Disabled:
                    {
                        m_animManager.SetTrigger(k_disabledTrigger);
                        break;
                    }
                case RapidActionButtonState.Cooldown:
                    {
                        m_animManager.SetTrigger(k_cooldownTrigger);
                        break;
                    }
            }
        }
        m_currentState = state;
    }
    /// <summary>
    /// Fires at most once per cooldown: with a cooldown of 0.5 and a fire at t=3.0, the next fire
    /// needs t greater than 3.5. Callers must ensure a parent screen exists, since it is used
    /// without a check.
    /// </summary>
    private void CheckNextTrigger()
    {
        if (Time.time > m_nextTrigger)
        {
            m_nextTrigger = Time.time + m_cooldownTime;
            PlaySound(m_triggerSound.Value);
            if (m_hasAnim)
            {
                m_animManager.SetTrigger(k_clickTrigger);
            }
            // The custom string is sent only for Custom actions, otherwise null.
            var customAction = m_actionType.Value == RapidActionType.Custom ? m_customActionString : null;
            m_parentScreen.RapidAction(m_actionType.Value, customAction, gameObject);
        }
    }
    private void PlaySound(SoundClipNames soundClipName)
    {
        // None means no sound is routed.
        if (soundClipName != SoundClipNames.None)
        {
            EventRouter.Global.RouteEvent(HutchAudioEventCode.PlayOneShotSound, soundClipName);
        }
    }
    /// <summary>
    /// Press and release both start here. Navigation types send a global event and freeze the
    /// visual state for 0.25 s without consulting the parent screen. Other types continue only if
    /// RapidActionStart returns true.
    /// </summary>
    private void SetPressed(bool isPressed)
    {
        var wasPressed = m_isPressed;
        m_isPressed = isPressed;
        var customAction = m_actionType.Value == RapidActionType.Custom ? m_customActionString : null;
        if (isPressed)
        {
            PlaySound(m_buttonDownSound.Value);
            switch (m_actionType.Value)
            {
                case RapidActionType.GoToScreen:
                    {
                        if (m_targetScreen.Value != ScreenNames.None)
                        {
                            EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, m_targetScreen.Value);
                            m_noStateChangeUntil = Time.unscaledTime + 0.25f;
                        }
                        break;
                    }
                case RapidActionType.OpenPopup:
                    {
                        if (m_targetPopup.Value != PopupNames.None)
                        {
                            EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, m_targetPopup.Value);
                            m_noStateChangeUntil = Time.unscaledTime + 0.25f;
                        }
                        break;
                    }
                default:
                    {
                        if (m_hasParentScreen && m_parentScreen.RapidActionStart(m_actionType.Value, customAction, gameObject))
                        {
                            // Cooldown types fire through CheckNextTrigger, so re-pressing before
                            // the cooldown ends sends no action. Other types fire once per press.
                            if (ActionHasCooldown())
                            {
                                CheckNextTrigger();
                            }
                            else
                            {
                                if (m_hasAnim)
                                {
                                    m_animManager.SetTrigger(k_clickTrigger);
                                }
                                m_parentScreen.RapidAction(m_actionType.Value, customAction, gameObject);
                            }
                        }
                        break;
                    }
            }
        }
        else if (m_interactable || wasPressed)
        {
            PlaySound(m_buttonUpSound.Value);
            if (m_hasParentScreen)
            {
                m_parentScreen.RapidActionEnd(m_actionType.Value, customAction, gameObject);
            }
        }
    }
    /// <summary>
    /// Overlay canvases, or a missing canvas or camera, return the world position unchanged as if
    /// it were already in pixels; other render modes project it through the canvas camera.
    /// </summary>
    private Vector3 ConvertWorldSpaceToScreenSpace(Vector3 worldSpacePosition)
    {
        var result = worldSpacePosition;
        if (m_parentCanvas != null && m_parentCanvas.renderMode != RenderMode.ScreenSpaceOverlay && m_parentCanvas.worldCamera != null)
        {
            return m_parentCanvas.worldCamera.WorldToScreenPoint(worldSpacePosition);
        }
        return result;
    }
    public void FindParentScreen()
    {
        if (m_parentScreen == null && ActionRequiresParentScreen())
        {
            // Takes the nearest ScreenEventCollector up the hierarchy.
            m_parentScreen = GetComponentInParent<ScreenEventCollector>();
        }
    }
    /// <summary>
    /// Every action type except None needs a parent screen.
    /// </summary>
    public virtual bool ActionRequiresParentScreen()
    {
        switch (m_actionType.Value)
        {
            case RapidActionType.None:
                {
                    return false;
                }
        }
        return true;
    }
    /// <summary>
    /// Only these four types repeat while held and use the cooldown; the rest fire once per press.
    /// </summary>
    public virtual bool ActionHasCooldown()
    {
        switch (m_actionType.Value)
        {
            case RapidActionType.Primary:
            case RapidActionType.Secondary:
            case RapidActionType.Jump:
            case RapidActionType.Custom:
                {
                    return true;
                }
        }
        return false;
    }
}
