using UnityEngine;

/// <summary>
/// Race event element that is displayed on the Map screen.
/// </summary>
public class MapRaceEventElement : RaceEventElement
{
	[SerializeField] protected GameObject m_lockedRoot;

	protected override void RefreshElements()
	{
		base.RefreshElements();

		if( m_lockedRoot != null )
		{
			m_lockedRoot.SetActive( m_isLocked );
		}
	}

	public override void OnClicked()
	{
		// Base click handling always runs first. The popup is an addition only for locked,
		// uncompleted Daily or DoublePayout events.
		base.OnClicked();

		//If we have a payload, it's in a locked mode, and we have not completed the event..
		if( m_raceEventPayload != null && m_isLocked && !m_isCompleted )
		{
			RaceEventType raceType = m_raceEventPayload.RaceEventType;
			if( raceType == RaceEventType.Daily ||
                raceType == RaceEventType.DoublePayout )
			{
				TierEvent raceEvent = m_raceEventPayload.TierEvent;
				if( raceEvent != null )
				{
					int bossRequired = raceEvent.MinBossenBeaten;
					if( bossRequired > 0 )
					{
						string eventName = raceEvent.DisplayName;

						TierData tier = TierDatabase.Get( m_raceEventPayload.Tier );

						// MinBossenBeaten is a count, so the boss to beat is at count - 1. For
						// example, 2 gives BossEvents[1]. The tier must hold at least that many
						// boss events.
						string bossName = tier.BossEvents[ bossRequired - 1 ].DisplayName;

						MessagePopup.Data data = new MessagePopup.Data( eventName, "Beat {0} to unlock {1}.".Args(bossName, eventName ) );

						EventRouter.Global.RouteEvent( WelnoDexEventCode.OpenPopup, new object[] { PopupNames.MessagePopup, data } );
					}
				}
			}
		}
	}
}
