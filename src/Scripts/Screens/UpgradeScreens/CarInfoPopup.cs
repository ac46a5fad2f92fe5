/*
 * Shows one car, taken either from the player's saved cars or from the car catalogue, with an
 * image, name, PP and star rating, and offers select and sell actions. RefreshContent resolves the
 * car, requests its image, fills the info panel and prepares a hidden sell panel with a value
 * breakdown. The sell button works in two steps: the first press swaps the info panel for the sell
 * panel, and the second routes CarSell. OnCancelClicked returns to the info view. Select and sell
 * both route a global event carrying the saved car when there is one, otherwise the catalogue
 * entry, and then close the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarInfoPopup : ZalnoviaPopupBase<CarInfoPopup.Data>
{
    public class Data : ZalnoviaPopupData
    {
        public Data(GUID savedCarID, GUID carDataGuid)
            : base(LocalisationKeys.None, LocalisationKeys.None)
        {
            this.m_savedCarID = savedCarID;
            this.m_carDataGuid = carDataGuid;
        }

        public GUID SavedCarID => this.m_savedCarID;

        public GUID CarDataGuid => this.m_carDataGuid;

        private GUID m_savedCarID;
        private GUID m_carDataGuid;
    }

    /// <summary>
    /// Chooses between the thumbnail and the panel image from the car image cache.
    /// </summary>
    [SerializeField]
    private bool m_useThumbnail = true;

    [SerializeField]
    private HutchImage m_carImage;

    [SerializeField]
    private GameObject m_infoPanel;

    [SerializeField]
    private HutchText m_infoNameLabel;

    [SerializeField]
    private HutchText m_infoPPLabel;

    [SerializeField]
    private HutchText m_infoClubBonusLabel;

    [SerializeField]
    private HutchImage[] m_infoEmptyStars;

    [SerializeField]
    private HutchImage[] m_infoFullStars;

    [SerializeField]
    private GameObject m_sellPanel;

    [SerializeField]
    private HutchText m_sellTitleLabel;

    [SerializeField]
    private HutchText m_sellBaseValueLabel;

    [SerializeField]
    private HutchText m_sellUpgradesValueLabel;

    [SerializeField]
    private HutchText m_sellResourcesValueLabel;

    [SerializeField]
    private HutchText m_sellTotalValueLabel;

    [SerializeField]
    private HutchButton m_sellButton;

    [SerializeField]
    private HutchButton m_selectButton;

    [SerializeField]
    private HutchButton m_cancelButton;

    /// <summary>
    /// Resolved on each RefreshContent and read by the button handlers. m_savedCar is non-null only
    /// when the car is owned.
    /// </summary>
    private Save.CarSaveData m_savedCar;
    private CarData m_carData;
    /// <summary>
    /// Key returned by the last image request. ReceiveCarImageCallback applies only a sprite whose
    /// key matches, so a late answer to an older request cannot replace the current image.
    /// </summary>
    private string m_pendingCarImageKey;

    #region HutchScreenBase

    public override void RefreshContent(object parameter)
    {
        base.RefreshContent(parameter);

        if (this.m_popupData != null)
        {
            GUID savedCarID = this.m_popupData.SavedCarID;
            GUID carDataGuid = this.m_popupData.CarDataGuid;

            // Both are cleared first, so values from a previous car never carry over when this
            // refresh finds nothing.
            this.m_savedCar = null;
            this.m_carData = null;

            // A saved car wins: its own CarDataGuid decides the catalogue entry. carDataGuid is
            // used only when there is no valid saved car or when its catalogue lookup returns
            // null.
            if (savedCarID.IsValid)
            {
                this.m_savedCar = HutchSaveManager<Save>.Current.GetCarByID(savedCarID);
                if (this.m_savedCar != null)
                {
                    this.m_carData = CarDatabase.GetByGuid(this.m_savedCar.CarDataGuid); // use the saved car first
                }
            }
            if (this.m_carData == null && carDataGuid.IsValid)
            {
                this.m_carData = CarDatabase.GetByGuid(carDataGuid); // otherwise ues the car data
            }

            // The image is made fully transparent until the requested sprite arrives, and no
            // request is made while the popup is inactive in the hierarchy.
            if (this.m_carImage != null && this.gameObject.activeInHierarchy)
            {
                Color carImageColour = Color.white;
                carImageColour.a = 0.0f;
                this.m_carImage.color = carImageColour;
                if (this.m_useThumbnail)
                {
                    this.m_pendingCarImageKey = HutchSingleton<Game>.Get.CarImageCache.GetThumbnail(savedCarID, carDataGuid, this.ReceiveCarImageCallback);
                }
                else
                {
                    this.m_pendingCarImageKey = HutchSingleton<Game>.Get.CarImageCache.GetPanel(savedCarID, carDataGuid, this.ReceiveCarImageCallback);
                }
            }

            if (this.m_infoPanel != null)
            {
                if (this.m_infoNameLabel != null)
                {
                    this.m_infoNameLabel.text = this.m_carData.DisplayName;
                }

                if (this.m_infoPPLabel != null)
                {
                    this.m_infoPPLabel.text = "PP" + CarDataUtils.CalculatePP(this.m_carData, this.m_savedCar).ToString();
                }

                if (this.m_infoClubBonusLabel != null)
                {
                    this.m_infoClubBonusLabel.text = "NO BONUS POINTS";
                }

                // Empty and full stars are complementary. With Stars = 3 and five slots, empty
                // stars show at indices 3 and 4 and full stars at 0 to 2. Without car data, every
                // empty star shows and no full star does.
                if (this.m_infoEmptyStars.Length > 0)
                {
                    for (int i = 0; i < this.m_infoEmptyStars.Length; ++i)
                    {
                        if (this.m_infoEmptyStars[i] != null)
                        {
                            if (this.m_carData != null)
                            {
                                bool starEmpty = i >= this.m_carData.Stars;
                                this.m_infoEmptyStars[i].enabled = starEmpty;
                            }
                            else
                            {
                                this.m_infoEmptyStars[i].enabled = true;
                            }
                        }
                    }
                }

                if (this.m_infoFullStars.Length > 0)
                {
                    for (int i = 0; i < this.m_infoFullStars.Length; ++i)
                    {
                        if (this.m_infoFullStars[i] != null)
                        {
                            if (this.m_carData != null)
                            {
                                bool starFull = i < this.m_carData.Stars;
                                this.m_infoFullStars[i].enabled = starFull;
                            }
                            else
                            {
                                this.m_infoFullStars[i].enabled = false;
                            }
                        }
                    }
                }

                this.m_infoPanel.SetActive(true);
            }

            // Owning the car, not just having its catalogue data, is what enables selling.
            bool carOwned = this.m_savedCar != null;
            if (carOwned && this.m_sellPanel != null)
            {
                // The sell panel is filled here but kept hidden until the first sell press. The
                // total is the base sale cost plus the upgrades and resources values reported by
                // the upgrades database.
                int carSaleCost = this.m_carData.SaleCost;
                int upgradesValue;
                int resourcesValue;
                HutchSingleton<Game>.Get.CarUpgradesDatabase.GetCarUpgradesValue(savedCarID, out upgradesValue, out resourcesValue);

                if (this.m_sellTitleLabel != null)
                {
                    this.m_sellTitleLabel.text = HutchCore.LocaliseFormat(LocalisationKeys.CAR_INFO_SELL_MESSAGE.ToString(), this.m_carData.DisplayName);
                }

                if (this.m_sellBaseValueLabel != null)
                {
                    // D4 pads to at least four digits: 750 becomes $0750, while 12345 stays
                    // $12345.
                    this.m_sellBaseValueLabel.text = ("$" + carSaleCost.ToString("D4"));
                }

                if (this.m_sellUpgradesValueLabel != null)
                {
                    this.m_sellUpgradesValueLabel.text = ("$" + upgradesValue.ToString("D4"));
                }

                if (this.m_sellResourcesValueLabel != null)
                {
                    this.m_sellResourcesValueLabel.text = ("$" + resourcesValue.ToString("D4"));
                }

                if (this.m_sellTotalValueLabel != null)
                {
                    this.m_sellTotalValueLabel.text = ("$" + (carSaleCost + upgradesValue + resourcesValue).ToString("D4"));
                }

                this.m_sellPanel.SetActive(false);
            }

            // Initial view: the info panel is shown, the sell button appears only for owned cars,
            // select is shown and cancel is hidden.
            if (this.m_sellButton != null)
            {
                this.m_sellButton.gameObject.SetActive(carOwned);
            }

            if (this.m_cancelButton != null)
            {
                this.m_cancelButton.gameObject.SetActive(false);
            }

            if (this.m_selectButton != null)
            {
                this.m_selectButton.gameObject.SetActive(true);
            }
        }
    }

    #endregion

    #region Button Events

    /// <summary>
    /// Nothing happens without a sell panel. The saved car is sent in preference to the catalogue
    /// entry, and the popup closes even if neither was resolved.
    /// </summary>
    public void OnSellClicked()
    {
        if (this.m_sellPanel != null)
        {
            if (this.m_sellPanel.activeSelf)
            {
                if (this.m_savedCar != null)
                {
                    EventRouter.Global.RouteEvent(GameUIEventCode.CarSell, this.m_savedCar);
                }
                else if (this.m_carData != null)
                {
                    EventRouter.Global.RouteEvent(GameUIEventCode.CarSell, this.m_carData);
                }
                this.Close();
            }
            else
            {
                // First press: switches to the sell view, where select is hidden and cancel
                // appears beside the sell button, which now confirms the sale.
                if (this.m_infoPanel != null)
                {
                    this.m_infoPanel.SetActive(false);
                }

                this.m_sellPanel.SetActive(true);

                if (this.m_sellButton != null)
                {
                    this.m_sellButton.gameObject.SetActive(true);
                }

                if (this.m_cancelButton != null)
                {
                    this.m_cancelButton.gameObject.SetActive(true);
                }

                if (this.m_selectButton != null)
                {
                    this.m_selectButton.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Routes CarSelected with the saved car when the car is owned, otherwise with the catalogue
    /// entry, then closes. When neither was resolved, it only closes.
    /// </summary>
    public void OnSelectClicked()
    {
        if (this.m_savedCar != null)
        {
            EventRouter.Global.RouteEvent(GameUIEventCode.CarSelected, this.m_savedCar);
        }
        else if (this.m_carData != null)
        {
            EventRouter.Global.RouteEvent(GameUIEventCode.CarSelected, this.m_carData);
        }
        this.Close();
    }

    /// <summary>
    /// Acts only while the sell view is showing, and restores the same button layout that
    /// RefreshContent sets up.
    /// </summary>
    public void OnCancelClicked()
    {
        if (this.m_sellPanel != null && this.m_sellPanel.activeSelf)
        {
            this.m_sellPanel.SetActive(false);
            if (this.m_infoPanel != null)
            {
                this.m_infoPanel.SetActive(true);
            }

            if (this.m_sellButton != null)
            {
                this.m_sellButton.gameObject.SetActive(true);
            }

            if (this.m_cancelButton != null)
            {
                this.m_cancelButton.gameObject.SetActive(false);
            }

            if (this.m_selectButton != null)
            {
                this.m_selectButton.gameObject.SetActive(true);
            }
        }
    }

    #endregion

    /// <summary>
    /// Restores full opacity when the matching sprite arrives, and clears the key so a repeated
    /// callback for it is ignored.
    /// </summary>
    private void ReceiveCarImageCallback(string key, Sprite sprite)
    {
        if (this.m_pendingCarImageKey == key)
        {
            this.m_carImage.sprite = sprite;
            this.m_carImage.color = Color.white;
            this.m_pendingCarImageKey = string.Empty;
        }
    }
}
