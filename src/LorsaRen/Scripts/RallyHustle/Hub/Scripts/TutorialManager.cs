/*
 * Tracks tutorial progress. The lasting steps are flags in the save, set from race, upgrade and
 * screen events, while the three in-race prompts use a step value held only in memory. Each Show
 * method sets the race step and starts a coroutine. The coroutine opens the HUD tutorial overlay,
 * slows Time.timeScale, waits, restores the time scale, closes the overlay and advances the step.
 * The boost prompt ends early once RaceBoostUsed is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class TutorialManager : EventSubscriber
{
	#region Member Variables

	/// <summary>
	/// Singleton.
	/// </summary>
	private static TutorialManager m_instance;

	/// <summary>
	/// Held only in memory; reset to TURN_LEFT when a race starts before the tutorial race flag is
	/// set.
	/// </summary>
	private TutorialRaceStep m_raceStep;
	private bool m_boostUsed;

	[SerializeField][Range(1.0f, 5.0f)] private float m_raceOverlaysDurationStep1 = 5.0f;
	[SerializeField][Range(1.0f, 5.0f)] private float m_raceOverlaysDurationStep2 = 5.0f;
	[SerializeField][Range(1.0f, 5.0f)] private float m_raceOverlaysDurationStep3 = 5.0f;

	/// <summary>
	/// Time scale the game slows to while an overlay is shown.
	/// </summary>
	[SerializeField][Range(0.1f, 1.0f)] private float m_raceOverlaysTimeScale = 0.35f;

	private float m_easeInDuration = 0.5f;
	private float m_easeOutDuration = 0.5f;

	#endregion

	/// <summary>
	/// Order matters: the race step checks compare with &gt;, and ShowRaceOverlay advances the step
	/// with ++.
	/// </summary>
	private enum TutorialRaceStep
	{
		TURN_LEFT,
		TURN_RIGHT,
		USE_BOOST,
		FINISH
	}

	/// <summary>
	/// Gets the TutorialManager singleton.
	/// </summary>
	public static TutorialManager Get { get { return m_instance; } }

	/// <summary>
	/// True if the instance exists, false otherwise.
	/// </summary>
	public static bool Exists { get { return m_instance != null; } }


	/// <summary>
	/// Sets up the singleton on MonoBehaviours
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_instance = this;
	}

	protected override void Subscribe()
	{
		base.Subscribe();

		SubscribeTo(GameEventCode.Race_Started, OnRaceStarted);
		SubscribeTo(GameEventCode.Race_Finished, OnRaceFinished);
		SubscribeTo(GameEventCode.Upgrades_StageLevelUp, OnStageLevelUp);
		SubscribeTo(WelnoDexEventCode.ScreenOpened, OnOpenedScreen);
	}

	/// <summary>
	/// Unsets singleton.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_instance = null;
	}

	private void OnRaceStarted(Enum eventEnum, object parameter)
	{
		if (HutchSaveManager<Save>.Current.IsFlagSet(Save.Flag.TutorialRaceFinished) == false)
		{
			ResetRaceFlags();
		}
	}

	private void OnRaceFinished(Enum eventEnum, object parameter)
	{
		if (HutchSaveManager<Save>.Current.IsFlagSet(Save.Flag.TutorialRaceFinished) == false)
		{
			HutchSaveManager<Save>.Current.SetFlag(Save.Flag.TutorialRaceFinished);
		}
	}

	private void OnStageLevelUp(Enum eventEnum, object parameter)
	{
		if (HutchSaveManager<Save>.Current.IsFlagSet(Save.Flag.TutorialUpgradeCar) == false)
		{
			HutchSaveManager<Save>.Current.SetFlag(Save.Flag.TutorialUpgradeCar);
		}
	}

	private void OnOpenedScreen(Enum eventEnum, object parameter)
	{
		bool parameterIsScreenClass = parameter is WorldMapScreen;
		// The go-to-map step is only recorded after the upgrade step, and only when the opened
		// screen is the world map screen.
		if(parameterIsScreenClass && HutchSaveManager<Save>.Current.IsFlagSet(Save.Flag.TutorialUpgradeCar))
		{
			HutchSaveManager<Save>.Current.SetFlag(Save.Flag.TutorialGoToMap);			
		}
	}

	public bool IsCompleted()
	{
		// Completion is read from the go-to-map flag, which OnOpenedScreen only sets once the
		// upgrade flag is set.
		return HutchSaveManager<Save>.Current.IsFlagSet(Save.Flag.TutorialGoToMap);
	}

	public bool IsGoToMapStepCompleted()
	{
		return HutchSaveManager<Save>.Current.IsFlagSet(Save.Flag.TutorialGoToMap);
	}

	public bool IsUpgradeCarStepCompleted()
	{
		return HutchSaveManager<Save>.Current.IsFlagSet(Save.Flag.TutorialUpgradeCar);
	}

	public bool IsRaceTurnLeftStepCompleted()
	{
		return m_raceStep > TutorialRaceStep.TURN_LEFT;
	}

	public bool IsRaceTurnRightStepCompleted()
	{
		return m_raceStep > TutorialRaceStep.TURN_RIGHT;
	}

	public bool IsRaceBoostStepCompleted()
	{
		return m_raceStep > TutorialRaceStep.USE_BOOST;
	}

	public bool IsRaceStepCompleted()
	{
		return HutchSaveManager<Save>.Current.IsFlagSet(Save.Flag.TutorialRaceFinished);
	}

	public bool IsWelcomeStepCompleted()
	{
		return HutchSaveManager<Save>.Current.IsFlagSet(Save.Flag.TutorialWelcome);
	}


	public void CompleteWelcomeStep()
	{
		HutchSaveManager<Save>.Current.SetFlag(Save.Flag.TutorialWelcome);
	}


	public void RaceBoostUsed()
	{
		m_boostUsed = true;
	}

	public void ShowRaceTurnLeft()
	{
		m_raceStep = TutorialRaceStep.TURN_LEFT;
		StartCoroutine(ShowRaceOverlay(m_raceOverlaysDurationStep1));
	}

	public void ShowRaceTurnRight()
	{
		m_raceStep = TutorialRaceStep.TURN_RIGHT;
		StartCoroutine(ShowRaceOverlay(m_raceOverlaysDurationStep2));
	}

	public void ShowRaceUseBoost()
	{
		// Skipped when boost has already been used.
		if (m_boostUsed == false)
		{
			m_raceStep = TutorialRaceStep.USE_BOOST;
			StartCoroutine(ShowRaceOverlay(m_raceOverlaysDurationStep3));
		}
	}


	private IEnumerator ShowRaceOverlay(float duration)
	{
		// open overlay
		EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenOverlay, OverlayNames.HUDTutorialOverlay);

			// ease in
			float time = 0.0f;
			while (time < m_easeInDuration)
			{
				// Frame time is scaled, so dividing it by the current timeScale gives real time
				// while the game slows.
				time += Time.deltaTime / Time.timeScale;
				float easedTime = EasingFunctions.SineEaseIn(Mathf.Min(time, m_easeInDuration) / m_easeInDuration);
				// Lerps timeScale from 1 down to m_raceOverlaysTimeScale; with 0.35 and an eased
				// value of 0.5 this gives 1 + (0.35 - 1) * 0.5 = 0.675.
				Time.timeScale = Mathf.Clamp01(1.0f + (m_raceOverlaysTimeScale - 1.0f) * easedTime);
				yield return null;
			}

			// idle until finished or until player presses boost
			time = 0.0f;
			// A 5 second step with 0.5 second eases idles for 4 seconds of real time.
			float totalTime = duration - m_easeInDuration - m_easeOutDuration;
			while (time < totalTime
			&& !(m_raceStep == TutorialRaceStep.USE_BOOST && m_boostUsed))
			{
				// The time scale is held at the overlay value here, so dividing by it gives real
				// time.
				time += Time.deltaTime / m_raceOverlaysTimeScale;
				yield return null;
			}

			// ease out
			time = 0.0f;
			while (time < m_easeOutDuration)
			{
				time += Time.deltaTime / Time.timeScale;
				float easedTime = EasingFunctions.SineEaseIn(Mathf.Min(time, m_easeOutDuration) / m_easeOutDuration);
				// Mirrors the ease in, going from m_raceOverlaysTimeScale back up to 1.
				Time.timeScale = Mathf.Clamp01(m_raceOverlaysTimeScale + (1.0f - m_raceOverlaysTimeScale) * easedTime);
				yield return null;
			}

		// close overlay
		EventRouter.Global.RouteEvent(WelnoDexEventCode.CloseOverlay, OverlayNames.HUDTutorialOverlay);

		// Moves to the next step, so the matching completed check turns true.
		++m_raceStep;
	}


	private void ResetRaceFlags()
	{
		m_raceStep = TutorialRaceStep.TURN_LEFT;
	} 
} 
