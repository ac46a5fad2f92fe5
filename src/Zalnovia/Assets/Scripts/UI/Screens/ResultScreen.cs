/*
 * Turns the race result passed in as the payload into the results screen, then steers the player
 * to the next step. RefreshContent unpacks the result data and fills in the position, the
 * overtakes, the prize title for the event's win condition and the cash and car-unlock rewards. It
 * also checks whether any upgrade is affordable and may offer a free retry popup. Update keeps the
 * restart button in step with the race controller every frame. Quit and OnBackButton either open
 * the Super Boost challenge popup or route back to the car screen through the splash screen.
 */
using UnityEngine;
public class ResultScreen : HutchScreenBase
{
	public HutchButton m_resultsRestartButton;
	public HutchText m_resultsPos;
	public HutchText m_resultsOvertakes;
	public HutchText m_cashFirstPlaceTitle;
	public HutchText m_cashFirstPlacePrize;
	public HutchText m_goldFirstPlacePrize;
	public HutchText m_goldFirstPlacePrizeLabel;
	public HutchText m_cashOvertakeTitle;
	public HutchText m_cashOvertakePrize;
	public HutchText m_carUnlockPrize;
	public HutchText m_tierUnlockPrize;
	public HutchImage m_upgradesNotification;

	public override void RefreshContent(object payload)
	{
		base.RefreshContent(payload);

		// Any payload that is not an object array leaves every field as it was; the casts below
		// throw if slots 1 to 4 do not hold the expected types.
		object[] raceData = payload as object[];
		if(raceData != null)
		{
			// unpack data
			RaceEventData raceEvent = (RaceEventData)raceData[1];
			bool successfulRace = (bool)raceData[2];
			int racePosition = (int)raceData[3];
			int raceOvertakes = (int)raceData[4];

			RaceEventWinCondition winCondition = null;
			RaceEventReward winReward = null;
			if(raceEvent != null )
			{
				winCondition = raceEvent.GetWinCondition();
				winReward = raceEvent.GetReward();
			}

			// section titles
			if(racePosition == 1)
			{
				m_resultsPos.text = "1ST";
			}
			else
			if(racePosition == 2)
			{
				m_resultsPos.text = "2ND";
			}
			else
			if( racePosition == 3)
			{
				m_resultsPos.text = "3RD";
			}
			else
			{
				m_resultsPos.text = racePosition.ToString() + "TH";
			}

			// Exactly one overtake reads as singular; zero reads "0 OVERTAKES".
			if(raceOvertakes == 1)
			{
				m_resultsOvertakes.text = "1 OVERTAKE";
			}
			else
			{
				m_resultsOvertakes.text = string.Format("{0} OVERTAKES", raceOvertakes);
			}

			if (raceEvent != null)
			{
				// m_param means a place number for Position and a distance or a number of seconds
				// for the other types; any type not listed keeps the title text from the previous
				// refresh.
				switch (winCondition.m_type) 
				{
					case RaceEventWinConditionType.Position:
					{
						if(winCondition.m_param == 1)
						{
							m_cashFirstPlaceTitle.text = "1ST PLACE CASH PRIZE";
						}
						else
						if(winCondition.m_param == 2)
						{
							m_cashFirstPlaceTitle.text = "2ND PLACE CASH PRIZE";
						}
						else
						if(winCondition.m_param == 3)
						{
							m_cashFirstPlaceTitle.text = "3RD PLACE CASH PRIZE";
						}
						else
						{
							m_cashFirstPlaceTitle.text = winCondition.m_param.ToString() + "TH PLACE CASH PRIZE";
						}
						break;
					}

					case RaceEventWinConditionType.DriftingDistance:
					{
						m_cashFirstPlaceTitle.text = StringExtensions.Args("DRIFTING {0}m PRIZE", winCondition.m_param);
						break;
					}

					case RaceEventWinConditionType.DraftingDistance:
					{
						m_cashFirstPlaceTitle.text = StringExtensions.Args("DRAFTING {0}m PRIZE", winCondition.m_param);
						break;
					}

					case RaceEventWinConditionType.AirTime:
					{
						m_cashFirstPlaceTitle.text = StringExtensions.Args("{0}s AIR TIME PRIZE", winCondition.m_param);
						break;
					}
				}
			}

			// A failed race and a race with no reward both show zero cash and gold and clear the
			// unlock texts, so stale prizes from an earlier result never remain.
			if(successfulRace)
			{
				if(winReward != null )
				{
					string unlockMessage = string.Empty;

					m_cashFirstPlacePrize.text = string.Format("${0}", winReward.m_cashForWin);
					m_goldFirstPlacePrize.text = string.Format("G{0}", winReward.m_goldForWin);

					// The unlock line is filled only when the reward is a car, its id is valid and
					// the database finds the car; otherwise it is emptied.
					if (winReward.m_additionalRewardType == AdditionalRewardType.Car && winReward.m_additionalRewardId.IsValid)
					{
						CarData carData = CarDatabase.GetByGuid(winReward.m_additionalRewardId);
						if (carData != null)
						{
							unlockMessage = string.Format("UNLOCKED THE {0}", carData.DisplayName);
						}
					}

					m_carUnlockPrize.text = unlockMessage;
					m_tierUnlockPrize.text = string.Empty;
				}
				else
				{
					m_cashFirstPlacePrize.text = "$0";
					m_goldFirstPlacePrize.text = "G0";
					m_carUnlockPrize.text = string.Empty;
					m_tierUnlockPrize.text = string.Empty;
				}
			}
			else
			{
				m_cashFirstPlacePrize.text = "$0";
				m_goldFirstPlacePrize.text = "G0";
				m_carUnlockPrize.text = string.Empty;
				m_tierUnlockPrize.text = string.Empty;
			}

			// the gold prize labels are not shown
			m_goldFirstPlacePrize.gameObject.SetActive(false);
			m_goldFirstPlacePrizeLabel.gameObject.SetActive(false);

			// Both overtake fields are optional; when either one is unassigned, this section is
			// skipped entirely.
			if(m_cashOvertakeTitle != null && m_cashOvertakePrize != null)
			{
				// overtake cash
				if(winReward != null)
				{
					if(winReward.m_cashPerOvertake > 0)
					{
						m_cashOvertakeTitle.enabled = true;
						m_cashOvertakePrize.enabled = true;
						
						m_cashOvertakeTitle.text = string.Format("{0} OVERTAKES x ${1}", raceOvertakes, winReward.m_cashPerOvertake);
						// For example, 4 overtakes at $50 each gives a title of "4 OVERTAKES x
						// $50" and a prize of "$200".
						m_cashOvertakePrize.text = string.Format("${0}", (winReward.m_cashPerOvertake * raceOvertakes));
					}
					else
					{
						m_cashOvertakeTitle.enabled = false;
						m_cashOvertakePrize.enabled = false;
					}
				}
				else
				{
					m_cashOvertakeTitle.enabled = false;
					m_cashOvertakePrize.enabled = false;	
				}
			}

			// upgrades notification
			int cheapestUpgradeStartCash = int.MaxValue;
			
			Save.CarSaveData currentCar					= HutchSaveManager<Save>.Current.GetCurrentCar();
			CarData currentCarData						= CarDatabase.GetByGuid( currentCar.CarDataGuid );
			CarUpgrades upgradeData						= Game.Get.CarUpgradesDatabase.GetUpgradesForModel( currentCarData.ModelName );
			
			if( upgradeData != null )
			{
				foreach( CarUpgradeType upgradeType in EnumUtils.GetValues<CarUpgradeType>() )
				{
					CarUpgradeStage[] stages = upgradeData.GetUpgradeStages(upgradeType);
					for( int i = 0; i < stages.Length; ++i )
					{
						// next stage of this upgrade
						if( i == currentCar.UpgradeLevels[upgradeType].Level )
						{
							int stageCost = stages[i].StartUpgradeCash;
							if(stageCost < cheapestUpgradeStartCash)
							{
								cheapestUpgradeStartCash = stageCost;
							}
						}
					}
				}
			}
		
			if( m_upgradesNotification != null )
			{
				// The badge lights when the player's cash covers the cheapest next-stage start
				// cost across all upgrade types.
				m_upgradesNotification.enabled = (HutchSaveManager<Save>.Current.Cash >= cheapestUpgradeStartCash);
			}


			//Offer a free retry when a Super Boost boss race was attempted but not won
			if (racePosition != 1 && RaceController.Exists && RaceController.RaceEventPayload != null && RaceController.RaceEventPayload.SuperBoostBossRaceAvailable && RaceController.RaceEventPayload.IsAttemptingSuperBoostBossRace)
			{
				SuperBoostRaceFreeRetryPopup.Data data = new SuperBoostRaceFreeRetryPopup.Data(RaceController.RaceEventPayload);
				EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.SuperBoostRaceFreeRetryPopup, data });
			}
		}
	}
	
	public override void OnBackButton ()
	{
		SplashScreen.Data splashData = new SplashScreen.Data(SplashScreen.Data.RevealType.FadeIn, "Frontend", ScreenNames.CarScreen);
		EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, new object[]{ScreenNames.SplashScreen, splashData});
	}
	
	void Update()
	{
		if( RaceController.Exists )
		{
			// This is polled every frame, so the button follows the controller's restart state as
			// it changes.
			m_resultsRestartButton.interactable = RaceController.Get.EnableRestart();
		}	
	}

	public void Restart()
	{
		RaceController.Get.Restart();
		EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, ScreenNames.SplashScreen);
	}

	public void Quit()
	{
		//Check for Super Boost which is unlocked after you have attempted (but maybe not won) a boss race.
		//If the player has attempted the boss race once, then show them the Super Boost Race Challenge, which repeats the boss race with Super Boost	
		if (RaceController.RaceEventPayload != null && RaceController.RaceEventPayload.SuperBoostBossRaceAvailable == true)
		{
			RaceEventPayload raceEventPayload = new RaceEventPayload(RaceController.RaceEventPayload.Tier, RaceController.RaceEventPayload.RaceEventType, RaceController.RaceEventPayload.CurrentCarPP);

			SuperBoostRaceChallengePopup.Data data = new SuperBoostRaceChallengePopup.Data(raceEventPayload);
			EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.SuperBoostRaceChallengePopup, data });
		}
		else
		{
			SplashScreen.Data splashData = new SplashScreen.Data(SplashScreen.Data.RevealType.FadeIn, "Frontend", ScreenNames.CarScreen);
			EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, new object[] { ScreenNames.SplashScreen, splashData });
		}		
	}
}
