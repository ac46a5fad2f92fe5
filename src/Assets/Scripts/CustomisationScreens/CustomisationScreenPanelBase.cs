/*
 * Base for customisation panels: it keeps the CustomisationScreen passed to Init and forwards
 * every query and change to it, covering model name, record sets, options, and ride height values
 * and costs.
 */
using UnityEngine;

public class CustomisationScreenPanelBase : MonoBehaviour
{
    /// <summary>
    /// Set only by Init; every helper below dereferences it, so Init must run before any of them is
    /// called.
    /// </summary>
    private CustomisationScreen m_customisation_screen;

    public virtual void Init(CustomisationScreen customisation_screen)
    {
        m_customisation_screen = customisation_screen;
    }

    /// <summary>
    /// Does nothing here; derived panels override it to rebuild their data.
    /// </summary>
    public virtual void Refresh()
    {
        
    }

    protected void CustomisationSelected()
    {
        // Notifies the screen; selector panels call this after writing a choice into the preview
        // records.
        m_customisation_screen.CustomisationSelected();
    }

    protected string ModelName()
    {
        return m_customisation_screen.ModelName();
    }

    protected CarCustomisationRecords AppliedRecords()
    {
        return m_customisation_screen.AppliedRecords();
    }

    protected CarCustomisationRecords PreviewRecords()
    {
        // Returns the screen's preview record set, which the selector panels write choices into
        // and read the selected key from.
        return m_customisation_screen.PreviewRecords();
    }

    protected CarCustomisationOptions AvailableCustomisationOptions()
    {
        return m_customisation_screen.AvailableCustomisationOptions();
    }

    protected CarCustomisationPurchasedOptions PurchasedCustomisationOptions()
    {
        return m_customisation_screen.PurchasedCustomisationOptions();
    }

    protected void SetTargetNormalisedRideHeight(float height)
    {
        m_customisation_screen.SetTargetNormalisedRideHeight(height);
    }

    protected float TargetNormalisedRideHeight()
    {
        return m_customisation_screen.TargetNormalisedRideHeight();
    }

    protected float NormalisedCurrentHeight()
    {
        return m_customisation_screen.NormalisedCurrentHeight();
    }

    protected float NormalisedLowRange()
    {
        return m_customisation_screen.NormalisedLowRange();
    }

    protected float NormalisedHighRange()
    {
        return m_customisation_screen.NormalisedHighRange();
    }

    public bool OwnsLowRideHeightRecord()
    {
        return m_customisation_screen.OwnsLowRideHeightRecord();
    }

    public bool OwnsHighRideHeightRecord()
    {
        return m_customisation_screen.OwnsHighRideHeightRecord();
    }

    public int LowRideHeightRecordCost()
    {
        return m_customisation_screen.LowRideHeightRecordCost();
    }

    public int HighRideHeightRecordCost()
    {
        return m_customisation_screen.HighRideHeightRecordCost();
    }
}
