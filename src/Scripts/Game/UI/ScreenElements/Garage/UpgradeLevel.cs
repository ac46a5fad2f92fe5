/*
 * Shows one upgrade type of the current car: the next level, the PP earned so far, and a button
 * whose label and action depend on whether a level is being delivered. UpdateType loads the stage
 * array for the car's model, and UpdateValues then indexes it by the saved level for that type.
 * Button clicks open confirmation popups (or act directly during the tutorial), update the
 * upgrades database, refresh, and raise Upgrades_StageLevelUp. While a delivery is pending, Update
 * polls once a second, showing the remaining time and refreshing once delivery ends. UpdateType
 * must run before any other call.
 */
using UnityEngine;
using System;
public class UpgradeLevel : MonoBehaviour
{
	[SerializeField]
	private HutchText m_upgradeName;
	[SerializeField]
	private HutchText m_upgradeLevel;
	[SerializeField]
	private HutchText m_upgradePP;

	[SerializeField]
	private HutchButton m_upgradeButton;
	[SerializeField]
	private HutchText m_upgradeButtonText;

	[SerializeField]
	private HutchButton m_buyAllButton;
	[SerializeField]
	private HutchText m_buyAllButtonText;

	[SerializeField]
	private HutchText m_deliveryTime;
	[SerializeField]
	private HutchText m_maxLevel;
	[SerializeField]
	private GameObject m_resourcesGroup;
	[SerializeField]
	private UpgradeResourceItem[] m_resources;

	/// <summary>
	/// Stage data for the selected type, indexed by zero-based saved level; null if the model has
	/// no upgrades.
	/// </summary>
	private CarUpgradeType m_upgradeType;
	private CarUpgradeStage[] m_carUpgradeStages;
	/// <summary>
	/// True while Update should poll the delivery timer; set by UpdateValues and cleared by
	/// StopUpdating or when delivery ends.
	/// </summary>
	private bool m_delivering;
	private DateTime m_nextUpdate;

	/// <summary>
	/// If there is no current car, the type and name change, but the stages are not reloaded and
	/// nothing else refreshes.
	/// </summary>
	public void UpdateType( CarUpgradeType carUpgradeType )
	{
		m_upgradeType = carUpgradeType;

		if( m_upgradeName != null )
		{
			m_upgradeName.text = m_upgradeType.ToString().ToUpper();
		}

		Save.CarSaveData carSaveData = HutchSaveManager<Save>.Current.GetCurrentCar();
		if( carSaveData != null )
		{
			CarData carData = CarDatabase.GetByGuid(carSaveData.CarDataGuid);
			CarUpgrades carUpgrades = Game.Get.CarUpgradesDatabase.GetUpgradesForModel(carData.ModelName);

			if( carUpgrades != null )
			{
				m_carUpgradeStages = carUpgrades.GetUpgradeStages(carUpgradeType);
			}
			else
			{
				m_carUpgradeStages = null;
			}

			UpdateValues();
		}
	}

	public void UpdateValues()
	{
		// The saved level is zero-based, so level 2 is shown as "3".
		m_upgradeLevel.text = ( GetUpgradeData().Level + 1 ).ToString();

		// PP is the sum over completed stages only: at level 2 with stage PP of 10 and 15, the
		// text reads "25 PP".
		int pp = 0;
		for( int i = 0; i < GetUpgradeData().Level; i++ )
		{
			pp += m_carUpgradeStages[i].PP;
		}
		m_upgradePP.text = "{0} PP".Args( pp );
		
		// Level equal to Count means every stage is done: the max label shows, and the upgrade
		// button and timer are hidden.
		if( GetUpgradeData().Level == GetUpgradeData().Count )
		{
			m_maxLevel.enabled = true;
			m_upgradeButton.gameObject.SetActive( false );
			m_deliveryTime.enabled = false;
			UpdateResources( false );
		}
		else
		{
			// The next stage to buy sits at the index equal to the current level.
			CarUpgradeStage stage = m_carUpgradeStages[GetUpgradeData().Level];
			
			m_maxLevel.enabled = false;
			m_upgradeButton.gameObject.SetActive( true );

			if( IsDeliveringUpgrade() )
			{
				m_delivering = true;
				// Setting the next tick to now makes the first Update call fill the timer at once;
				// the text stays blank until then.
				m_nextUpdate = DateTime.UtcNow;
				m_deliveryTime.enabled = true;
				m_deliveryTime.text = string.Empty;
				// During delivery the button offers to skip for gold; otherwise it offers to start
				// for cash.
				m_upgradeButtonText.text = HutchCore.LocaliseFormat( LocalisationKeys.BUTTON_UPGRADE_SKIP.ToString(), stage.SkipUpgradeGold );
				UpdateResources( false );
			}
			else
			{
				m_deliveryTime.enabled = false;
				m_upgradeButtonText.text = HutchCore.LocaliseFormat( LocalisationKeys.BUTTON_UPGRADE_START.ToString(), stage.StartUpgradeCash );
				UpdateResources( false );
			}
		}

		m_buyAllButton.gameObject.SetActive( false );
	}

