/*
 * Race HUD tutorial overlay that goes through steps in a fixed order: steer left, steer right,
 * then boost. Each refresh targets the control and message of the first incomplete step.
 */
using UnityEngine;

public class HUDTutorialOverlay : HutchScreenBase
{
	[SerializeField] private FTUEInputBlocker m_inputBlocker;
	[SerializeField] private HutchText m_message;

	public override void RefreshContent( object payload )
	{
		base.RefreshContent (payload);

		if ( !TutorialManager.Get.IsRaceTurnLeftStepCompleted() )
		{
			m_inputBlocker.ChangeTarget(new UITagNamesClass(UITagNames.Custom), "HUDLeftSteer" );
			m_message.text = HutchCore.LocaliseFormat( LocalisationKeys.TUTORIAL_RACE_TURN_LEFT.ToString() );
		}
		else if ( !TutorialManager.Get.IsRaceTurnRightStepCompleted() )
		{
			m_inputBlocker.ChangeTarget(new UITagNamesClass(UITagNames.Custom), "HUDRightSteer" );
			m_message.text = HutchCore.LocaliseFormat( LocalisationKeys.TUTORIAL_RACE_TURN_RIGHT.ToString() );
		}
		else
		{
			m_inputBlocker.ChangeTarget(new UITagNamesClass(UITagNames.Custom), "HUDBoostButton" );
			m_message.text = HutchCore.LocaliseFormat( LocalisationKeys.TUTORIAL_RACE_USE_BOOST.ToString() );
		}
	}
}
