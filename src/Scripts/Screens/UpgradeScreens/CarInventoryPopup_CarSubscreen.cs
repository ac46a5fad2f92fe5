/*
 * Lists the player's saved cars filtered by tier, star count and manufacturer, and handles
 * selecting and selling them. Each SubscreenRefreshContent clears all three filters, resets the
 * filter labels and rebuilds the list. Tier toggles, OnStarsFilterClicked and the
 * ManufacturerSelected event each change one filter, and they rebuild the list only when the value
 * actually changes. The CarSelected and CarSell events, subscribed on transition in, form the flow
 * with CarInfoPopup: selecting a car in the list opens the info popup, selecting again while it is
 * open marks a hero car, and selling removes the car and pays out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CarInventoryPopupCarSubscreen : CarInventoryPopupSubscreenBase
{
    [Serializable]
    public class TierToggle
    {
        public HutchToggle Toggle => this.m_toggle;

        public int Tier => this.m_tier;

        [SerializeField]
        private HutchToggle m_toggle;

        [SerializeField]
        private int m_tier;
    }

    [SerializeField]
    private TierToggle[] m_tierToggles;

    [SerializeField]
    private CarSelectScrollRect m_carSelectScrollRect;

    [SerializeField]
    private GameObject m_starsFilterPanel;

    [SerializeField]
    private HutchText m_starsFilterButtonLabel;

    [SerializeField]
    private HutchText m_manufacturersFilterButtonLabel;

    /// <summary>
    /// A value of 0, or Manufacturer.None, means that filter is off.
    /// </summary>
    private int m_carTier;
    private int m_carStars;
    private Manufacturer m_carManufacturer;
    private bool m_toggleListenersSet = false;

    #region CarInventoryPopupSubscreenBase

    public override void SubscreenRefreshContent(object payload)
    {
        base.SubscreenRefreshContent(payload);

        // Filters reset on every refresh, so choices from a previous visit are not kept.
        this.m_carTier = 0;
        this.m_carStars = 0;
        this.m_carManufacturer = Manufacturer.None;

        if (!this.m_toggleListenersSet)
        {
            int numToggles = this.m_tierToggles.Length;
            for (int i = 0; i < numToggles; ++i)
            {
                TierToggle tierToggle = this.m_tierToggles[i];
                if (tierToggle.Toggle != null)
                {
                    // tierToggle is declared inside the loop, so each lambda refers to its own
                    // entry. The flag keeps these listeners from being added again on later
                    // refreshes.
                    tierToggle.Toggle.onValueChanged.AddListener(
                        (bool isOn) =>
                        {
                            this.OnToggleValueChanged(tierToggle.Toggle);
                        }
                    );
                }
            }

            this.m_toggleListenersSet = true;
        }

        // Expects at least one tier toggle, since index 0 is read without a length check. The list
        // is rebuilt explicitly afterwards, whether or not turning the toggle on raised an event.
        if (this.m_tierToggles[0].Toggle != null)
        {
            this.m_tierToggles[0].Toggle.isOn = true;
        }

        this.UpdateCarSelectScrollRect();

        if (this.m_starsFilterPanel != null)
        {
            this.m_starsFilterPanel.SetActive(false);
        }

        if (this.m_starsFilterButtonLabel != null)
        {
            this.m_starsFilterButtonLabel.text = HutchCore.Localise(LocalisationKeys.BUTTON_STARS.ToString());
        }

        if (this.m_manufacturersFilterButtonLabel != null)
        {
            this.m_manufacturersFilterButtonLabel.text = HutchCore.Localise(LocalisationKeys.BUTTON_MANUFACTURERS.ToString());
        }
    }

    public override void SubscreenOnWillTransitionIn()
    {
        base.SubscreenOnWillTransitionIn();

        this.SubscribeTo(GameUIEventCode.CarSell, this.OnCarSell);
        this.SubscribeTo(GameUIEventCode.CarSelected, this.OnCarSelected);
        this.SubscribeTo(GameUIEventCode.ManufacturerSelected, this.OnManufacturerSelected);
    }

    #endregion

    #region Button Events

    /// <summary>
    /// The chosen manufacturer reaches this subscreen only through the ManufacturerSelected
    /// subscription made on transition in.
    /// </summary>
    public void OnManufacturersFilterClicked()
    {
        ManufacturerSelectPopup.Data manufacturerSelectPopupData = new ManufacturerSelectPopup.Data();
        EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.ManufacturerSelectPopup, manufacturerSelectPopupData } );
    }

    /// <summary>
    /// Repeating the current star count does nothing. 0 restores the generic label, 1 uses the
    /// single-star text, and any other value, such as 3, is formatted into the multiple-stars text.
    /// </summary>
    public void OnStarsFilterClicked(int numStars)
    {
        if (numStars != this.m_carStars)
        {
            this.m_carStars = numStars;

            if (this.m_starsFilterButtonLabel != null)
            {
                if (numStars == 0)
                {
                    this.m_starsFilterButtonLabel.text = HutchCore.Localise(LocalisationKeys.BUTTON_STARS.ToString());
                }
                else if (numStars == 1)
                {
                    this.m_starsFilterButtonLabel.text = HutchCore.Localise(LocalisationKeys.BUTTON_ONE_STAR.ToString());
                }
                else
                {
                    this.m_starsFilterButtonLabel.text = HutchCore.LocaliseFormat(LocalisationKeys.BUTTON_MULTIPLE_STARS.ToString(), numStars);
                }
            }

            this.UpdateCarSelectScrollRect();
        }
    }

    #endregion

    /// <summary>
    /// A saved car is sold only while more than one car is owned. In that case it is removed, its
    /// catalogue SaleCost is added to cash, Car_Removed is routed and the inventory popup closes;
    /// with only one car, a message popup is shown instead. A catalogue entry adds its SaleCost and
    /// closes the popup without removing any car.
    /// </summary>
    private void OnCarSell(Enum evt, object parameter)
    {
        if (parameter is Save.CarSaveData)
        {
            Save.CarSaveData carSaveData = parameter as Save.CarSaveData;
            CarData carData = CarDatabase.GetByGuid(carSaveData.CarDataGuid);

            if (HutchSaveManager<Save>.Current.Cars.Count > 1)
            {
                HutchSaveManager<Save>.Current.RemoveCar(carSaveData);
                HutchSaveManager<Save>.Current.Cash += carData.SaleCost;

                EventRouter.Global.RouteEvent(GameEventCode.Car_Removed, carSaveData);
                EventRouter.Global.RouteEvent(WelnoDexEventCode.ClosePopup, PopupNames.CarInventoryPopup);
            }
            else
            {
                MessagePopup.Data messagePopupData = new MessagePopup.Data("CAR INVENTORY", "You need to have at least on hero car set!");
                EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.MessagePopup, messagePopupData });
            }
        }
        else if (parameter is CarData)
        {
            CarData carData = parameter as CarData;
            HutchSaveManager<Save>.Current.Cash += carData.SaleCost;

            EventRouter.Global.RouteEvent(WelnoDexEventCode.ClosePopup, PopupNames.CarInventoryPopup);
        }
        else
        {
            Debug.LogError("CarInventoryPopupCarSubscreen:OnCarSell expected to receive a Save.CarSaveData or CarData!");
        }
    }

    /// <summary>
    /// CarInfoPopup also routes CarSelected, so an open CarInfoPopup marks this call as its confirm
    /// step. A selection made from the list instead opens CarInfoPopup for the saved car.
    /// </summary>
    private void OnCarSelected(Enum evt, object parameter)
    {
        if (parameter is Save.CarSaveData)
        {
            Save.CarSaveData carSaveData = parameter as Save.CarSaveData;
            CarData carData = CarDatabase.GetByGuid(carSaveData.CarDataGuid);

            // test to see if popup is to Set Hero Car
            if (ScreenManager.Get.IsPopupOpen(PopupNames.CarInfoPopup))
            {
                // Selecting a car that is already a hero car changes nothing, and the inventory
                // stays open.
                if (!carSaveData.IsHeroCar)
                {
                    carSaveData.IsHeroCar = true;
                    // GetNumHeroCars is read after the new flag is set. If it reports more than 5,
                    // for example 6, the current car's flag is cleared.
                    if (HutchSaveManager<Save>.Current.GetNumHeroCars() > 5)
                    {                        
                        HutchSaveManager<Save>.Current.GetCurrentCar().IsHeroCar = false;
                    }
                    // set hero car in race data
                    EventRouter.Global.RouteEvent(GameEventCode.Car_IsHeroCar, carSaveData);

                    // close car select screen
                    EventRouter.Global.RouteEvent(WelnoDexEventCode.ClosePopup, PopupNames.CarInventoryPopup);
                }
            }
            else
            {
                // show select car screen
                CarInfoPopup.Data carInfoPopupData = new CarInfoPopup.Data(carSaveData.ID, carData.Guid);
                EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.CarInfoPopup, carInfoPopupData });
            }
        }
        else if (parameter is CarData)
        {
            Debug.Log("CarInventoryPopupCarSubscreen:OnCarSelected does not currently support a CarData parameter!");
        }
        else
        {
            Debug.LogError("CarInventoryPopupCarSubscreen:OnCarSelected expected to receive a Save.CarSaveData or CarData!");     
        }
    }

    private void OnManufacturerSelected(Enum evt, object parameter)
    {
        // This is an unboxing cast, so a parameter that is not a Manufacturer throws rather than
        // being ignored.
        Manufacturer manufacturer = (Manufacturer)parameter;

        if (manufacturer != this.m_carManufacturer)
        {
            this.m_carManufacturer = manufacturer;

            if (this.m_manufacturersFilterButtonLabel != null)
            {
                if (manufacturer == Manufacturer.None)
                {
                    this.m_manufacturersFilterButtonLabel.text = HutchCore.Localise(LocalisationKeys.BUTTON_MANUFACTURERS.ToString());
                }
                else
                {
                    // Manufacturers other than None are shown by their enum name, not by a
                    // localised string.
                    this.m_manufacturersFilterButtonLabel.text = manufacturer.ToString();
                }
            }

            this.UpdateCarSelectScrollRect(); // update car select scroll rect
        }
    }

    /// <summary>
    /// Cars whose CarDataGuid has no catalogue entry are always left out. For example, with tier 2
    /// and the other filters off, only tier 2 cars remain, in save order.
    /// </summary>
    private List<Save.CarSaveData> BuildSavedCarList()
    {
        List<Save.CarSaveData> savedCarList = new List<Save.CarSaveData>();

        List<Save.CarSaveData> saveDataCarList = HutchSaveManager<Save>.Current.Cars;
        int saveDataCarCount = saveDataCarList.Count;
        for (int i = 0; i < saveDataCarCount; ++i)
        {
            Save.CarSaveData saveData = saveDataCarList[i];
            CarData carData = CarDatabase.GetByGuid(saveData.CarDataGuid);
            if (carData != null)
            {
                if (this.m_carTier > 0 && carData.Tier != this.m_carTier)
                {
                    continue;
                }

                if (this.m_carStars > 0 && carData.Stars != this.m_carStars)
                {
                    continue;
                }

                if (this.m_carManufacturer != Manufacturer.None && carData.Manufacturer != this.m_carManufacturer)
                {
                    continue;
                }

                savedCarList.Add(saveData);
            }
        }

        return savedCarList;
    }

    /// <summary>
    /// Only a toggle switching on changes the tier, so the off event from the previously selected
    /// toggle causes no rebuild. The loop stops at the first matching entry.
    /// </summary>
    private void OnToggleValueChanged(HutchToggle toggleChanged)
    {
        int numToggles = this.m_tierToggles.Length;
        for (int i = 0; i < numToggles; ++i)
        {
            TierToggle tierToggle = this.m_tierToggles[i];
            if (tierToggle.Toggle == toggleChanged && toggleChanged.isOn)
            {
                if (tierToggle.Tier != this.m_carTier)
                {
                    this.m_carTier = tierToggle.Tier;
                    this.UpdateCarSelectScrollRect(); 
                }
                break;
            }
        }
    }

    private void UpdateCarSelectScrollRect()
    {
        if (this.m_carSelectScrollRect != null)
        {
            List<Save.CarSaveData> savedCarDataList = this.BuildSavedCarList();
            this.m_carSelectScrollRect.Init(savedCarDataList);
        }
    }
}
