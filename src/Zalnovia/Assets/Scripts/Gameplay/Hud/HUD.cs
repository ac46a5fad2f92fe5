using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.Profiling;
using UnityEngine.UI;

/// <summary>
/// Race HUD screen. It drives the start tach, countdown text, boost fill, position and steer hint
/// from the player car's race state. Get returns the instance that last ran Awake, and null once an
/// instance is destroyed.
/// </summary>
public class HUD : HutchScreenBase
{    
	/// <summary>
	/// Seconds after RaceStartTime without steering before the steer hint starts flashing.
	/// </summary>
	private const int kFlashSteerDelay = 10;

	public HutchText m_message;
	public HutchText m_pos;
	public HutchText m_posTitle;
	public HutchText m_speed;
	public CanvasGroup m_steer;
	public HutchButton m_boostButton;
	public HutchImage m_boostFill;
	public HutchText m_superBoostText;
	
	// sub-huds
	public GameObject m_tach;
	public GameObject m_gas;
	
	// tach start game mechanic
	public HutchImage m_tach_needle_image;
	public RectTransform m_tach_needle_transform;
	public HutchImage m_tach_centre_image;
	
	public HutchImage m_redline_zone_image;
	public RectTransform m_redline_zone_image_transform;
	
	public HutchImage m_red_zone_image;
	public RectTransform m_red_zone_image_transform;
	
	public HutchImage m_green_zone_image;
	public RectTransform m_green_zone_image_transform;
	
	public HutchImage m_tach_background_image;
	public RectTransform m_tach_background_image_transform;
	
	public float m_tach_max_revs;								// max revs of the tach dial
	public float m_tach_zero_to_max_separation_angle;			// the angle in rotation of the tach between 0 and max revs
	
	// skill action tracking display
	public CarSkillActionTrackingHUD m_skill_action_tracking_hud;

	// race intro blocker goes away after race is over, or action is performed early by player
	public GameObject m_race_intro_input_blocker;
	
	private Color m_boostFillColor;
	private Coroutine m_hudSteerFlashCoroutine;
	
	private bool m_hideSteerHudOnSteer = false;
	
	/// <summary>
	/// HUD-side copy of the race state. It only moves Intro -&gt; Racing -&gt; Finishing, and
	/// StartRace resets it to Intro, so the one-off work in Update runs once per race.
	/// </summary>
	private CarController.eRaceState m_raceState;
	
	// precalculated angle offsets for the tach parts because they can't start at 0 because of the way floats are calculated in rotations (which makes pivoting fail, grr)
	private float m_tach_needle_zero_revs_angle ;
	private float m_redline_zone_zero_revs_angle ;
	private float m_red_zone_zero_revs_angle ;
	private float m_green_zone_zero_revs_angle ;
	private float m_tach_background_zero_revs_angle ;
	
	/// <summary>
	/// Indexed by position - 1 and clamped to the last entry, so 4 and above all get "th".
	/// </summary>
	private readonly string[] kPosStrings = new string[] { "st", "nd", "rd", "th" };
	/// <summary>
	/// This starts at 0, so the first real position always writes the text.
	/// </summary>
	private int m_lastPos;
	
	private static HUD m_instance;
	
	
	public static HUD Get
	{
		get { return m_instance; }
	}

	public static bool Exists
	{
		get { return m_instance != null; }
	}

	protected override void Awake()
	{
		base.Awake();

		m_instance = this;

		// UpdateBoostButton rewrites m_boostFill.color every frame (red in super boost), so the
		// authored colour is kept here first.
		m_boostFillColor = m_boostFill.color;

		// The authored z rotations are the 0-rev baselines, read in the 0-360 range. UpdateTach
		// overwrites these rotations, so they must be captured before the first update.
		m_tach_needle_zero_revs_angle = m_tach_needle_transform.localRotation.eulerAngles.z;
		m_redline_zone_zero_revs_angle = m_redline_zone_image_transform.localRotation.eulerAngles.z;
		m_red_zone_zero_revs_angle = m_red_zone_image_transform.localRotation.eulerAngles.z;
		m_green_zone_zero_revs_angle = m_green_zone_image_transform.localRotation.eulerAngles.z;
		m_tach_background_zero_revs_angle = m_tach_background_image_transform.localRotation.eulerAngles.z;
	}
	
