/*
 * Car-screen tutorial overlay. Depending on which tutorial steps are complete, it points the input
 * blocker at the race or upgrade button and shows a matching message.
 */
using UnityEngine;

public class CarScreenTutorialOverlay : HutchScreenBase
{
	[SerializeField] private FTUEInputBlocker m_inputBlocker;
	[SerializeField] private HutchText m_message;

	public override void RefreshContent( object payload )
	{
		base.RefreshContent (payload);

		// With race and upgrade done, it targets the race button with the after-upgrade text. With
		// race done but upgrade not, it targets the upgrade button. With race not done, it targets
		// the race button.
		if ( TutorialManager.Get.IsRaceStepCompleted() )
		{
			if ( TutorialManager.Get.IsUpgradeCarStepCompleted() )
			{
				m_inputBlocker.ChangeTarget(new UITagNamesClass(UITagNames.Custom), "CarScreenRaceButton" );
				m_message.text = HutchCore.LocaliseFormat( LocalisationKeys.TUTORIAL_GO_TO_MAP_AFTER_UPGRADE.ToString() );
			}
			else
			{
				m_inputBlocker.ChangeTarget(new UITagNamesClass(UITagNames.Custom), "CarScreenUpgradeButton" );
				m_message.text = HutchCore.LocaliseFormat( LocalisationKeys.TUTORIAL_GO_TO_UPGRADES.ToString() );
			}
		}
		else
		{
			m_inputBlocker.ChangeTarget(new UITagNamesClass(UITagNames.Custom), "CarScreenRaceButton" );
			// Completing the welcome step during this refresh makes the welcome text appear on the
			// first refresh only.
			if ( !TutorialManager.Get.IsWelcomeStepCompleted() ) {
				TutorialManager.Get.CompleteWelcomeStep();
				m_message.text = HutchCore.LocaliseFormat( LocalisationKeys.TUTORIAL_WELCOME_MESSAGE.ToString() ) + "\n" + HutchCore.LocaliseFormat( LocalisationKeys.TUTORIAL_GO_TO_MAP.ToString() );
			} else {
				m_message.text = HutchCore.LocaliseFormat( LocalisationKeys.TUTORIAL_GO_TO_MAP.ToString() );
			}
		}
	}
}
