/*
 * Drives the world map screen. Each refresh, and each time a saved car is selected, it updates
 * boss unlocks from the car's PP, pairs cached map elements with the map's locators in tier order,
 * then creates or refreshes each element's visual and race element. Selecting a race opens the
 * popup for its type. Starting a race closes that popup, hands the payload to RaceController,
 * spends fuel and moves to the track through the splash screen. The element list lives as long as
 * the screen; leaving the map only disables element components.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorldMapScreen : HutchScreenBase
{              
	[SerializeField]
	private GameObject m_lockedBossVisualPrefab;
	
	[SerializeField]
	private GameObject m_lockedRaceVisualPrefab;
	
	[SerializeField]
	private GameObject m_unlockedBossVisualPrefab;
	
	[SerializeField]
	private GameObject m_unlockedRaceVisualPrefab;

	[SerializeField]
	private GameObject m_backButton;

	/// <summary>
	/// Created on the first RefreshContent and kept afterwards; entry i belongs to the i-th locator
	/// counted across all tiers in order.
	/// </summary>
	private List<WorldMapElement> m_worldMapElements;
	
	/// <summary>
	/// Passed to every element's Init along with its prefab.
	/// </summary>
	[SerializeField]
	private float m_visualRotationAroundX = 55;

	public override void RefreshContent(object payload)
	{
		base.RefreshContent(payload);

		if (Hub.Exists)
		{
			// The hub gets false and the world map true for the same main camera;
			// OnHasTransitionedOut later passes false to the map.
			Hub.Get.Setup(Camera.main, false);
		}

		if (WorldMap.Exists)
		{
			WorldMap.Get.Setup(Camera.main, true);

			if (m_worldMapElements == null)
			{
				m_worldMapElements = new List<WorldMapElement>();
			}

			if (m_worldMapElements != null)
			{
				// The order matters: boss unlocks are updated first, and locators must be attached
				// before CheckWorldMapElementsState reads each element's locator.
				int currentCarPP = HutchSaveManager<Save>.Current.GetCurrentCarPP();
				
				CheckBossBeatenState(currentCarPP);
				AssociateWorldMapLocators();
				CheckWorldMapElementsState(currentCarPP);
			}

			if (m_backButton != null)
			{
				// The back button appears only after the tutorial race step is done.
				if(TutorialManager.Get.IsRaceStepCompleted())
				{
					m_backButton.SetActive(true);
				}
				else
				{
					m_backButton.SetActive(false);
				}
			}
		}
	}

	public override void OnWillTransitionIn()
	{
		base.OnWillTransitionIn();

		SubscribeTo(GameUIEventCode.RaceSelected, OnRaceSelected);
		SubscribeTo(GameUIEventCode.RaceStarted, OnRaceStarted);
		SubscribeTo(GameUIEventCode.CarSelected, OnCarSelected);
	}

	public override void OnHasTransitionedIn()
	{
		base.OnHasTransitionedIn();

		Analytics.Tutorial.Map();
	}

	protected override void OnOverlaysRefreshed()
	{
		base.OnOverlaysRefreshed();
		// The small car bar is opened only after the tutorial race step is done.
		if(TutorialManager.Get.IsRaceStepCompleted())
		{
			OpenOverlay(OverlayNames.SmallCarBar, false);
		}
	}

	public override void OnHasTransitionedOut()
	{
		base.OnHasTransitionedOut();

		// Components are disabled rather than destroyed, so the elements and their visuals are
		// reused when the map is shown again.
		if (m_worldMapElements != null)
		{
			int cachedCount = m_worldMapElements.Count;
			for (int i = 0; i < cachedCount; i++)
			{
				WorldMapElement worldMapElement = m_worldMapElements[i];
				if (worldMapElement.RaceEventElement != null)
				{
					worldMapElement.RaceEventElement.enabled = false;
				}
				
				if (worldMapElement.VisualObjectCanvas != null)
				{
					worldMapElement.VisualObjectCanvas.enabled = false;
				}
			}
		}

		if (WorldMap.Exists)
		{
			WorldMap.Get.Setup(Camera.main, false);
		}
	}

	public override void OnBackButton()
	{
		SplashScreen.Data screenTransitionData = new SplashScreen.Data(SplashScreen.Data.RevealType.FadeIn, ScreenNames.CarScreen);
		EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, new object[] { ScreenNames.SplashScreen, screenTransitionData });
	}

	/// <summary>
	/// Boss and Ladder races have their own popups; every other type, including EasyMoney, uses the
	/// general race popup.
	/// </summary>
	private void OnRaceSelected(Enum enumType, object parameter)
	{
		RaceEventPayload payload = parameter as RaceEventPayload;
		if (payload != null)
		{
			RaceEventType raceEventType = payload.RaceEventType;
			switch (raceEventType)
			{
				case RaceEventType.Boss:
				{
					RacePopup.Data popupData = new RacePopup.Data(payload);
					EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.BossRacePopup, popupData });
					break;
				}
				
				case RaceEventType.Ladder:
				{
					LadderRacePopup.Data popupData = new LadderRacePopup.Data(payload);
					EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.LadderRacePopup, popupData });
					break;
				}
				
				default:
				{
					// EasyMoney or unknown, same reaction:
					RacePopup.Data popupData = new RacePopup.Data(payload);
					EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.RacePopup, popupData });
					break;
				}
			}
		}
	}

	private void OnCarSelected(Enum enumType, object parameter)
	{
		if (parameter as Save.CarSaveData != null)
		{
			Save.CarSaveData cachedCarSaveData = parameter as Save.CarSaveData;
			CarData carData = CarDatabase.GetByGuid(cachedCarSaveData.CarDataGuid);
			// PP comes from the selected saved car rather than the save's current car; then the
			// same three steps run as in RefreshContent.
			int currentCarPP = CarDataUtils.CalculatePP(carData, cachedCarSaveData);
			
			CheckBossBeatenState(currentCarPP);
			AssociateWorldMapLocators();
			CheckWorldMapElementsState(currentCarPP);
		}
		else if (parameter as CarData != null)
		{
			Debug.Log("WorldMapScreen:OnCarSelected does not currently support a CarData parameter!");
		}
		else
		{
			Debug.LogError("WorldMapScreen:OnCarSelected expected to receive a Save.CarSaveData or CarData!");
		}
	}

	private void OnRaceStarted(Enum enumType, object parameter)
	{
		RaceEventPayload payload = parameter as RaceEventPayload;
		if (payload != null)
		{
			Analytics.Tutorial.Race();

			RaceEventType raceEventType = payload.RaceEventType;
			switch (raceEventType)
			{
				case RaceEventType.Boss:
				{
					// Closes the popup that OnRaceSelected opened for the same race type.
					EventRouter.Global.RouteEvent(WelnoDexEventCode.ClosePopup, PopupNames.BossRacePopup);
					break;
				}
				
				case RaceEventType.Ladder:
				{
					EventRouter.Global.RouteEvent(WelnoDexEventCode.ClosePopup, PopupNames.LadderRacePopup);
					break;
				}
				
				default:
				{
					// EasyMoney or unknown, same reaction:
					EventRouter.Global.RouteEvent(WelnoDexEventCode.ClosePopup, PopupNames.RacePopup);
					break;
				}
			}

			RaceController.TestRacePayload = null;
			RaceController.RaceEventPayload = payload;

			RaceEvent raceEvent = payload.RaceEvent;
			
		    // Fuel is spent for the race's cost before the scene transition is requested.
		    HutchSingleton<Game>.Get.Fuel.SpendFuel(raceEvent.FuelCost);
				
			SplashScreen.Data screenTransitionData = new SplashScreen.Data(SplashScreen.Data.RevealType.FadeIn, raceEvent.TrackScene);
			EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, new object[] { ScreenNames.SplashScreen, screenTransitionData });
		}
	}
	
	/// <summary>
	/// For each tier from 1 to the tier count that has save data, one more boss is unlocked when
	/// every unlocked boss is beaten and the car's PP meets the next boss's MinPP. For example, 2
	/// unlocked, 2 beaten, 4 boss events and a next MinPP of 300 with PP 320 gives 3 unlocked; 2
	/// unlocked with 1 beaten stays at 2. At most one boss per tier is unlocked per call.
	/// </summary>
	private void CheckBossBeatenState(int currentCarPP)
	{
		int tierCount = TierDatabase.Count;
		for (int i = 1; i <= tierCount; i++)
		{
			Save.TierSaveData tierSaveData = HutchSaveManager<Save>.Current.GetTier(i);
			if (tierSaveData != null)
			{
				int bossesBeaten = tierSaveData.BossesBeaten;
				int bossesUnlocked = tierSaveData.BossesUnlocked;
				if (bossesUnlocked == bossesBeaten)
				{
					TierData tierData = TierDatabase.Get(i);
					if ((bossesUnlocked < tierData.BossEvents.Length)
					&& (currentCarPP >= tierData.BossEvents[bossesUnlocked].MinPP))
					{				
						bossesUnlocked++;
					}
				}
				tierSaveData.BossesUnlocked = bossesUnlocked;
				// Written for every tier with save data, whether or not a boss was unlocked.
				tierSaveData.BossesBeatenAtLastUnlock = tierSaveData.BossesBeaten;
			}
		}
	}
	
	/// <summary>
	/// Walks the locators of all tiers with one running index; for example, tiers with 3 and 4
	/// locators map to elements 0-2 and 3-6. The list grows as needed and never shrinks, and
	/// existing elements get their locator replaced. A null locator set leaves the list unchanged.
	/// </summary>
	private void AssociateWorldMapLocators()
	{
		WorldMapLocators worldMapLocators = WorldMap.Get.WorldMapLocators;
		if (worldMapLocators != null)
		{
			WorldMapLocators.LocatorsPerTierData[] locatorsPerTiers = worldMapLocators.LocatorsPerTier;
			int tierCount = locatorsPerTiers.Length;
			
			int cachedWorldMapElementIndex = 0;
			
			for (int i = 0; i < tierCount; i++)
			{
				WorldMapLocators.LocatorsPerTierData locatorsPerTierData = locatorsPerTiers[i];
				
				WorldMapLocator[] locators = locatorsPerTierData.Locators;
				int locatorCount = locators.Length;
				for (int j = 0; j < locatorCount; j++)
				{
					WorldMapElement worldMapElement = null;
					if (cachedWorldMapElementIndex < m_worldMapElements.Count)
					{
						worldMapElement = m_worldMapElements[cachedWorldMapElementIndex];
					}
					
					if (worldMapElement == null)
					{
						worldMapElement = new WorldMapElement();
						m_worldMapElements.Add(worldMapElement);
					}
					
					worldMapElement.WorldMapLocator = locators[j];
					
					cachedWorldMapElementIndex++;
				}
			}
		}
	}
	
	/// <summary>
	/// Tiers up to the save's current tier count as unlocked; for example, current tier 2 unlocks
	/// the locators of tiers 1 and 2. An unlocked element calls Init again whenever it has no
	/// visual or is still marked locked. A locked tier's element gets a locked visual only once.
	/// Every element's canvas is then enabled.
	/// </summary>
	private void CheckWorldMapElementsState(int currentCarPP)
	{
		WorldMapCamera worldMapCamera = WorldMap.Get.WorldMapCamera;
		Camera renderImageEffectCamera = ScreenCameras.Get.Camera;
		Transform parentOverride = transform;

		int currentTier = HutchSaveManager<Save>.Current.GetCurrentTier();

		int cachedCount = m_worldMapElements.Count;
		for (int i = 0; i < cachedCount; i++)
		{
			WorldMapElement worldMapElement = m_worldMapElements[i];
			
			WorldMapLocator worldMapLocator = worldMapElement.WorldMapLocator;
			
			int tier = worldMapLocator.Tier;
			
			bool isTierUnlocked = tier <= currentTier;
			RaceEventType raceEventType = worldMapLocator.RaceEventType;
			if (isTierUnlocked)
			{
				if ((worldMapElement.VisualObject == null) || !worldMapElement.IsUnlocked)
				{
					bool visualIsUnlocked = true;
					// Until the tutorial race step is done, only EasyMoney events get an unlocked
					// visual in an unlocked tier.
					if (!TutorialManager.Get.IsRaceStepCompleted() && (raceEventType != RaceEventType.EasyMoney))
					{
						visualIsUnlocked = false;
					}
					
					GameObject visualPrefab = GetWorldMapElementVisualPrefab(raceEventType, visualIsUnlocked);
					// A missing prefab skips Init, so the element keeps its previous visual and
					// unlock flag.
					if (visualPrefab != null)
					{
						worldMapElement.Init(visualPrefab, parentOverride, renderImageEffectCamera, m_visualRotationAroundX);
						worldMapElement.IsUnlocked = visualIsUnlocked;
					}
				}
				
				if (worldMapElement.RaceEventElement != null)
				{
					worldMapElement.RaceEventElement.Refresh(tier, raceEventType, currentCarPP);
					worldMapElement.RaceEventElement.enabled = true;
				}
			}
			else if (worldMapElement.VisualObject == null)
			{
				GameObject visualPrefab = GetWorldMapElementVisualPrefab(raceEventType, false);
				if (visualPrefab != null)
				{
					worldMapElement.Init(visualPrefab, parentOverride, renderImageEffectCamera, m_visualRotationAroundX);
					worldMapElement.IsUnlocked = false;
				}
			}
			
			if (worldMapElement.VisualObjectCanvas != null)
			{
				worldMapElement.VisualObjectCanvas.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Boss events use the boss prefabs and every other type uses the race prefabs, each in a
	/// locked or unlocked form.
	/// </summary>
	private GameObject GetWorldMapElementVisualPrefab(RaceEventType raceEventType, bool isUnlockedForTier)
	{
		// When this level hasn't been unlocked, the visual may have to look different!
		if (raceEventType == RaceEventType.Boss)
		{
			return (isUnlockedForTier ? m_unlockedBossVisualPrefab : m_lockedBossVisualPrefab);
		}
		
		return (isUnlockedForTier ? m_unlockedRaceVisualPrefab : m_lockedRaceVisualPrefab);
	}
}
