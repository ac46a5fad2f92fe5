/*
 * Shows a single race event in a scroll rect and lets the player try to start it. The payload
 * comes from the Data object, and the start button goes through RaceEventElement.TryRaceStart. The
 * popup closes when a RaceSelected event arrives.
 */
using UnityEngine;


public class LadderRacePopup : ZalnoviaPopupBase<LadderRacePopup.Data>
{
    public class Data : ZalnoviaPopupData
    {
        private RaceEventPayload m_raceEventPayload;

        public RaceEventPayload RaceEventPayload
        {
            get { return m_raceEventPayload; }
        }

        public Data(RaceEventPayload raceEventPayload) : base(LocalisationKeys.None, LocalisationKeys.None)
        {
            m_raceEventPayload = raceEventPayload;
        }
    }

    [SerializeField]
    private RaceEventScrollRect m_raceEventScrollRect;

    public override void RefreshContent(object parameter)
    {
        base.RefreshContent(parameter);

        if (m_popupData != null)
        {
            RaceEventPayload raceEventPayload = m_popupData.RaceEventPayload;
            if (raceEventPayload != null)
            {
                if (m_raceEventScrollRect != null)
                {
                    m_raceEventScrollRect.Init(raceEventPayload);
                }
            }            
        }
    }

    public override void OnWillTransitionIn()
    {
        base.OnWillTransitionIn();

        // Subscribed on each transition-in, so any RaceSelected event closes the popup while it is
        // shown.
        SubscribeTo(GameUIEventCode.RaceSelected, OnRaceSelected);
    }

    /// <summary>
    /// Does nothing when no data or payload is set. Closing is left to the RaceSelected event
    /// rather than done here.
    /// </summary>
    public void OnRaceClicked()
    {
        if (m_popupData != null)
        {
            RaceEventPayload raceEventPayload = m_popupData.RaceEventPayload;
            if (raceEventPayload != null)
            {
                RaceEventElement.TryRaceStart(raceEventPayload);
            }
        }
    }

    private void OnRaceSelected(System.Enum evt, object parameter)
    {
        Close();
    }
}
