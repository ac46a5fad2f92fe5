/*
 * Drives the hub screen that shows the player's selected hero car. Each refresh sets up the hub
 * against the main camera, redraws the car buttons, and may show the rating prompt. When the tank
 * is empty and the free refill has not yet been given, it also offers that refill once. Prev/next
 * buttons and the arrow keys move through the hub's hero car list, and car list events rerun the
 * same UpdateUI redraw. While the tutorial is unfinished, overlay refreshes decide whether the
 * race or the upgrade button is highlighted. The back button asks before quitting.
 */
#region Using Statements
using UnityEngine;
#endregion

public class CarScreen : HutchScreenBase
{
	#region Fields

	/// <summary>
	/// UpdateUI switches the upgrade, customise and shop buttons on only when the hub has a
	/// selected hero car. RefreshContent hides the cars button on every refresh.
	/// </summary>
	public HutchButton m_upgradesButton;
	public HutchButton m_customiseButton;
    public HutchButton m_shopButton;
    public HutchButton m_carsButton;

	/// <summary>
	/// Tutorial highlights set in OnOverlaysRefreshed, which null-checks each one, so either may be
	/// left unassigned.
	/// </summary>
	public HutchImage m_upgradeButtonHighlight;
    public HutchImage m_raceButtonHighlight;

    /// <summary>
    /// UpdateUI shows or hides these from the selected car's index, so neither arrow is offered at
    /// an end of the hero car list.
    /// </summary>
    public HutchButton m_prevCarButton;
    public HutchButton m_nextCarButton;

    public HutchImage   m_upgradesNotification;

    public HutchButton m_raceButton;
    public HutchText m_raceButtonLabel;
    public Sprite m_noFuelSprite;
    public Sprite m_lockedSprite;
    public Sprite m_unlockedSprite;

	/// <summary>
	/// The rating prompt pair is shown together in RefreshContent and hidden together in
	/// OnRateTheAppPopupDismissed.
	/// </summary>
	public GameObject m_notificationBlanker;
	public GameObject m_notificationPopup;

    public HutchText m_buildNumber;
	#endregion

	#region HutchScreenBase Functions

	protected override void Awake()
	{
		base.Awake();
	}

    public override void RefreshContent(object payload)
	{
		base.RefreshContent(payload);
        // The hub is set up before UpdateUI reads its selected hero car and index.
        if( Hub.Exists )
            Hub.Get.Setup( Camera.main, true );
        UpdateUI();

        if(RateTheApp.ShouldShowCustomRatingDialog())
        {
            m_notificationBlanker.SetActive(true);
            m_notificationPopup.SetActive(true);
        }

        if(m_carsButton)
            m_carsButton.gameObject.SetActive(false);

        // The free refill is offered only while fuel is exactly zero and ReceivedFreeFuelRefil is
        // unset. Both popup answers set that flag, so later refreshes skip the offer.
        if(HutchSingleton<Game>.Get.Fuel.GetFuel() == 0 && 
            !HutchSaveManager<Save>.Current.IsFlagSet(Save.Flag.ReceivedFreeFuelRefil))
        {
            ConfirmationPopup.Data confirm_data = new ConfirmationPopup.Data(
                "HERE'S SOME FREE FUEL!", 
                "Would you like a notification the next time your tank is full?", 
                FuelTutorialFinishedConfirm, 
                FuelTutorialFinishedCancel);

            EventRouter.Global.RouteEvent(
                WelnoDexEventCode.OpenPopup, 
                new object[]{
                    PopupNames.ConfirmationPopup, 
                    confirm_data
                });                              
        }

        if(m_buildNumber != null)
            m_buildNumber.text = HutchCore.GetBundleVersion();
	}

	public override void OnWillTransitionIn()
	{
		base.OnWillTransitionIn();

        // A car being added, removed or made the hero car reruns UpdateUI, so the arrows and the
        // upgrade badge follow the new list.
        SubscribeTo((System.Enum)GameEventCode.Car_Added, OnCarAdded);
        SubscribeTo((System.Enum)GameEventCode.Car_Removed, OnCarRemoved);
        SubscribeTo((System.Enum)GameEventCode.Car_IsHeroCar, OnCarIsHeroCar);
	}

    public override void OnHasTransitionedIn()
    {
        base.OnHasTransitionedIn();
        Analytics.Tutorial.Hub();
    }

	protected override void OnOverlaysRefreshed()
	{
		base.OnOverlaysRefreshed();

		// Highlight rules: if the race step is pending, the race button is lit. If the race step
		// is done but the upgrade step is pending, the upgrade button is lit. If both are done but
		// the tutorial is still open, the race button is lit again. Once the tutorial is
		// completed, neither is lit.
		if( !TutorialManager.Get.IsCompleted() )
		{
			OpenOverlay(OverlayNames.CarScreenTutorialOverlay, false);

			if( !TutorialManager.Get.IsRaceStepCompleted() )
            {
				if( m_raceButtonHighlight != null )
					m_raceButtonHighlight.enabled = true;
				if( m_upgradeButtonHighlight != null )
					m_upgradeButtonHighlight.enabled = false;
            }
			else if( !TutorialManager.Get.IsUpgradeCarStepCompleted() )
			{
				if( m_upgradeButtonHighlight != null )
					m_upgradeButtonHighlight.enabled = true;
				if( m_raceButtonHighlight != null )
					m_raceButtonHighlight.enabled = false;
			}
			else
			{
				if( m_raceButtonHighlight != null )
					m_raceButtonHighlight.enabled = true;
				if( m_upgradeButtonHighlight != null )
					m_upgradeButtonHighlight.enabled = false;
			}
		}
		else
		{
			if( m_raceButtonHighlight != null )
				m_raceButtonHighlight.enabled = false;
			if( m_upgradeButtonHighlight != null )
				m_upgradeButtonHighlight.enabled = false;
		}
	}