	public override void RefreshContent(object payload)
	{
		base.RefreshContent(payload);

		if (RaceController.Exists)
		{
			m_boostButton.interactable = !RaceController.Get.PlayerSuperBoostModeActive;
			m_superBoostText.gameObject.SetActive(RaceController.Get.PlayerSuperBoostModeActive);
		}

		// turn off interactions for the HUD buttons unless the race is restarting
		if (CanvasGroup != null)
		{
			// The HUD stays invisible and inert until OnCameraActivated supplies an alpha. Only a
			// restart keeps it showing, and a test race the player does not control never counts
			// as restarting.
			bool is_restarting = RaceController.Exists && RaceController.Get.RaceRestarting;
			if( (RaceController.TestRacePayload != null) && !RaceController.TestRacePayload.PlayerControlled )
			{
				is_restarting = false;
			}
			CanvasGroup.alpha = is_restarting ? 1 : 0;
			CanvasGroup.interactable = is_restarting ? true : false;
		}

		// Puts every element back into its intro state, so each refresh starts a fresh race
		// display.
		StartRace();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_instance = null;
	}

	public override void OnWillTransitionIn()
	{
		base.OnWillTransitionIn();

		SubscribeTo(GameEventCode.Camera_Activated, OnCameraActivated);
	}

	void Update()
	{
		if (RaceController.Exists)
		{
			// The inner block of each case runs once on entering that state, because m_raceState
			// only advances from the state before it. A jump from Intro straight to Finishing
			// skips both the Racing setup and the finish flash.
			switch( RaceController.Get.PlayerCar.RaceState )
			{
				case CarController.eRaceState.Intro:
				{
					UpdateStartText();
					UpdateTach();
					break;
				}

				case CarController.eRaceState.Racing:
				{			
					// trigger the start of racing actions
					if(m_raceState == CarController.eRaceState.Intro)
					{
						m_raceState = CarController.eRaceState.Racing;

						if(m_skill_action_tracking_hud != null )
						{
							m_skill_action_tracking_hud.RaceStarted();
						}

						if( m_boostButton != null )
						{
							m_boostButton.gameObject.SetActive( true );
						}

						if (m_steer != null)
						{
							// The steer hint shows for the whole race when no races are completed,
							// until the first steer after 1 or 2 races, and starts hidden from 3
							// races on. The flash in UpdateSteering can still show it in every
							// case.
							int numRacesCompleted = HutchSaveManager<Save>.Current.GetNumRacesCompleted();
							
							if (numRacesCompleted == 0)
							{
								m_steer.alpha = 1.0f;
							}
							else if (numRacesCompleted < 3)
							{
								m_steer.alpha = 1.0f;
								m_hideSteerHudOnSteer = true;
							}
							else
							{
								m_steer.alpha		= 0.0f;
							}
						}
						
						if (m_tach != null)
						{
							m_tach.SetActive(false);
						}
						
						if (m_gas != null)
						{
							m_gas.SetActive(false);
						}
						
						
						if (m_pos != null)
						{
							m_pos.enabled = true;
						}
						
						if (m_posTitle != null)
						{
							m_posTitle.enabled = true;
						}
					}
					
					// show the start countdown
					UpdateStartText();
					
					UpdateBoostButton();
					
					UpdatePosition();
		 
					UpdateSteering();
					
					break;
				}
				
				case CarController.eRaceState.Finishing:
				{
					if(m_raceState == CarController.eRaceState.Racing)
					{
						m_raceState = CarController.eRaceState.Finishing;
						
						StartCoroutine(FlashFinished());
					}
					break;
				}
			}
		
			if (m_pos != null)
			{
				// Keeps the digit glyphs at the current font size in the font texture each frame,
				// so changing position text finds them present.
				m_pos.font.RequestCharactersInTexture("0123456789", m_pos.fontSize);
			}
		}
		
		if( !RaceController.Exists )
		{
			return;
		}

		if(RaceController.ManuallyTriggerRaceStart)
		{
			// dev control while race is waiting 
			// to start countdown by user input
			if( RaceController.Get.RaceWaitingForPlayer && Input.GetKeyDown(KeyCode.Return))
			{
				RaceController.Get.RaceWaitingForPlayer = false;
			}
		}
		
		// Any key, Return included, ends the intro wait.
		if(Input.anyKeyDown)
		{
			PlayerSkipsIntro();
		}

		if( !RaceController.Get.RaceWaitingForIntro )
		{
			// remove the input blocker if we're out of the intro, but still have it on
			if( m_race_intro_input_blocker != null && m_race_intro_input_blocker.activeSelf == true )
			{
				m_race_intro_input_blocker.SetActive( false );
			}
		}
	}
	
