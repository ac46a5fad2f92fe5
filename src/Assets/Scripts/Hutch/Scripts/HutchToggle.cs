/*
 * Toggle that drives HutchAnimatedUI triggers from its selection state and on/off value, plays
 * sounds on click through EventRouter, and ignores clicks when GestureController refuses them. In
 * Awake it assigns the serialized group, replaces onValueChanged with the serialized event,
 * subscribes OnToggle and applies the current state, all before base.Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent ( typeof ( HutchAnimatedUI ) )]
[RequireComponent ( typeof ( InvisibleHitZone ) )]
public class HutchToggle : Toggle
{
	[SerializeField]
	SoundClipNamesClass m_onClickSound = new SoundClipNamesClass ( SoundClipNames.None );

	[SerializeField]
	SoundClipNamesClass m_disabledSound = new SoundClipNamesClass ( SoundClipNames.None );

	[SerializeField]
	RuntimeAnimatorController m_customController = null;

	[SerializeField]
	ButtonAnimationNamesClass m_animationType = new ButtonAnimationNamesClass ( ButtonAnimationNames.Default );
	

	[SerializeField]
	ToggleEvent m_customEvents = null; // OnValueChanged<bool>
	[SerializeField]
	ToggleGroup m_toggleGroup = null;
	
	HutchAnimatedUI m_animManager = null;
	Animator m_animator = null;
	bool m_hasAnim = false;

	public ButtonAnimationNames ButtonAnimationType
	{
		get{ return m_animationType.Value; }
	}

	public SoundClipNames OnClickSound
	{
		get{ return m_onClickSound.Value; }
		set{ m_onClickSound.Value = value; }
	}

	public SoundClipNames DisabledSound
	{
		get { return m_disabledSound.Value; }
		set { m_disabledSound.Value = value; }
	}

	//LIFE CYCLE METHODS

	protected override void Awake ()
	{
		m_animManager = GetComponent<HutchAnimatedUI> ();

		m_animator = GetComponent<Animator> ();
		m_hasAnim = m_animator != null;

		group = m_toggleGroup;

		// The custom controller only replaces the animator's controller when the animation type is
		// Custom.
		if ( m_hasAnim == true && m_animationType.Value == ButtonAnimationNames.Custom )
		{
			m_animator.runtimeAnimatorController = m_customController;
		}

		if ( Application.isPlaying == true )
		{
			// Replacing the event and adding OnToggle means every value change also fires the
			// animation trigger.
			onValueChanged = m_customEvents;
			onValueChanged.AddListener ( OnToggle );
			OnToggle ( isOn );
		}

		base.Awake ();
	}

	protected override void Start ()
	{
		base.Start ();
	}

	protected override void DoStateTransition ( SelectionState state, bool instant )
	{
		if ( m_hasAnim == true )
		{
			m_animManager.WakeAnimator ();
			// The trigger is the state name, plus "On" while on; Pressed while on gives
			// "PressedOn".
			m_animManager.SetTrigger ( state.ToString () + ( isOn == true ? "On" : String.Empty ) );
		}
	}

	public override void OnPointerClick ( PointerEventData eventData )
	{
		// When the gate refuses, the click is dropped entirely: no sound and no value change.
		if ( GestureController.CanPressButton() == true )
		{
			// The disabled sound plays when the toggle is not interactable or is already on.
			PlaySound ( IsInteractable() == false || isOn == true ? m_disabledSound.Value : m_onClickSound.Value );
			base.OnPointerClick ( eventData );
		}
	}

	public void SetGroup ( ToggleGroup group )
	{
		this.group = group;
		// Keeps the serialized field in step with the live group.
		m_toggleGroup = this.group;
	}

	protected virtual void OnToggle ( bool state )
	{
		if ( m_hasAnim == true )
		{
			m_animManager.WakeAnimator ();
			m_animManager.SetTrigger ( Selectable.SelectionState.Normal.ToString () + ( state == true ? "On" : String.Empty ) );
		}
	}

	void PlaySound ( SoundClipNames soundClipName )
	{
		// None plays nothing.
		if ( soundClipName != SoundClipNames.None )
		{
			EventRouter.Global.RouteEvent ( HutchAudioEventCode.PlayOneShotSound, soundClipName );
		}
	}
}
