/*
 * Drives the upgrade-screen tutorial by pointing an input blocker at a tagged button and showing a
 * hint. On refresh, until the upgrade-car step is done, it targets the upgrade button. After a
 * stage level-up while the tutorial is unfinished, it retargets the back button and shows the
 * return-to-hub message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeScreenTutorialOverlay : HutchScreenBase
{
    [SerializeField]
    private FTUEInputBlocker m_inputBlocker;
    [SerializeField]
    private HutchText m_message;

    #region HutchScreenBase

    public override void RefreshContent(object payload)
    {
        base.RefreshContent(payload);

        if (!TutorialManager.Get.IsUpgradeCarStepCompleted())
        {
            this.m_inputBlocker.ChangeTarget(new UITagNamesClass(UITagNames.Custom), "UpgradeScreenUpgradeButton");
            this.m_message.text = HutchCore.LocaliseFormat(LocalisationKeys.TUTORIAL_UPGRADE_CAR.ToString());
        }
    }

    public override void OnWillTransitionIn()
    {
        base.OnWillTransitionIn();

        this.SubscribeTo(GameEventCode.Upgrades_StageLevelUp, this.OnStageLevelUp);
    }

    #endregion

    private void OnStageLevelUp(Enum eventEnum, object parameter)
    {
        if (!TutorialManager.Get.IsCompleted())
        {
            this.m_inputBlocker.ChangeTarget(new UITagNamesClass(UITagNames.Custom), "UpgradeScreenBackButton");
            this.m_message.text = HutchCore.LocaliseFormat(LocalisationKeys.TUTORIAL_GO_TO_HUB_AFTER_UPGRADE.ToString());
        }
    }
}
