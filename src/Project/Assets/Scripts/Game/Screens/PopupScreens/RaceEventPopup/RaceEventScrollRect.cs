/*
 * A scroll list over every race event in a tier. Each row created gets its own copy of the
 * payload, so setting the index on one row does not affect the others. Init stores the payload,
 * sets the item count to the tier's event count, gives existing rows fresh copies and can snap to
 * the payload's event.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaceEventScrollRect : HutchScrollRect
{
    [SerializeField] bool m_snapToNextRace;

    // private state
    RaceEventPayload m_raceEventPayload;
    List<RaceEventScrollItem> m_scrollItems;

    // public
    public List<RaceEventScrollItem> ScrollItems       { get { return m_scrollItems; } }

    // protected overrides
    protected override void OnItemInstantiated(HutchScrollerItem item)
    {
        if (item is RaceEventScrollItem)
        {
            var scrollItem = item as RaceEventScrollItem;
            // The list is created the first time a row is instantiated.
            if (m_scrollItems == null)
                m_scrollItems = new List<RaceEventScrollItem>();

            // Each row gets a copy of the payload, because rows write their own index into it.
            scrollItem.Init(new RaceEventPayload(m_raceEventPayload));

            m_scrollItems.Add(scrollItem);
        }
    }

    // public
    public void Init(RaceEventPayload raceEventPayload)
    {
        m_raceEventPayload  = raceEventPayload;

        // scroll items always show all events
        this.ItemCount      = raceEventPayload.TierEvent.RaceEvents.Length;

        if (m_scrollItems != null)
        {
            int scrollItemCount = m_scrollItems.Count;
            for (int i = 0; i < scrollItemCount; ++i) 
            {
                // Rows that already exist get copies of the new payload, but they are not redrawn
                // until their index changes.
                m_scrollItems[i].Init(new RaceEventPayload(raceEventPayload));
            }
        }

        if (m_snapToNextRace) 
        {
            // Clamped to the last event: an index of 5 with four events snaps to item 3.
            this.Snap ( Mathf.Min ( raceEventPayload.RaceEventIndex, raceEventPayload.TierEvent.RaceEvents.Length - 1 ) );
        }
    }
}