	void StartRace()
	{
		// hide some stuff
		if (m_pos != null)
		{
			m_pos.enabled = false;
		}

		if (m_posTitle != null)
		{
			m_posTitle.enabled = false;
		}
		
		if (m_message != null)
		{
			m_message.text = "READY";
			m_message.enabled = true;
		}
		
		if (m_boostButton != null)
		{
			m_boostButton.gameObject.SetActive( false );
		}
		
		if (m_boostFill != null)
		{
			m_boostFill.fillAmount = 0.0f;
		}
		
		if (m_hudSteerFlashCoroutine != null)
		{
			StopCoroutine(m_hudSteerFlashCoroutine);
			m_hudSteerFlashCoroutine = null;
		}
		
		// make sure we set the tach active / showing the gas icon if the start mechanic is in use
		if (m_tach != null)
		{
			m_tach.SetActive( RaceController.UseRaceStartMechanic );
		}
		
		if (m_gas != null)
		{
			m_gas.SetActive( RaceController.UseRaceStartMechanic );
		}
		
		if (m_steer != null)
		{
			m_steer.alpha = 0.0f;
		}

		m_raceState = CarController.eRaceState.Intro;

		// refresh our UI stuff
		if( RaceController.Exists )
		{
			// the blocker goes away with the intro, so a race that waits for its intro again shows it again
			if( m_race_intro_input_blocker != null && RaceController.Get.RaceWaitingForIntro )
			{
				m_race_intro_input_blocker.SetActive( true );
			}

			UpdatePosition();
			UpdateBoostButton();
		}
	}
	
	void UpdateStartText()
	{
		// hide everything when waiting for us to start a manual race
		if(RaceController.Get.PlayerCar.RaceState == CarController.eRaceState.Intro && RaceController.Get.RaceWaitingForIntro)
		{
			return;
		}
		
		// The message clears 1 s after RaceStartTime. Until then the else branch keeps rewriting
		// it, so while the countdown reads 0 the start rating follows the current revs each frame.
		if(RaceController.Get.PlayerCar.RaceState == CarController.eRaceState.Racing && Time.time > (RaceController.Get.RaceStartTime + 1.0f) )
		{
			// clear 1 second after start
			m_message.enabled = false;
		}
		else
		{
			int countdown = RaceController.Get.RaceStartCountdown;
			
			// show the starter text
			if(countdown < RaceController.RaceCountdownTime)
			{
				if( countdown == 0 )
				{
					if( RaceController.UseRaceStartMechanic )
					{
						// player start rank depends on how close they were to the optimum revs
						CarData.CarStartData start_data = RaceController.Get.PlayerCar.CarStartData;
						float revs_at_start_time = RaceController.Get.PlayerCar.CurrentRevs;
							
						if( start_data.InPerfectRange( revs_at_start_time ) )
						{
							m_message.text = "PERFECT START!";
						}
						else
						if( start_data.InGoodRange( revs_at_start_time ) )
						{
							m_message.text = "GOOD START!";
						}
						else
						{
							m_message.text = "BAD START!";
						}
					}
					else
					{
						m_message.text = "GO!";
					}
				}
				else
				{
					m_message.text = countdown.ToString();
				}
			}
		}
	}
	
	// returns the ANGLE OFFSET to apply to the tach HUD display dynamically
	float RevsToAngle( float revs, float angle_offset )
	{
		// revs will never be greater than tach max revs
		revs = Mathf.Min( revs, m_tach_max_revs );
		
		// 0 revs = 'angle_offset', max revs = 'zero_to_max separation angle'
		return angle_offset - m_tach_zero_to_max_separation_angle * ( revs / m_tach_max_revs );
	}
	
	/// <summary>
	/// Rotates a zone to start at low_revs and sets its radial fill to reach high_revs. E.g. with
	/// max 8000, separation 270°, low 6000 and high 7000, the angles are -202.5 and -236.25, the
	/// delta is 33.75 and the fill is 0.09375. Revs are clamped to m_tach_max_revs, which must be
	/// non-zero.
	/// </summary>
	void UpdateRevZone( RectTransform transform, HutchImage image, float high_revs, float low_revs, float offset )
	{
		// move around the zone to the lower rev range
		transform.localRotation = Quaternion.Euler( 0.0f, 0.0f, RevsToAngle( low_revs, offset ) );
		
		// angle placement of the end range
		float high_angle = RevsToAngle( high_revs, 0.0f );
		float low_angle = RevsToAngle( low_revs, 0.0f );
		
		float delta_angle = Mathf.Abs( low_angle - high_angle );
		
		// need the fill amount to be a % of 360 degrees
		image.fillAmount = delta_angle / 360.0f;
	}
	
