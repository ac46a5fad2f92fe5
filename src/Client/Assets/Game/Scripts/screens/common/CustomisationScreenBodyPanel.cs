/*
 * Drives the ride height slider on the customisation body panel. Refresh positions the slider and
 * sizes the low and high background bands that mark unowned ranges with their cash cost.
 * OnRideHeightChanged passes the slider's normalised value back as the target ride height.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomisationScreenBodyPanel : CustomisationScreenPanelBase
{
    [SerializeField]
    private HutchSlider m_height_slider;

    [SerializeField]
    private LayoutElement m_low_background_layout;

    [SerializeField]
    private LayoutElement m_high_background_layout;

    [SerializeField]
    private RectTransform m_parent;

    [SerializeField]
    private HutchText m_high_value;

    [SerializeField]
    private HutchImage m_high_cash_image;

    [SerializeField]
    private HutchText m_low_value;

    [SerializeField]
    private HutchImage m_low_cash_image;

    #region CustomisationPanelBase

    public override void Init(CustomisationScreen customisation_screen)
    {
        base.Init(customisation_screen);
    }

    public override void Refresh()
    {
        SetupElements();
    }

    #endregion

    #region Public Methods

    public void OnRideHeightChanged()
    {
        SetTargetNormalisedRideHeight(m_height_slider.normalizedValue);
    }

    #endregion

    #region Internal Methods

    void SetupElements()
    {
        CarCustomisationOptions customisation_options = AvailableCustomisationOptions();

        // With fewer than two ride heights there is nothing to choose between, so the slider is
        // disabled instead.
        if (customisation_options.m_ride_heights.Count >= 2)
        {
            // float.MinValue means no target has been set yet, in which case the slider shows the
            // car's current height.
            m_height_slider.normalizedValue = TargetNormalisedRideHeight() == float.MinValue ? NormalisedCurrentHeight() : TargetNormalisedRideHeight();

            if (OwnsLowRideHeightRecord() == false)
            {
                m_low_value.text = LowRideHeightRecordCost().ToString();
                // Band height is the normalised range times the parent's height: a 0.25 range in a
                // 400-unit-tall parent gives a 100-unit band.
                m_low_background_layout.minHeight = NormalisedLowRange() * m_parent.rect.height;
            }
            else
            {
                // Once the record is owned, the price label and cash icon are hidden and the band
                // collapses to zero height.
                m_low_value.enabled = false;
                m_low_cash_image.enabled = false;
                m_low_background_layout.minHeight = 0;
            }

            if (OwnsHighRideHeightRecord() == false)
            {
                m_high_value.text = HighRideHeightRecordCost().ToString();
                m_high_background_layout.minHeight = NormalisedHighRange() * m_parent.rect.height;
            }
            else
            {
                m_high_value.enabled = false;
                m_high_cash_image.enabled = false;
                m_high_background_layout.minHeight = 0;
            }
        }
        else
        {
            m_height_slider.enabled = false;
        }
    }

    #endregion
}
