/*
 * Offers a free retry of a super boost race. RefreshContent loads the tier's boss panel sprite
 * and, if the event rewards a valid car, that car's panel sprite, each through a coroutine that
 * keeps the image transparent until its sprite arrives. Retry restarts the current race through
 * RaceController, sends the app to the splash screen and closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class SuperBoostRaceFreeRetryPopup : ZalnoviaPopupBase<SuperBoostRaceFreeRetryPopup.Data>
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

    /// <summary>
    /// The delegates let one coroutine target either pending-path field.
    /// </summary>
    private delegate string GetPendingImageDelegate();
    private delegate void SetPendingImageDelegate(string image);

    [SerializeField] private HutchImage m_boss_image;
    [SerializeField] private HutchImage m_car_image;

    /// <summary>
    /// Each field stores the path of the latest load begun for its image; a finished load applies
    /// its sprite only while its path is still stored here, and then clears it.
    /// </summary>
    private string m_pending_boss_image_path = string.Empty;
    private string m_pending_car_image_path = string.Empty;

    public SuperBoostRaceFreeRetryPopup() { }

    public override void RefreshContent( object parameter )
    {
        base.RefreshContent (parameter);

        if( m_popupData != null )
        {
            if( m_boss_image != null )
            {
                // A payload with tier 2 gives the key BossTier2_Panel.
                string tierBossKey = string.Format( "BossTier{0}_Panel", m_popupData.RaceEventPayload.Tier );
                StartCoroutine( LoadImage( tierBossKey, 
                    delegate { return m_pending_boss_image_path; }, 
                    delegate ( string image ) { m_pending_boss_image_path = image; }, 
                    m_boss_image ) );
            }

            if( m_car_image != null )
            {
                RaceEventData raceEvent = HutchSingleton<Game>.Get.RaceDatabase.GetRaceEventData (m_popupData.RaceEventPayload.RaceEvent.ID);

                if( raceEvent != null )
                {
                    RaceEventReward reward = raceEvent.GetReward();
                    if( reward != null && reward.m_additionalRewardType == AdditionalRewardType.Car && reward.m_additionalRewardId.IsValid )
                    {
                        CarData rewardCar = CarDatabase.GetByGuid( reward.m_additionalRewardId );
                        if( rewardCar != null )
                        {
                            // For a model name M, the key is M_Panel.
                            string rewardCarKey = rewardCar.ModelName + "_Panel";
                            StartCoroutine( LoadImage( rewardCarKey, 
                                delegate { return m_pending_car_image_path; }, 
                                delegate ( string image ) { m_pending_car_image_path = image; }, 
                                m_car_image ) );
                        }
                    }
                }
            }
        }
    }

    private IEnumerator<YieldInstruction> LoadImage( string image_path, GetPendingImageDelegate get_pending_image, SetPendingImageDelegate set_pending_image, HutchImage image )
    {
        set_pending_image.Invoke( image_path );

        Color waiting_for_image_colour = Color.white;
        waiting_for_image_colour.a = 0.0f;
        image.color = waiting_for_image_colour;

        ResourceRequest request = Resources.LoadAsync<Sprite>( image_path );
        yield return request;

        // A second refresh before this load finishes replaces the stored path, so this older
        // result is discarded and only the newer sprite is shown.
        if( get_pending_image.Invoke() == image_path )
        {
            image.sprite = request.asset as Sprite;
            image.color = Color.white;
            set_pending_image.Invoke( string.Empty );
        }
    }

    public void Retry()
    {
        if( m_popupData != null )
        {
            // The restart and the navigation happen only when popup data is present, but Close
            // runs either way.
            RaceController.Get.Restart();
            EventRouter.Global.RouteEvent( WelnoDexEventCode.GoToScreen, ScreenNames.SplashScreen );
        }

        Close();
    }
};
