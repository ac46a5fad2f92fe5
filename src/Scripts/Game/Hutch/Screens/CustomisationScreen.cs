/*
 * Lets the player preview, price, buy and reset cosmetic options for the current car, including an
 * animated ride height. Refreshing clones the car's records into a saved copy and a preview copy,
 * and the panels edit the preview through this screen's getters. CustomisationSelected pushes the
 * preview onto the car, and UpdateCosts and UpdateBuyButton then price it against owned options.
 * Buying marks the preview records as purchased, saves them and resyncs both copies. Ride height
 * uses a normalised scale between the lowest and highest option records. Panels set a target,
 * Update starts a coroutine that eases the car to it, and leaving the screen eases the car back to
 * its saved height.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class CustomisationScreen : HutchScreenBase
{

    #region Fields

    /// <summary>
    /// Awake gives each panel this screen via Init, and every content refresh refreshes each panel.
    /// After a buy or a reset, only the active panels refresh.
    /// </summary>
    [SerializeField] private CustomisationScreenPanelBase[] m_panels = new CustomisationScreenPanelBase[2];

    [SerializeField] private RectTransform m_camera_area;

    /// <summary>
    /// Created once, on the first refresh where the hub exists. It is applied on transition in and
    /// removed on transition out.
    /// </summary>
    private ScreenTouchExtents m_touch_extents;

    protected CarData m_car_data;
    protected CarCustomisation m_car_customisation;

    /// <summary>
    /// The current profile copy mirrors the saved records, and the preview copy holds unsaved
    /// edits. Comparing the two decides whether there is anything to equip, buy or reset.
    /// </summary>
    protected CarCustomisationRecords m_customisation_current_profile_records;
    protected CarCustomisationRecords m_customisation_preview_records;
    protected CarCustomisationOptions m_customisation_available_options;
    protected CarCustomisationPurchasedOptions m_customisation_purchased_options;

    [SerializeField] private HutchButton m_buy_button;
    [SerializeField] private HutchText m_buy_button_description_text;
    [SerializeField] private HutchText m_buy_button_value_text;
    [SerializeField] private HutchImage m_buy_button_cash_image;
    /// <summary>
    /// Sum of CashCost over preview records the player does not own, rebuilt by UpdateCosts.
    /// </summary>
    private int m_current_cost;
    #endregion

    /// <summary>
    /// float.MinValue marks that no target is set. Update does nothing while the target holds it.
    /// </summary>
    public const float c_no_target_ride_height = float.MinValue;
    private const float c_ride_height_animation_time = 0.75f;
    private float m_target_normalised_ride_height = c_no_target_ride_height;
    /// <summary>
    /// Set by SetTargetNormalisedRideHeight and OnResetButton. Update clears it when it starts one
    /// animation.
    /// </summary>
    private bool m_ride_height_animation_change_pending = false;
    private Coroutine m_ride_height_animation_coroutine;
    private CarRideHeightRecord m_low_ride_height;
    private CarRideHeightRecord m_high_ride_height;
    /// <summary>
    /// The current height is in the records' own units. The normalised getters divide its distance
    /// above the low record's Lowest() by m_ride_height_range.
    /// </summary>
    private float m_current_ride_height;
    private float m_ride_height_range;

    #region HutchScreenBase Functions
    protected override void Awake()
    {
        base.Awake();

        foreach (CustomisationScreenPanelBase panel in m_panels)
        {
            // Panels are initialised before any refresh, so their first Refresh can call back into
            // this screen.
            panel.Init(this);
        }
    }

    public override void RefreshContent(object payload)
    {
        base.RefreshContent(payload);

        if(Hub.Exists && m_touch_extents == null)
        {
            m_touch_extents = new ScreenTouchExtents(Hub.Get.HubCamera, m_camera_area, m_camera_area);
        }

        Save.CarSaveData selected_car = HutchSaveManager<Save>.Current.GetCurrentCar();
        if (selected_car != null)
        {
            m_car_data = CarDatabase.GetByGuid(selected_car.CarDataGuid);
            if (m_car_data != null)
            {
                m_car_customisation = HutchSingleton<Game>.Get.CarCustomisations.GetCustomisation(selected_car.ID);
                if (m_car_customisation != null)
                {
                    // Each copy is a separate clone, so preview edits leave the saved copy as it
                    // was until OnBuyButton replaces it.
                    m_customisation_current_profile_records = m_car_customisation.Records().Clone();
                    m_customisation_preview_records = m_car_customisation.Records().Clone();
                    m_customisation_available_options = HutchSingleton<Game>.Get.CarCustomisations.GetCustomisationOptions(m_car_data.ModelName);
                    m_customisation_purchased_options = HutchSingleton<Game>.Get.CarCustomisations.GetCustomisationPurchasedOptions(selected_car.ID);
                }
            }
        }

        // Any target or pending ride height change from a previous visit is discarded.
        m_target_normalised_ride_height = c_no_target_ride_height;
        m_ride_height_animation_change_pending = false;


        CarCustomisationOptions options = AvailableCustomisationOptions();
        // The low record is the list's last entry and the high record is its first. With fewer
        // than two entries, these fields and the range keep their earlier values. Example: a low
        // record whose Lowest() is 0.1 and a high record whose Highest() is 0.5 give a range of
        // 0.4.
        if(options.m_ride_heights.Count >= 2)
        {
            m_low_ride_height = options.m_ride_heights.Last();
            m_high_ride_height = options.m_ride_heights.First();
            m_current_ride_height = PreviewRecords().m_front_ride_height;
            m_ride_height_range = m_high_ride_height.RideHeight().Highest() - m_low_ride_height.RideHeight().Lowest();
        }

        foreach (CustomisationScreenPanelBase panel in m_panels)
        {
            panel.Refresh();
        }

        // The preview is cloned again from the car's records after the panels refresh, and costs
        // and the buy button are then worked out from that clone.
        m_customisation_preview_records = m_car_customisation.Records().Clone();
        UpdateCosts();
        UpdateBuyButton();
    }

    public override void OnWillTransitionIn()
    {
        base.OnWillTransitionIn();

        if(m_touch_extents != null)
        {
            m_touch_extents.Apply();
        }

        if (Hub.Exists)
        {
            // Turns the hub's customisation preview on for the time the screen is shown.
            // OnWillTransitionOut turns it off again.
            Hub.Get.SetCarCustomisationPreviewActive(true);
        }
    }

    public override void OnWillTransitionOut()
    {
        base.OnWillTransitionOut();

        // Stops the in-screen animation so it cannot keep writing preview heights to the car after
        // the screen leaves.
        if(m_ride_height_animation_coroutine != null)
        {
            StopCoroutine(m_ride_height_animation_coroutine);
        }

        if(m_car_customisation != null && m_customisation_preview_records != null && m_customisation_current_profile_records != null)
        {
            // Unsaved edits are dropped. The car gets the saved records but keeps the ride height
            // it currently shows, and the static coroutine then eases both heights to the saved
            // value.
            if(m_customisation_current_profile_records != m_customisation_preview_records)
            {
                float target_height = m_customisation_current_profile_records.m_front_ride_height;
                m_customisation_current_profile_records.m_front_ride_height = m_current_ride_height;
                m_customisation_current_profile_records.m_rear_ride_height = m_current_ride_height;
                m_car_customisation.SetRecords(m_customisation_current_profile_records.Clone());
                StartCoroutine(AnimateRideHeightChangeOnCustomisation(m_car_customisation, m_current_ride_height, target_height, m_ride_height_range));
            }
        }

        if(m_touch_extents != null)
        {
            m_touch_extents.Remove();
        }

        if (Hub.Exists)
        {
            Hub.Get.SetCarCustomisationPreviewActive(false);
        }
    }

    void Update()
    {
        if(m_target_normalised_ride_height != c_no_target_ride_height)
        {
            // Pending is cleared as soon as an animation starts, so each request starts at most
            // one. A running animation is stopped first, and nothing starts if the car already
            // sits at the target.
            if(m_ride_height_animation_change_pending && NormalisedCurrentHeight() != m_target_normalised_ride_height)
            {
                m_ride_height_animation_change_pending = false;
                if(m_ride_height_animation_coroutine != null)
                    StopCoroutine(m_ride_height_animation_coroutine);

                m_ride_height_animation_coroutine = StartCoroutine(AnimateRideHeightChange());
            }
        }
    }

    #endregion

    #region Setters & Getters

    public void CustomisationSelected()
    {
        // Shows the preview on the car and reprices it, but does not save to the profile.
        if(m_customisation_preview_records != m_car_customisation.Records())
        {
            m_car_customisation.SetRecords(m_customisation_preview_records.Clone());
            UpdateCosts();
            UpdateBuyButton();
        }
    }

    public string ModelName()
    {
        if (m_car_data != null)
        {
            return m_car_data.ModelName;
        }

        return null;
    }

    public CarCustomisationRecords AppliedRecords()
    {
        return m_customisation_current_profile_records;
    }

    public CarCustomisationRecords PreviewRecords()
    {
        return m_customisation_preview_records;
    }

    public CarCustomisationOptions AvailableCustomisationOptions()
    {
        return m_customisation_available_options;
    }

    public CarCustomisationPurchasedOptions PurchasedCustomisationOptions()
    {
        return m_customisation_purchased_options;
    }

    /// <summary>
    /// Panels call this. The animation itself starts on the next Update.
    /// </summary>
    public void SetTargetNormalisedRideHeight(float height)
    {
        m_target_normalised_ride_height = height;
        m_ride_height_animation_change_pending = true;
    }

    public float TargetNormalisedRideHeight()
    {
        return m_target_normalised_ride_height;
    }

    public float NormalisedCurrentHeight()
    {
        // Example: with the low record's Lowest() at 0.1 and a range of 0.4, a current height of
        // 0.3 gives (0.3 - 0.1) / 0.4 = 0.5.
        return (m_current_ride_height - m_low_ride_height.RideHeight().Lowest()) / m_ride_height_range;
    }

    public float NormalisedHighRange()
    {
        // The width of a record's band as a fraction of the whole range. Example: a band from 0.4
        // to 0.5 with a range of 0.4 gives 0.1 / 0.4 = 0.25.
        return (m_high_ride_height.RideHeight().Highest() - m_high_ride_height.RideHeight().Lowest()) / m_ride_height_range;
    }

    public float NormalisedLowRange()
    {
        return (m_low_ride_height.RideHeight().Highest() - m_low_ride_height.RideHeight().Lowest()) / m_ride_height_range;
    }

    public bool OwnsLowRideHeightRecord()
    {
        return PurchasedCustomisationOptions().OwnsRecord(m_low_ride_height);
    }

    public bool OwnsHighRideHeightRecord()
    {
        return PurchasedCustomisationOptions().OwnsRecord(m_high_ride_height);
    }

    public int LowRideHeightRecordCost()
    {
        return m_low_ride_height.CashCost();
    }

    public int HighRideHeightRecordCost()
    {
        return m_high_ride_height.CashCost();
    }
    #endregion

    #region Buy Buttons
    public void OnBuyButton()
    {
        // The purchase goes ahead only when the save's cash covers m_current_cost and the preview
        // differs from the saved copy.
        if(m_current_cost <= HutchSaveManager<Save>.Current.Cash &&
            m_customisation_preview_records != m_customisation_current_profile_records)
        {
            // Every non-null preview record is passed to PurchaseRecord, owned or not, before the
            // preview is applied to the car and saved.
            PurchaseRecords();

            m_car_customisation.SetRecords(m_customisation_preview_records.Clone());
            m_car_customisation.SaveToProfile();
            // After saving, both copies are fresh clones of the same records, so UpdateBuyButton
            // shows the equipped state.
            m_customisation_current_profile_records = m_customisation_preview_records.Clone();
            m_customisation_preview_records = m_car_customisation.Records().Clone();

            UpdateCosts();
            UpdateBuyButton();

            foreach (CustomisationScreenPanelBase panel in m_panels)
            {
                if(panel.gameObject.activeSelf)
                {
                    panel.Refresh();
                }
            }
        }
    }

    public void OnResetButton()
    {
        if(m_customisation_preview_records != m_customisation_current_profile_records)
        {
            // Reset gives the car the saved records at its current height. It then sets a
            // normalised target and the pending flag, so Update animates the height to the saved
            // value.
            float target_height = m_customisation_current_profile_records.m_front_ride_height;
            CarCustomisationRecords reset_records = m_customisation_current_profile_records.Clone();
            reset_records.m_front_ride_height = m_current_ride_height;
            reset_records.m_rear_ride_height = m_current_ride_height;
            m_car_customisation.SetRecords(reset_records);
            m_customisation_preview_records = m_car_customisation.Records().Clone();

            m_target_normalised_ride_height = ConvertHeightToNormalisedHeight(target_height);
            m_ride_height_animation_change_pending = true;

            UpdateCosts();
            UpdateBuyButton();

            foreach (CustomisationScreenPanelBase panel in m_panels)
            {
                if(panel.gameObject.activeSelf)
                {
                    panel.Refresh();
                }
            }
        }
    }
    #endregion

    #region Funtionality
    private void UpdateCosts()
    {
        // Example: an unowned body paint costing 500 plus an owned wheel gives a cost of 500. Null
        // slots add nothing.
        m_current_cost = 0;

        if(m_customisation_preview_records.m_body_paint != null && 
            !m_customisation_purchased_options.OwnsRecord(m_customisation_preview_records.m_body_paint))
        {
            m_current_cost += m_customisation_preview_records.m_body_paint.CashCost();
        }

        if(m_customisation_preview_records.m_hood_paint != null && 
            !m_customisation_purchased_options.OwnsRecord(m_customisation_preview_records.m_hood_paint))
        {
            m_current_cost += m_customisation_preview_records.m_hood_paint.CashCost();
        }

        if(m_customisation_preview_records.m_roof_paint != null && 
            !m_customisation_purchased_options.OwnsRecord(m_customisation_preview_records.m_roof_paint))
        {
            m_current_cost += m_customisation_preview_records.m_roof_paint.CashCost();
        }

        if(m_customisation_preview_records.m_decal != null && 
            !m_customisation_purchased_options.OwnsRecord(m_customisation_preview_records.m_decal))
        {
            m_current_cost += m_customisation_preview_records.m_decal.CashCost();
        }

        if(m_customisation_preview_records.m_decal_colour != null && 
            !m_customisation_purchased_options.OwnsRecord(m_customisation_preview_records.m_decal_colour))
        {
            m_current_cost += m_customisation_preview_records.m_decal_colour.CashCost();
        }

        if(m_customisation_preview_records.m_caliper_colour != null && 
            !m_customisation_purchased_options.OwnsRecord(m_customisation_preview_records.m_caliper_colour))
        {
            m_current_cost += m_customisation_preview_records.m_caliper_colour.CashCost();
        }

        if(m_customisation_preview_records.m_tyre != null && 
            !m_customisation_purchased_options.OwnsRecord(m_customisation_preview_records.m_tyre))
        {
            m_current_cost += m_customisation_preview_records.m_tyre.CashCost();
        }

        if(m_customisation_preview_records.m_wheel_colour != null && 
            !m_customisation_purchased_options.OwnsRecord(m_customisation_preview_records.m_wheel_colour))
        {
            m_current_cost += m_customisation_preview_records.m_wheel_colour.CashCost();
        }

        if(m_customisation_preview_records.m_wheel != null && 
            !m_customisation_purchased_options.OwnsRecord(m_customisation_preview_records.m_wheel))
        {
            m_current_cost += m_customisation_preview_records.m_wheel.CashCost();
        }

        if(m_customisation_preview_records.m_window_colour != null && 
            !m_customisation_purchased_options.OwnsRecord(m_customisation_preview_records.m_window_colour))
        {
            m_current_cost += m_customisation_preview_records.m_window_colour.CashCost();
        }

        // Ride height has no record field. The matching low or high record is found from the front
        // height, and a height that matches neither adds nothing.
        CarRideHeightRecord ride_height = RecordForRideHeight(m_customisation_preview_records.m_front_ride_height);
        if(ride_height != null && !m_customisation_purchased_options.OwnsRecord(ride_height))
        {
            m_current_cost += ride_height.CashCost();
        }
    }

    private void UpdateBuyButton()
    {
        // No change shows Equipped and disables the button. A change that costs nothing shows
        // Equip. Otherwise the button shows Buy with the cost, and it is usable only while the
        // save's cash covers that cost.
        if(m_customisation_preview_records == m_customisation_current_profile_records)
        {
            m_buy_button_description_text.text = HutchCore.Localise(LocalisationKeys.BUTTON_EQUIPPED.ToString(), null);
            m_buy_button_value_text.enabled = false;
            m_buy_button_cash_image.enabled = false;
            m_buy_button.interactable = false;
            m_buy_button.enabled = false;
        }
        else if(m_current_cost == 0)
        {
            m_buy_button_description_text.text = HutchCore.Localise(LocalisationKeys.BUTTON_EQUIP.ToString(), null);
            m_buy_button_value_text.enabled = false;
            m_buy_button_cash_image.enabled = false;
            m_buy_button.interactable = true;
            m_buy_button.enabled = true;
        }
        else
        {
            m_buy_button_description_text.text = HutchCore.Localise(LocalisationKeys.BUTTON_BUY.ToString(), null);
            m_buy_button_value_text.enabled = true;
            m_buy_button_cash_image.enabled = true;
            m_buy_button_value_text.text = m_current_cost.ToString();
            m_buy_button.interactable = m_current_cost <= HutchSaveManager<Save>.Current.Cash;
            m_buy_button.enabled = m_current_cost <= HutchSaveManager<Save>.Current.Cash;
        }
    }

    private void PurchaseRecords()
    {
        if(m_customisation_preview_records.m_body_paint != null)
        {
            m_customisation_purchased_options.PurchaseRecord(m_customisation_preview_records.m_body_paint);
        }

        if(m_customisation_preview_records.m_hood_paint != null)
        {
            m_customisation_purchased_options.PurchaseRecord(m_customisation_preview_records.m_hood_paint);
        }

        if(m_customisation_preview_records.m_roof_paint != null)
        {
            m_customisation_purchased_options.PurchaseRecord(m_customisation_preview_records.m_roof_paint);
        }

        if(m_customisation_preview_records.m_decal != null)
        {
            m_customisation_purchased_options.PurchaseRecord(m_customisation_preview_records.m_decal);
        }

        if(m_customisation_preview_records.m_decal_colour != null)
        {
            m_customisation_purchased_options.PurchaseRecord(m_customisation_preview_records.m_decal_colour);
        }

        if(m_customisation_preview_records.m_caliper_colour != null)
        {
            m_customisation_purchased_options.PurchaseRecord(m_customisation_preview_records.m_caliper_colour);
        }

        if(m_customisation_preview_records.m_tyre != null)
        {
            m_customisation_purchased_options.PurchaseRecord(m_customisation_preview_records.m_tyre);
        }

        if(m_customisation_preview_records.m_wheel_colour != null)
        {
            m_customisation_purchased_options.PurchaseRecord(m_customisation_preview_records.m_wheel_colour);
        }

        if(m_customisation_preview_records.m_wheel != null)
        {
            m_customisation_purchased_options.PurchaseRecord(m_customisation_preview_records.m_wheel);
        }

        if(m_customisation_preview_records.m_window_colour != null)
        {
            m_customisation_purchased_options.PurchaseRecord(m_customisation_preview_records.m_window_colour);
        }

        // The same front height lookup as UpdateCosts, so the ride height record that was priced
        // is the one marked purchased.
        CarRideHeightRecord ride_height = RecordForRideHeight(m_customisation_preview_records.m_front_ride_height);
        if(ride_height != null)
        {
            m_customisation_purchased_options.PurchaseRecord(ride_height);
        }
    }

    private void SetNormalisedCurrentHeight(float height)
    {
        m_current_ride_height = ConvertNormalisedHeight(height);
    }

    private float ConvertNormalisedHeight(float normalised_height)
    {
        // The inverse of ConvertHeightToNormalisedHeight. Example: normalised 0.5 with a Lowest()
        // of 0.1 and a range of 0.4 gives 0.1 + 0.4 * 0.5 = 0.3.
        return (m_low_ride_height.RideHeight().Lowest() + m_ride_height_range * normalised_height);
    }

    private float ConvertHeightToNormalisedHeight(float height)
    {
        return (height - m_low_ride_height.RideHeight().Lowest()) / m_ride_height_range;
    }

    private IEnumerator<YieldInstruction> AnimateRideHeightChange()
    {
        // The buy button stays disabled for the whole animation and is enabled again after the
        // final height is written.
        m_buy_button.enabled = false;
        float inital_ride_height = NormalisedCurrentHeight();

        if(m_target_normalised_ride_height == inital_ride_height)
        {
            yield break;
        }

        float adjustment_range = m_target_normalised_ride_height - inital_ride_height;
        // The duration scales with the distance in normalised units. Example: a move from 0.2 to
        // 0.6 is 0.4 and takes 0.75 * 0.4 = 0.3 seconds.
        float adjustment_time = c_ride_height_animation_time * Mathf.Abs(adjustment_range);

        foreach (float ratio in EasingFunctions.Animate(adjustment_time, EasingFunctions.SineEaseIn))
        {
            // Each frame writes the eased height into the preview and pushes a fresh clone to the
            // car so the change is visible.
            SetNormalisedCurrentHeight(adjustment_range * ratio + inital_ride_height);
            PreviewRecords().m_front_ride_height = m_current_ride_height;
            PreviewRecords().m_rear_ride_height = m_current_ride_height;
            m_car_customisation.SetRecords(m_customisation_preview_records.Clone());
            yield return null;
        }

        // After the loop, the preview is set exactly to the target height, whatever the last eased
        // ratio was.
        PreviewRecords().m_front_ride_height = ConvertNormalisedHeight(m_target_normalised_ride_height);
        PreviewRecords().m_rear_ride_height = PreviewRecords().m_front_ride_height;

        m_buy_button.enabled = true;
        // The final preview is applied and repriced, and the target returns to the sentinel so
        // Update stays idle until the next request.
        CustomisationSelected();
        UpdateCosts();
        UpdateBuyButton();
        m_target_normalised_ride_height = c_no_target_ride_height;
    }

    /// <summary>
    /// Static and handed the car customisation directly, so it moves only that car's heights and
    /// touches no screen fields. Heights here are in the records' own units, not normalised.
    /// </summary>
    private static IEnumerator<YieldInstruction> AnimateRideHeightChangeOnCustomisation(CarCustomisation car_customisation, float inital_ride_height, float target_height, float total_range)
    {
        float adjustment_range = target_height - inital_ride_height;

        // Returning when the heights are equal also keeps the division below from dividing by a
        // zero adjustment.
        if(target_height == inital_ride_height)
        {
            yield break;
        }

        // Example: a total range of 0.4 and an adjustment of 0.2 give 0.75 * (0.4 / 0.2) = 1.5
        // seconds.
        float adjustment_time = c_ride_height_animation_time * (Mathf.Abs(total_range) / Mathf.Abs(adjustment_range));

        foreach (float ratio in EasingFunctions.Animate(adjustment_time, EasingFunctions.SineEaseIn))
        {
            car_customisation.SetFrontRideHeight(adjustment_range * ratio + inital_ride_height);
            car_customisation.SetRearRideHeight(adjustment_range * ratio + inital_ride_height);
            yield return null;
        }
    }

    private CarRideHeightRecord RecordForRideHeight(float ride_height)
    {
        // The low record is checked before the high one, each by comparing the height with that
        // record's Lowest() and Highest(). If neither matches, null is returned, and no ride
        // height is priced or purchased.
        if (m_low_ride_height != null && ride_height <= m_low_ride_height.RideHeight().Lowest() && ride_height >= m_low_ride_height.RideHeight().Highest())
        {
            return m_low_ride_height;
        }

        if (m_high_ride_height != null && ride_height <= m_high_ride_height.RideHeight().Lowest() && ride_height >= m_high_ride_height.RideHeight().Highest())
        {
            return m_high_ride_height;
        }

        return null;
    }
    #endregion

}
