/*
 * Sells a super boost for one tier before a boss race. The tier number picks a product name from a
 * fixed table; BuyIAP asks for confirmation and then starts the purchase. A matching purchase
 * completion records ownership in the save, disables the buy button and turns super boost on in
 * the payload. Declining turns super boost off and launches the race through the splash screen,
 * and closing the store blocker popup launches it when the tier's product is owned. Exiting marks
 * the tier as declined, and store availability enables the buy button and fills in its price text.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class SuperBoostRaceIAPPopup : IAPPopupBase<SuperBoostRaceIAPPopup.Data>
{
    public class Data : ZalnoviaPopupData
    {
        private RaceEventPayload m_race_event_payload;

        public Data( RaceEventPayload race_event_payload ) : base( LocalisationKeys.None, LocalisationKeys.None ) 
		{
			m_race_event_payload = race_event_payload;
		}

		public RaceEventPayload RaceEventPayload
		{
			get { return m_race_event_payload; }
		}
    };

    [SerializeField] private HutchImage m_car_image;
    [SerializeField] private HutchText m_title;
    [SerializeField] private GameObject m_cancel_panel;
    [SerializeField] private GameObject m_decline_iap_panel;
    [SerializeField] private HutchButton m_buy_iap_button;
    [SerializeField] private HutchText m_buy_iap_text;

    private string m_pending_car_image_path = string.Empty;

    /// <summary>
    /// The table is indexed by tier minus one: tier 1 maps to element 0 and tier 5 to element 4,
    /// and other tiers have no product.
    /// </summary>
    private static string[] s_super_boost_iap_names = { "rebel_racing_super_boost_1", "rebel_racing_super_boost_2", "rebel_racing_super_boost_3", "rebel_racing_super_boost_4", "rebel_racing_super_boost_5" };

    public SuperBoostRaceIAPPopup() { }

    public override void RefreshContent( object parameter ) 
    {    
        base.RefreshContent (parameter);

        if( m_popupData != null )
        {
            if( m_car_image != null )
            {
                RaceEventData raceEvent = HutchSingleton<Game>.Get.RaceDatabase.GetRaceEventData (this.RaceEventPayload().RaceEvent.ID);

                if( raceEvent != null )
                {
                    RaceEventReward reward = raceEvent.GetReward();
                    if( reward != null && reward.m_additionalRewardType == AdditionalRewardType.Car && reward.m_additionalRewardId.IsValid )
                    {
                        CarData rewardCar = CarDatabase.GetByGuid( reward.m_additionalRewardId );
                        if( rewardCar != null )
                        {
                            string rewardCarKey = rewardCar.ModelName + "_Panel";
                            StartCoroutine( LoadCarImage( rewardCarKey ) );
                        }
                    }
                }
            }

            if( m_title != null )
            {
                m_title.text = this.RaceEventPayload().TierEvent.DisplayName;
            }
        }
    }

    private IEnumerator<YieldInstruction> LoadCarImage( string image_path )
    {
        // Storing the path before the load starts marks this coroutine as the current job for the
        // car image.
        m_pending_car_image_path = image_path;

        Color waiting_for_image_colour = Color.white;
        waiting_for_image_colour.a = 0.0f;
        // The car image stays transparent white until its sprite is applied.
        m_car_image.color = waiting_for_image_colour;

        ResourceRequest request = Resources.LoadAsync<Sprite>( image_path );
        yield return request;

        // If this is still the pending job, display the sprite
        if( m_pending_car_image_path == image_path )
        {
            m_car_image.sprite = request.asset as Sprite;
            m_car_image.color = Color.white;
            m_pending_car_image_path = string.Empty;
        }
    }

    void LaunchRace()
    {
        if( m_popupData != null )
        {
            // The test payload is cleared before the event payload is set, so RaceController runs
            // this event; the tier save then records that the boss event was attempted.
            RaceController.TestRacePayload = null;
            RaceController.RaceEventPayload = this.RaceEventPayload();

            RaceEvent raceEvent = RaceController.RaceEventPayload.RaceEvent;

            Save.TierSaveData tier = HutchSaveManager<Save>.Current.GetTier(RaceController.RaceEventPayload.Tier);
            tier.AttemptedSuperBoostBossEvent = true;

            SplashScreen.Data data = new SplashScreen.Data(SplashScreen.Data.RevealType.FadeIn, raceEvent.TrackScene);
            // The splash screen fades in and is given the event's track scene.
            EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, new object[] { ScreenNames.SplashScreen, data});
        }
    }

    private RaceEventPayload RaceEventPayload()
    {
        // Popup data must be set before this is called.
        return m_popupData.RaceEventPayload;
    }

    void PurchaseIAP()
    {
        // For example, tier 2 picks the second table entry as the product to buy.
        string product_name = SuperBoostIAPNameForTier( this.RaceEventPayload().Tier );
        HutchSingleton<IAPManager>.Get.StartIAPPurchase( product_name );
    }

    public void BuyIAP()
    {
        if( m_popupData != null )
        {
            // PurchaseIAP is handed to the confirmation popup to run, so nothing is bought
            // directly here.
            PurchaseConfirmationPopup.Data data = new PurchaseConfirmationPopup.Data( PurchaseIAP );
            EventRouter.Global.RouteEvent( WelnoDexEventCode.OpenPopup, new object[] { PopupNames.PurchaseConfirmationPopup, data } );
        }
    }

    public void ExitChallenge()
    {
        if( m_cancel_panel != null )
        {
            m_cancel_panel.SetActive( true );
        }
    }
        
    public void DeclineIAP()
    {
        if( m_decline_iap_panel != null )
        {
            m_decline_iap_panel.SetActive( true );
        }
    }

    public void ConfirmExitChallenge()
    {
        if( m_cancel_panel != null )
        {
            m_cancel_panel.SetActive( false );
        }
        
        // The tier comes from RaceController's static payload rather than from this popup's data.
        Save.TierSaveData tier = HutchSaveManager<Save>.Current.GetTier(RaceController.RaceEventPayload.Tier);
        tier.DeclinedSuperBoostBossEvent = true;

        Close();
    }

    public void CancelExitChallenge()
    {
        if( m_cancel_panel != null )
        {
            m_cancel_panel.SetActive( false );
        }
    }

    public void ConfirmDeclineIAP()
    {
        if( m_decline_iap_panel != null )
        {
            m_decline_iap_panel.SetActive( false );
        }

        if( m_popupData != null )
        {
            // Super boost is switched off before the launch, so the race runs without it.
            this.RaceEventPayload().PlayerSuperBoostModeActive = false;
            LaunchRace();
        }

        // Close runs even when there was no data and no race was launched.
        Close();
    }

    public void CancelDeclineIAP()
    {
        if( m_decline_iap_panel != null )
        {
            m_decline_iap_panel.SetActive( false );
        }
    }

    public static string SuperBoostIAPNameForTier( int tier )
    {
        // For example, tier 3 passes 3 > 0 and 3 <= 5 and returns index 2; tier 0 or tier 6
        // returns an empty string.
        if( tier > 0 && tier <= s_super_boost_iap_names.Length )
        {
            return s_super_boost_iap_names[ tier - 1 ];
        }
        return string.Empty;
    }

    public static bool OwnsSuperBoostIAPForTier( int tier )
    {
        // With no current save, or with a tier that has no product, ownership is false.
        if( HutchSaveManager<Save>.Current != null )
        {
            string product_name = SuperBoostIAPNameForTier( tier );
            if( !string.IsNullOrEmpty( product_name ) )
            {
                return HutchSaveManager<Save>.Current.OwnsSuperBoostIAP( product_name );
            }
        }
        return false;
    }

    protected override void OnStoreAvailableChanged()
    {
        base.OnStoreAvailableChanged();

        if( m_buy_iap_button != null )
        {
            // The button is enabled exactly while the store is available.
            m_buy_iap_button.enabled = IsStoreAvailable();
        }
    }

    protected override void OnIAPPurchaseComplete( Enum enum_value, object parameter)
    {
        string product_name = SuperBoostIAPNameForTier( this.RaceEventPayload().Tier );
        // Only completions whose string parameter equals this tier's product name count; all other
        // purchases are ignored.
        if( parameter is string && parameter as string == product_name )
        {
            if( HutchSaveManager<Save>.Current != null && !string.IsNullOrEmpty( product_name ) )
            {                
                HutchSaveManager<Save>.Current.AddPurchasedSuperBoostIAP( product_name );
            }

            if( m_buy_iap_button != null )
            {
                m_buy_iap_button.enabled = false;
            }

            // + Set as ready to race
            this.RaceEventPayload().PlayerSuperBoostModeActive = true;
        }
    }

    protected override void UpdateStoreItems()
    {
        if( IsStoreAvailable() )
        {
            if( m_buy_iap_text != null )
            {
                string product_name = SuperBoostIAPNameForTier( this.RaceEventPayload().Tier );
                string formatted_price;
                // The price string comes back through the out parameter and is shown as returned.
                HutchSingleton<IAPManager>.Get.GetIAPFormattedPrice( product_name, out formatted_price );
                m_buy_iap_text.text = formatted_price;
            }
        }
    }

    protected override void IAPBlockerPopupClosed()
    {
        // An IAP Blocker Popup has closed.
        if( OwnsSuperBoostIAPForTier(this.RaceEventPayload().Tier) )
		{
            // Race!
            LaunchRace();
            Close();
		}
    }
};