	void UpdateTachBackground( float player_revs )
	{
		player_revs = Mathf.Min( player_revs, m_tach_max_revs );
		
		// compute if the usable section of the background rotations
		float max_revs_angle = RevsToAngle( m_tach_max_revs, m_tach_background_zero_revs_angle );						// angle we're at when we're at our max revs
		// 360 + (x - 360) is just x. E.g. with a zero angle of 315° and a separation of 270°,
		// max_revs_angle is 45 and usable is (315 - 45)/360 = 0.75, so half revs fills 0.375. This
		// equals separation/360 only while the zero angle is at least the separation.
		float usable_angles = ( 360.0f + (m_tach_background_zero_revs_angle-360) - Mathf.Abs( max_revs_angle ) ) / 360.0f;	// the % total of angles that are usable
		float player_usable_angles = player_revs / m_tach_max_revs;															// % of usable angles used by the player of possible angles
		
		// apply the fill amount
		m_tach_background_image.fillAmount = ( usable_angles * player_usable_angles );
	}
	
	void UpdateTach()
	{
		// move the needle around the revs
		float player_revs = RaceController.Get.PlayerCar.CurrentRevs;
		m_tach_needle_transform.localRotation = Quaternion.Euler( 0.0f, 0.0f, RevsToAngle( player_revs, m_tach_needle_zero_revs_angle ) );
		
		// update each of the sections of the tach gauge
		CarData.CarStartData start_data = RaceController.Get.PlayerCar.CarStartData;
		
		// The redline runs from the car's m_max_revs to the dial maximum. The red zone shows the
		// good-start window and the green zone the perfect one.
		UpdateRevZone( m_redline_zone_image_transform, m_redline_zone_image, m_tach_max_revs, start_data.m_max_revs, m_redline_zone_zero_revs_angle );
		UpdateRevZone( m_red_zone_image_transform , m_red_zone_image, start_data.GoodStartZoneHigh(), start_data.GoodStartZoneLow(), m_red_zone_zero_revs_angle );
		UpdateRevZone( m_green_zone_image_transform , m_green_zone_image, start_data.PerfectStartZoneHigh(), start_data.PerfectStartZoneLow(), m_green_zone_zero_revs_angle );
		
		UpdateTachBackground( player_revs );
		
		// let the pointer blink colour to help with the tach reading
		if( start_data.InPerfectRange( player_revs ) )
		{
			m_tach_needle_image.color = Color.green;
		}
		else
		if( start_data.InGoodRange( player_revs ) )
		{
			m_tach_needle_image.color = Color.red;
		}
		else
		{
			m_tach_needle_image.color = Color.white;
		}
	}
	
	public override bool RapidActionStart(RapidActionType action, string custom, GameObject source)
	{
		if (action == RapidActionType.Gas)
		{
			// player presses the gas / skips the intro
			if(!RaceController.Get.RaceWaitingForIntro && RaceController.Get.RaceWaitingForPlayer && !RaceController.ManuallyTriggerRaceStart )
			{
				// Gas releases the wait only after the intro has ended, and never in manual-start
				// mode, where Return in Update does it.
				RaceController.Get.RaceWaitingForPlayer = false;
			}
	
			RaceController.Get.PlayerCar.AcceleratorPressed = true;
			return true;
		}
		
		return false;
	}
	
	public override void RapidActionEnd(RapidActionType action, string custom, GameObject source)
	{
		if (action == RapidActionType.Gas)
		{
			RaceController.Get.PlayerCar.AcceleratorPressed = false;
		}
	}
	
	void UpdateBoostButton()
	{
		m_boostFill.fillAmount = RaceController.Get.PlayerCar.Boost;
		
		Color boostColor = Color.red;

		// In super boost the fill is red and the button is disabled. RefreshContent sets the
		// button back from PlayerSuperBoostModeActive.
		if (RaceController.Get.PlayerSuperBoostModeActive)
		{
			m_boostButton.interactable = false;
		}
		else
		{
			boostColor = m_boostFillColor;

			// Pulses only when Boost is exactly 1. Multiplying a Color scales RGB and alpha
			// together. The factor swings between 0.5 and 1.0 with a period of 2π/5, about 1.26 s.
			if (RaceController.Get.PlayerCar.Boost == 1f)
			{
				// Pulse within 75% to 100% alpha
				boostColor *= Mathf.Sin(Time.realtimeSinceStartup * 5f) * 0.25f + 0.75f;
			}
		}

		m_boostFill.color = boostColor;
	}
	
