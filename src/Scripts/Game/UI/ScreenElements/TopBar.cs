/*
 * Top-bar screen that shows the player's cash. It refreshes on RefreshContent and after every
 * Save_Saved event, which it subscribes to on transition in. The gold text is hidden on every
 * update.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TopBar : HutchScreenBase
{
	public HutchText m_cash;
	public HutchText m_gold;
	public HutchText m_level;
	public HutchImage m_levelFillAmount;

	public override void RefreshContent( object payload )
	{
		base.RefreshContent( payload );
		UpdateUI();
    }

    #region OVERRIDES
    public override void OnWillTransitionIn()
    {
        base.OnWillTransitionIn();
        // Subscribing here rather than at creation ties cash updates to saves that happen after
        // the bar starts to appear.
        SubscribeTo(GameEventCode.Save_Saved, OnSaveSaved );
    }
    #endregion

    private void OnSaveSaved( System.Enum evt, object parameter )
    {
        UpdateUI();
    }

	private void UpdateUI()
	{
		// Without a game instance or save manager, the texts keep their previous values.
		if( Game.Exists && HutchSaveManager<Save>.Instance != null )
		{
			m_cash.text = "${0}".Args( HutchSaveManager<Save>.Current.Cash);
			m_gold.enabled = false;
		}
	}
}