	public override void OnBackButton()
	{
        // No cancel action is passed, so declining only closes the popup.
        ConfirmationPopup.Data quit_confirm_data = new ConfirmationPopup.Data(
            "REBEL RACING", 
            "Would you like to quit the game?", 
            ()=>{ HutchSingleton<Game>.Get.QuitGame(); },
            null);

        EventRouter.Global.RouteEvent(
            WelnoDexEventCode.OpenPopup, 
            new object [] { PopupNames.ConfirmationPopup, quit_confirm_data });
	}

    void Update()
    {
        // The arrow keys call the same handlers as the buttons. Those handlers check the index
        // bounds themselves, since a key press still arrives when an arrow button is hidden.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
            OnPrevCar();

        if (Input.GetKeyDown(KeyCode.RightArrow))
            OnNextCar();
    }

	#endregion

	#region MessageHandling

    void OnCarAdded( System.Enum eventEnum, object parameter )
    {
        UpdateUI();
    }
    void OnCarRemoved( System.Enum eventEnum, object parameter )
    {
        UpdateUI();
    }
    void OnCarIsHeroCar( System.Enum eventEnum, object parameter )
    {
        UpdateUI();
    }

	#endregion

    #region UI

    void UpdateUI()
    {
        if( Hub.Exists )
        {
            HeroCarData hero_car = Hub.Get.SelectedHeroCar;
            if( hero_car != null )
            {
                var selected_hero_car_index = Hub.Get.SelectedHeroCarIndex;
                Save.CarSaveData car_save_data = hero_car.CarSaveData;
                CarData car_data = hero_car.CarData;

                m_customiseButton.gameObject.SetActive( true );

                m_upgradesButton.gameObject.SetActive( true );

                m_shopButton.gameObject.SetActive( true );

                // The badge follows the save's CanUpgrade result for this car's save data and car
                // data.
                m_upgradesNotification.enabled = HutchSaveManager<Save>.Current.CanUpgrade(car_save_data, car_data);

                m_raceButtonLabel.enabled = false;

                m_raceButton.interactable = true;

                // Example with three hero cars: index 0 hides prev, index 2 hides next because 2 <
                // 3 - 1 is false, and index 1 shows both.
                m_prevCarButton.gameObject.SetActive(selected_hero_car_index > 0);
                m_nextCarButton.gameObject.SetActive(selected_hero_car_index < Hub.Get.NumHeroCars - 1);
            }
        }
    }

    #endregion

    #region Event Callbacks
    /// <summary>
    /// Declining notifications still grants the refill and sets the flag. Only
    /// FuelTutorialFinishedConfirm also enables and sets up local notifications.
    /// </summary>
    private void FuelTutorialFinishedCancel() 
    {
        Analytics.FuelOut.FreeRefill();

        HutchSingleton<Game>.Get.Fuel.TutorialRefillFuel();
        HutchSaveManager<Save>.Current.SetFlag(Save.Flag.ReceivedFreeFuelRefil);
    }

    private void FuelTutorialFinishedConfirm()
    {
        Analytics.FuelOut.FreeRefill();
        HutchSingleton<Game>.Get.Fuel.TutorialRefillFuel();
        HutchSaveManager<Save>.Current.SetFlag(Save.Flag.ReceivedFreeFuelRefil);
        HutchSaveManager<Save>.Current.SetFlag(Save.Flag.LocalNotificationsEnabled);
        HutchSingleton<NotificationsManager>.Get.SetupLocalNotifications();
    }
    #endregion

	#region Events

    public void OnPrevCar()
    {
        // The selection changes first, then UpdateUI redraws the arrows for the new index, then
        // Hub_MoveToPrevCar is routed.
        if(Hub.Exists && Hub.Get.SelectedHeroCarIndex > 0)
        {
            Hub.Get.SelectHeroCar(Hub.Get.SelectedHeroCarIndex - 1);
            UpdateUI();
            EventRouter.Global.RouteEvent(GameEventCode.Hub_MoveToPrevCar);
        }
    }

    public void OnNextCar()
    {
        if(Hub.Exists && Hub.Get.SelectedHeroCarIndex < Hub.Get.NumHeroCars - 1)
        {
            Hub.Get.SelectHeroCar(Hub.Get.SelectedHeroCarIndex + 1);
            UpdateUI();
            EventRouter.Global.RouteEvent(GameEventCode.Hub_MoveToNextCar);
        }
    }

    public void OnCarsClicked()
    {
        CarInventoryPopup.Data carInventoryData = new CarInventoryPopup.Data( CarInventoryPopup.SubscreenName.CarSubscreen );
        EventRouter.Global.RouteEvent( WelnoDexEventCode.OpenPopup, new object[] { PopupNames.CarInventoryPopup, carInventoryData });
    }

    public void OnRaceButtonClicked()
    {
        // Racing goes through the splash screen, which fades in and then continues to the world
        // map screen.
        SplashScreen.Data splashData = new SplashScreen.Data( SplashScreen.Data.RevealType.FadeIn, ScreenNames.WorldMapScreen );
        EventRouter.Global.RouteEvent( WelnoDexEventCode.GoToScreen, new object[] { ScreenNames.SplashScreen, splashData } );
    }

    public void OnRateTheAppPopupDismissed(bool rateTheApp)
    {
        m_notificationBlanker.SetActive(false);
        m_notificationPopup.SetActive(false);
        // Both answers hide the prompt, but only a true answer opens the store URL.
        if(rateTheApp)
        {
            Application.OpenURL(RateTheApp.AppStoreURL);
        }
    }

	#endregion
}
