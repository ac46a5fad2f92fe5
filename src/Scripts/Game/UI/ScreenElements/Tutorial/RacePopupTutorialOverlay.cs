/*
 * Points the race popup's input blocker at its race button with a start-race message until the
 * race step is complete; after that, refreshes leave target and text unchanged.
 */
using UnityEngine;

public class RacePopupTutorialOverlay : HutchScreenBase
{
	[SerializeField] private FTUEInputBlocker m_inputBlocker;
	[SerializeField] private HutchText m_message;

	public override void RefreshContent( object payload )
	{
		base.RefreshContent (payload);

		if ( !TutorialManager.Get.IsRaceStepCompleted() )
		{
			m_inputBlocker.ChangeTarget(new UITagNamesClass(UITagNames.Custom), "RacePopupRaceButton" );
			m_message.text = HutchCore.LocaliseFormat( LocalisationKeys.TUTORIAL_START_RACE.ToString() );
		}
	}
}