	/// <summary>
	/// With show true, stage must be non-null and m_resources at least as long as
	/// stage.ResourcesIDs, since both arrays share index i. Every call in this class passes false,
	/// which hides the buy-all button and all resource items.
	/// </summary>
	private void UpdateResources( bool show, CarUpgradeStage stage = null )
	{
		if( show )
		{
			m_buyAllButton.gameObject.SetActive( true );
			m_buyAllButtonText.text = HutchCore.LocaliseFormat( LocalisationKeys.BUTTON_UPGRADE_BUY_AND_UPGRADE.ToString(), stage.BuyAndUpgradeCash );
			
			for (int i = 0; i < stage.ResourcesIDs.Length; i++) 
			{
				if (stage.ResourcesIDs [i].IsValid ) 
				{
					m_resources [i].gameObject.SetActive (true);
					m_resources [i].Init (Game.Get.CarUpgradesDatabase);
					m_resources [i].UpdateValues (stage.ResourcesIDs [i], stage.ResourcesAmounts [i]);
				}
				else
				{
					m_resources [i].gameObject.SetActive (false);
				}
		}
	}
		else
		{
			m_buyAllButton.gameObject.SetActive( false );

			for (int k = 0; k <  m_resources.Length; k++) 
			{
				m_resources [k].gameObject.SetActive (false);		
			}
		}
	}

	private bool CheckResources()
	{
		bool canUpgrade = true;

		return canUpgrade;
	}

	/// <summary>
	/// Stops the one-second polling; a later UpdateValues call restarts it if a delivery is still
	/// pending.
	/// </summary>
	public void StopUpdating()
	{
		m_delivering = false;
	}
	
	#region BUTTON CALLBACKS
	/// <summary>
	/// During delivery, a click asks to skip if gold covers SkipUpgradeGold and does nothing
	/// otherwise. When not delivering and cash suffices, it confirms with a popup once the tutorial
	/// upgrade step is done; before that, it starts the upgrade at once. With too little cash, it
	/// shows a message popup.
	/// </summary>
	public void OnUpgradeButtonClick()
	{
		if( IsDeliveringUpgrade() )
		{
			if( HutchSaveManager<Save>.Current.Gold >= m_carUpgradeStages[GetUpgradeData().Level].SkipUpgradeGold )
			{
				PurchaseConfirmationPopup.Data popupData = new PurchaseConfirmationPopup.Data( SkipUpgrade );
				EventRouter.Global.RouteEvent( WelnoDexEventCode.OpenPopup, PopupNames.PurchaseConfirmationPopup, popupData );
			}
		}
		else if( HutchSaveManager<Save>.Current.Cash >= m_carUpgradeStages[GetUpgradeData().Level].StartUpgradeCash )
		{
			if( CheckResources() )
			{
				if( TutorialManager.Get.IsUpgradeCarStepCompleted() )
				{
					PurchaseConfirmationPopup.Data popupData = new PurchaseConfirmationPopup.Data( StartUpgrade );
					EventRouter.Global.RouteEvent( WelnoDexEventCode.OpenPopup, PopupNames.PurchaseConfirmationPopup, popupData );
				}
				else
				{
					StartUpgrade();
				}
			}
		}
		else
		{
			MessagePopup.Data popupData = new MessagePopup.Data( "PURCHASE UPGRADE", "Insufficient funds!" );
			EventRouter.Global.RouteEvent( WelnoDexEventCode.OpenPopup, PopupNames.MessagePopup, popupData );
		}
	}

	/// <summary>
	/// Confirms a buy-and-upgrade only when cash covers BuyAndUpgradeCash; otherwise the click is
	/// ignored.
	/// </summary>
	public void OnBuyButtonClick()
	{
		if( HutchSaveManager<Save>.Current.Cash >= m_carUpgradeStages[GetUpgradeData().Level].BuyAndUpgradeCash )
		{
			PurchaseConfirmationPopup.Data popupData = new PurchaseConfirmationPopup.Data( BuyAllAndUpgrade );
			EventRouter.Global.RouteEvent( WelnoDexEventCode.OpenPopup, PopupNames.PurchaseConfirmationPopup, popupData );
		}
	}
	#endregion

