/*
 * A scroller row for one race event: it keeps its own payload, and on each index change writes
 * that index into the payload and refreshes the element. Nothing is shown until Init has supplied
 * a payload.
 */
using UnityEngine;

public class RaceEventScrollItem : HutchScrollerItem
{
    [SerializeField] RaceEventElement m_raceEventElement;

    RaceEventPayload m_raceEventPayload;

    // public
    public RaceEventElement RaceEventElement        { get { return m_raceEventElement; } }  

    // protected overrides
    protected override void OnIndexChanged(int index)
    {
        base.OnIndexChanged(index);

        RefreshData(index);
    }

    // private
    void RefreshData(int index)
    {
        if (m_raceEventPayload != null)
        {
            // The payload's event index follows the row's position in the scroller, so each row
            // shows the matching event.
            m_raceEventPayload.RaceEventIndex = index;

            if (m_raceEventElement != null)
            {
                m_raceEventElement.Refresh(m_raceEventPayload);
            }
        }
    }

    // public
    public void Init(RaceEventPayload raceEventPayload)
    {
        m_raceEventPayload = raceEventPayload;
    }
}
