/*
 * Fills a car summary bar (name, PP, tier icon, star colours, grip/drift label) from either the
 * player's selected hero car or a car picked in the shop. The background tint shows which source
 * is on display. RefreshContent picks the source from the current screen's name. The handlers
 * subscribed in OnWillTransitionIn refresh the bar on upgrade level-ups, car switches and shop
 * selections. Both refresh paths share RefreshElements, which null-checks each widget so a prefab
 * may leave any of them unassigned.
 */
using System;
using UnityEngine;

//contains the controls for CarBar prefab
public class CarBar : HutchScreenBase
{	
	[SerializeField]
	public GameObject	m_carPanel;
	[SerializeField]
	public HutchText	m_carName;
	[SerializeField]
	public GameObject	m_carPPHolder;
	[SerializeField]
	public HutchText	m_carPP;
	[SerializeField]
	public HutchImage[] m_carStars;
	[SerializeField]
	public Color		m_onStarColor;
	[SerializeField]
	public Color		m_offStarColor;
	[SerializeField]
	public HutchImage	m_carTier;
	[SerializeField]
	public Sprite[]		m_tierIcons;
    [SerializeField]
    public HutchText    m_gripDriftBalanceLabel;
    [SerializeField]
    public HutchImage m_backgroundImage;

    /// <summary>
    /// Captured in Awake from the prefab's colour and restored whenever a hero car is shown,
    /// undoing the shop highlight tint.
    /// </summary>
    private Color m_backgroundImageBaseColour;

    protected override	void Awake()
	{
		base.Awake();

        if (m_backgroundImage != null)
        {
            m_backgroundImageBaseColour = m_backgroundImage.color;
        }
    }

	public override void RefreshContent(object payload)
	{
		base.RefreshContent(payload);

        // Ensure that we aren't trying update this element for the current screen ahead of time
        if (ScreenManager.Get != null && ScreenManager.Get.CurrentScreen != null)
        {
            // Only the car and world map screens show the hero car, and the validation shop shows
            // its current car. Any other screen leaves the bar as it was.
            if (ScreenManager.Get.CurrentScreen.ScreenName == ScreenNames.CarScreen ||
                ScreenManager.Get.CurrentScreen.ScreenName == ScreenNames.WorldMapScreen)
            {
                RefreshElementsFromHeroCar();
            }
            else if (ScreenManager.Get.CurrentScreen.ScreenName == ScreenNames.ValidationShopScreen && ScreenManager.Get.CurrentScreen is ValidationShopScreen)
            {
                ValidationShopScreen validationShopScreen = ScreenManager.Get.CurrentScreen as ValidationShopScreen;
                CarData carData = validationShopScreen.GetCurrentCarData();
                RefreshElementsFromShopCar(carData);
            }
        }
    }
	
	public override void OnWillTransitionIn()
	{
		base.OnWillTransitionIn();
		
		SubscribeTo(GameEventCode.Upgrades_StageLevelUp, OnUpgradeLevelUp);
		SubscribeTo(GameEventCode.Hub_MoveToPrevCar, OnMoveCar);
		SubscribeTo(GameEventCode.Hub_MoveToNextCar, OnMoveCar);
        SubscribeTo(GameUIEventCode.CarSelectedInShop, OnCarSelectedInShop);
    }

    // EVENTS

    private	void OnUpgradeLevelUp(Enum eventEnum, object parameter)
	{
        // Rewrites only the PP text, read from the save's current car, and leaves name, tier and
        // stars as they are.
        m_carPP.text = string.Format("{0} PP", HutchSaveManager<Save>.Current.GetCurrentCarPP());
	}

	private	void OnMoveCar(Enum eventEnum, object parameter)
	{
		RefreshElementsFromHeroCar();	
	}

    private void OnCarSelectedInShop(Enum eventEnum, object parameter)
    {
        // Events whose parameter is not CarData are ignored.
        if (parameter is CarData)
        {
            CarData carData = parameter as CarData;
            RefreshElementsFromShopCar(carData);
        }
    }

    private void RefreshElementsFromHeroCar()
    {
        // Ensure that Core is finished initializing before we access hub
        if (Hub.Exists)
        {
            HeroCarData heroCarData = Hub.Get.SelectedHeroCar;
            if (heroCarData != null)
            {
                CarData carData = heroCarData.CarData;
                if (carData != null)
                {
                    // Hero car PP is read from the save, whereas the shop path computes it from
                    // the CarData with CarDataUtils.CalculatePP.
                    RefreshElements(carData, HutchSaveManager<Save>.Current.GetCurrentCarPP());

                    if (m_backgroundImage != null)
                    {
                        m_backgroundImage.color = m_backgroundImageBaseColour;
                    }
                }
            }
        }
    }

    private void RefreshElementsFromShopCar(CarData car_data)
    {
        if (car_data != null)
        {
            RefreshElements(car_data, CarDataUtils.CalculatePP(car_data));

            if (m_backgroundImage != null)
            {
                m_backgroundImage.color = Palette.GetColour(Palette.Key.ShopHighlight);
            }
        }
    }

    private void RefreshElements(CarData carData, int pp)
    {
        if (m_carPanel != null)
        {
            m_carPanel.SetActive(true);
        }

        if (m_carName != null)
        {
            m_carName.text = carData.DisplayName.ToUpper();
        }

        if (m_carPPHolder != null)
        {
            m_carPPHolder.SetActive(true);
        }

        if (m_carPP != null)
        {
            m_carPP.text = string.Format("{0} PP", pp);
        }

        if (m_carTier != null)
        {
            m_carTier.enabled = true;
            // Tier is 1-based: tier 1 uses m_tierIcons[0], so the array needs at least as many
            // sprites as the highest tier, or the index is out of range.
            m_carTier.sprite = m_tierIcons[carData.Tier - 1];
        }

        if (m_carStars != null)
        {
            for (int i = 0; i < m_carStars.Length; i++)
            {
                if (m_carStars[i] != null)
                {
                    // Stars fill from the left. With Stars = 3 and five images, indices 0 to 2 get
                    // the on colour and 3 to 4 the off colour.
                    if (i + 1 <= carData.Stars)
                    {
                        m_carStars[i].color = m_onStarColor;
                    }
                    else
                    {
                        m_carStars[i].color = m_offStarColor;
                    }
                }
            }
        }

        if (m_gripDriftBalanceLabel != null)
        {
            m_gripDriftBalanceLabel.text = carData.LocalisedGripDriftBalance();
        }
    }
}