	#region INTERNAL FUNCTIONS
	/// <summary>
	/// Calls StartCarUpgrade then SkipCarUpgrade with false for the current stage. UpdateValues
	/// runs after both, so it reads whatever level and delivery state they leave in the save.
	/// </summary>
	private void StartUpgrade()
	{
		CarUpgradeStage stage = m_carUpgradeStages[GetUpgradeData().Level];
		Game.Get.CarUpgradesDatabase.StartCarUpgrade( m_upgradeType, stage );
		Game.Get.CarUpgradesDatabase.SkipCarUpgrade( m_upgradeType, stage, false );
		UpdateValues();
		EventRouter.Global.RouteEvent( GameEventCode.Upgrades_StageLevelUp, m_upgradeType );
	}

	/// <summary>
	/// The stage is looked up at the current level before SkipCarUpgrade is called with true, then
	/// the view refreshes and listeners are notified.
	/// </summary>
	private void SkipUpgrade()
	{
		Game.Get.CarUpgradesDatabase.SkipCarUpgrade( m_upgradeType, m_carUpgradeStages[GetUpgradeData().Level], true );
		UpdateValues();
		EventRouter.Global.RouteEvent( GameEventCode.Upgrades_StageLevelUp, m_upgradeType );
	}
	
	/// <summary>
	/// Each valid resource the player holds is consumed up to the amount the stage needs, and never
	/// beyond what is held: needing 5 while holding 3 removes 3. Then BuyAndUpgradeCash is deducted
	/// and the stage is skipped to completion.
	/// </summary>
	private void BuyAllAndUpgrade()
	{
		CarUpgradeStage stage = m_carUpgradeStages[GetUpgradeData().Level];
		for (int i = 0; i < stage.ResourcesIDs.Length; i++) 
		{
			if( stage.ResourcesIDs[i].IsValid && HutchSaveManager<Save>.Current.HasResource(m_upgradeType, stage.ResourcesIDs[i]) )
			{
				int resourceAmount = HutchSaveManager<Save>.Current.GetResource( m_upgradeType, stage.ResourcesIDs[i] ).Amount;

				if( stage.ResourcesAmounts[i] <= resourceAmount )
				{
					HutchSaveManager<Save>.Current.RemoveResource( m_upgradeType, stage.ResourcesIDs[i], stage.ResourcesAmounts[i] );
				}
				else
				{
					HutchSaveManager<Save>.Current.RemoveResource( m_upgradeType, stage.ResourcesIDs[i], resourceAmount );
				}
			}
		}
	
		HutchSaveManager<Save>.Current.Cash -= m_carUpgradeStages[GetUpgradeData().Level].BuyAndUpgradeCash;
		Game.Get.CarUpgradesDatabase.SkipCarUpgrade( m_upgradeType, m_carUpgradeStages[GetUpgradeData().Level], false );

		UpdateValues();
		EventRouter.Global.RouteEvent( GameEventCode.Upgrades_StageLevelUp, m_upgradeType );
	}
	#endregion

	#region CONVENIENCE FUNCTIONS
	/// <summary>
	/// Reads the save each time rather than caching, so the level always reflects the current car.
	/// </summary>
	private Save.CarUpgradeLevelSaveData GetUpgradeData()
	{
		return HutchSaveManager<Save>.Current.GetCurrentCar().UpgradeLevels[m_upgradeType];
	}
	
	private bool IsDeliveringUpgrade()
	{
		return HutchSaveManager<Save>.Current.GetCurrentCar().UpgradeLevels[m_upgradeType].DeliveringNextLevel;
	}
	#endregion

	/// <summary>
	/// The next tick advances by exactly one second rather than jumping to now, so after a long
	/// frame several ticks may fire on consecutive frames.
	/// </summary>
	private void Update()
	{
		if( m_delivering )
		{
			if( DateTime.UtcNow >= m_nextUpdate )
			{
				m_nextUpdate = m_nextUpdate.AddSeconds( 1 );
				// If the delivery flag has cleared, polling stops and the view moves to the next
				// level.
				if( !IsDeliveringUpgrade() )
				{
					m_delivering = false;
					UpdateValues();
					EventRouter.Global.RouteEvent( GameEventCode.Upgrades_StageLevelUp, m_upgradeType );
				}
				else
				{
					// FinishDeliveryTime is a Unix timestamp; converting it to UTC lets it be
					// subtracted from UtcNow.
					DateTime finishTime = GetUpgradeData().FinishDeliveryTime.FromUnixTimestamp().ToUniversalTime();
					TimeSpan timeLeft = finishTime - DateTime.UtcNow;
					// Components are not zero-padded and Hours excludes whole days: 1 h 5 m 3 s
					// shows "1:5:3".
					m_deliveryTime.text = "{0}:{1}:{2}".Args( timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds );
				}
			}
		}
	}
}
