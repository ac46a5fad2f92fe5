/*
 * Shows a grid of manufacturers to pick from. The grid is set up on refresh, and the popup closes
 * itself when a ManufacturerSelected event arrives after transition-in.
 */
using UnityEngine;

public class ManufacturerSelectPopup : ZalnoviaPopupBase<ManufacturerSelectPopup.Data>
{
    public class Data : ZalnoviaPopupData
    {
        public Data() : base(LocalisationKeys.None, LocalisationKeys.None)
        {

        }
    }

    [SerializeField]
    private ManufacturerSelectGridRect m_manufacturerSelectGridRect;

    public override void RefreshContent(object parameter)
    {
        base.RefreshContent(parameter);

        if (m_popupData != null)
        {
            if (m_manufacturerSelectGridRect != null)
            {
                // Init takes no data, so the popup's Data only decides whether the grid is set up.
                m_manufacturerSelectGridRect.Init();
            }
        }
    }

    public override void OnWillTransitionIn()
    {
        base.OnWillTransitionIn();

        SubscribeTo(GameUIEventCode.ManufacturerSelected, OnManufacturerSelected);
    }

    private void OnManufacturerSelected(System.Enum evt, object parameter)
    {
        Close();
    }
}