	void UpdatePosition()
	{
		if (m_pos != null)
		{
			int position = RaceController.Get.GetRacePosition();
			
			// The text is rebuilt only when the position changes. Position must be at least 1;
			// e.g. 2 -> "2nd" and 7 -> index 3 -> "7th".
			if (position != m_lastPos)
			{
				m_lastPos = position;
				m_pos.text = position.ToString() + kPosStrings[Mathf.Min(position-1, kPosStrings.Length - 1)];
			}
		}
	}
	
	void UpdateSteering()
	{
		if( RaceController.Get.PlayerInputsLocal != null )
		{
			if (RaceController.Get.PlayerInputsLocal.HasSteered)
			{
				if (m_hideSteerHudOnSteer && m_steer != null)
				{
					m_steer.alpha = 0.0f;
				}
			}
			else if (Time.time - RaceController.Get.RaceStartTime > kFlashSteerDelay)
			{
				// The handle is kept so the flash starts only once and StartRace can stop it. It
				// is not cleared when the flash ends, so the hint flashes at most once per race.
				if (m_hudSteerFlashCoroutine == null)
				{
					m_hudSteerFlashCoroutine = StartCoroutine(HudSteerFlash());
				}
			}
		}
	}
	
	IEnumerator<YieldInstruction> FlashFinished()
	{
		if (m_message != null)
		{
			m_message.text = "FINISHED!";
			m_message.enabled = true;
			
			yield return new WaitForSeconds(1.0f);
			m_message.enabled = false;
		}
	}
	
	/// <summary>
	/// Flashes the steer hint as a one-second sine wave until the player steers, then hides it or
	/// restores the earlier alpha.
	/// </summary>
	IEnumerator<YieldInstruction> HudSteerFlash()
	{
		if (m_steer != null)
		{
			const float tau = 2f * Mathf.PI;
			float original = m_steer.alpha;
			// The starting phase makes the wave begin at the current alpha. Alpha 1 gives
			// asin(1)/2π = 0.25, and (sin(0.25·2π)+1)/2 = 1. Alpha 0 gives -0.25, which yields
			// alpha 0. Alpha must stay within 0..1 or Asin returns NaN.
			float elapsed = (Mathf.Asin(original * 2f - 1f) / tau);
			
			yield return null;
			while (!RaceController.Get.PlayerInputsLocal.HasSteered)
			{
				elapsed += Time.deltaTime;
				m_steer.alpha = (Mathf.Sin(elapsed * tau) + 1f) / 2f;
				yield return null;
			}
			
			m_steer.alpha = (m_hideSteerHudOnSteer) ? 0.0f : original;
		}
	}
	
	void OnCameraActivated(Enum evt, object payload)
	{
		// Non-float payloads are ignored. A test race the player does not control keeps the HUD
		// hidden.
		if (payload is float && CanvasGroup != null)
		{
			if( (RaceController.TestRacePayload != null) && !RaceController.TestRacePayload.PlayerControlled )
			{
				return;
			}
			CanvasGroup.alpha = (float)payload;
			CanvasGroup.interactable = true;
		}
	}

	public void Restart()
	{
		RaceController.Get.Restart();
		EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, ScreenNames.SplashScreen);
	}

	public void Quit()
	{
		RaceController.Get.Quit();

		SplashScreen.Data splashData = null;
		if (RaceController.TestRacePayload != null)
		{
			// Test race, transition straight to Test Race screen
			splashData = new SplashScreen.Data(SplashScreen.Data.RevealType.FadeIn, "TestRace", ScreenNames.TestRaceScreen);
		}
		else
		{
			// Regular query, transition to Car Screen
			splashData = new SplashScreen.Data(SplashScreen.Data.RevealType.FadeIn, "Frontend");
		}

		EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, new object[] { ScreenNames.SplashScreen, splashData });
	}
	
	public void OnBoostClicked()
	{
		// if the race is being watched on auto pilot, this'll be null
		if( RaceController.Exists )
		{
			RaceController.Get.PlayerCar.OnBoostClick();
		}
	}
	
	public void PlayerSkipsIntro()
	{
		RaceController.Get.RaceWaitingForIntro = false;
	}
}
