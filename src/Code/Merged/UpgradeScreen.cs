/*
 * Runs the car upgrade screen, where a row of toggles, one per upgrade type, picks which type the
 * upgrade panel shows. The toggle for the cheapest affordable next stage is marked. RefreshContent
 * wires the toggles once, recomputes the marks and resets to the first type. Transition calls
 * apply the camera touch extents, start listening for level-ups and switch the car preview.
 * Tutorial highlights point to the upgrade button, and after an upgrade to the back button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UpgradeScreen : HutchScreenBase
{
    [SerializeField] private UpgradePanel m_upgradePanel;
    [SerializeField] private RectTransform m_cameraAreaAnchor;
    [SerializeField] private HutchImage m_upgradeButtonHighlight;
    [SerializeField] private HutchImage m_backButtonHighlight;
    [SerializeField] private List<UpgradeToggle> m_upgradeToggles = new List<UpgradeToggle>();

    private ScreenTouchExtents m_touchExtents;
    private bool m_listenersSet;

    public override void RefreshContent(object payload)
    {
        base.RefreshContent(payload);

        if (Hub.Exists && m_touchExtents == null)
        {
            m_touchExtents = new ScreenTouchExtents(Hub.Get.HubCamera, m_cameraAreaAnchor, m_cameraAreaAnchor);
        }

        if(!m_listenersSet)
        {
            for (int i = 0; i < m_upgradeToggles.Count; i++)
            {
                // Toggle order follows enum order, so toggle i stands for the i-th upgrade type.
                CarUpgradeType upgradeType = EnumUtils.GetValue<CarUpgradeType>(i);
                m_upgradeToggles[i].Init(upgradeType);
                m_upgradeToggles[i].onValueChanged.AddListener((bool isOn) =>
                {
                    // The lambda captures the per-iteration local, so each toggle passes its own
                    // type.
                    CarUpgradeType type = upgradeType;
                    UpdateType(type);
                });
            }

            m_listenersSet = true;
        }

        UpdateToggles();

        if (m_upgradeToggles.Count > 0)
        {
            m_upgradeToggles[0].isOn = true;
        }

        if (!TutorialManager.Get.IsUpgradeCarStepCompleted())
        {
            if(m_upgradeButtonHighlight != null)
            {
                m_upgradeButtonHighlight.enabled = true;
            }
        }
        else
        {
            if (m_upgradeButtonHighlight != null)
            {
                m_upgradeButtonHighlight.enabled = false;
            }
        }

        if(m_backButtonHighlight != null)
        {
            m_backButtonHighlight.enabled = false;
        }

        // A toggle that is already on raises no change event when set on again, so the panel is
        // also set directly here.
        UpdateType(CarUpgradeType.Intake);
    }

    public override void OnWillTransitionIn()
    {
        base.OnWillTransitionIn();

        if (m_touchExtents != null)
        {
            m_touchExtents.Apply();
        }

        // From here on, level-up events refresh the panel and the toggle marks.
        SubscribeTo(GameEventCode.Upgrades_StageLevelUp, OnUpgradeLevelUp);

        if (Hub.Exists)
        {
            Hub.Get.SetCarCustomisationPreviewActive(true);
        }
    }

    protected override void OnOverlaysRefreshed()
    {
        base.OnOverlaysRefreshed();

        if (!TutorialManager.Get.IsUpgradeCarStepCompleted())
        {
            // Until the tutorial's upgrade step is done, the tutorial overlay opens whenever the
            // overlays refresh.
            OpenOverlay(OverlayNames.UpgradeScreenTutorialOverlay, false);
        }
    }

    public override void OnWillTransitionOut()
    {
        base.OnWillTransitionOut();

        if (m_touchExtents != null)
        {
            m_touchExtents.Remove();
        }

        if (Hub.Exists)
        {
            Hub.Get.SetCarCustomisationPreviewActive(false);
        }
    }

    public override void OnHasTransitionedOut()
    {
        base.OnHasTransitionedOut();

        if (m_upgradePanel != null)
        {
            // Panel updates stop only after the transition out has finished, while the preview is
            // switched off when the transition starts.
            m_upgradePanel.StopUpdating();
        }
    }

    private void UpdateToggles()
    {
        // Tracks the lowest start cost among next stages and the toggle it belongs to. An index of
        // -1 means none was found.
        int cheepestIndex = -1, cheepestUpgradeCost = int.MaxValue;
        Save.CarSaveData currentCurrentCar = HutchSaveManager<Save>.Current.GetCurrentCar();
        if (currentCurrentCar != null)
        {
            CarData data = CarDatabase.GetByGuid(currentCurrentCar.CarDataGuid);
            if (data != null)
            {
                CarUpgrades upgrades = Game.Get.CarUpgradesDatabase.GetUpgradesForModel(data.ModelName);
                if (upgrades != null)
                {
                    for (int i = 0; i < m_upgradeToggles.Count; i++)
                    {
                        CarUpgradeType upgrade = EnumUtils.GetValue<CarUpgradeType>(i);
                        CarUpgradeStage[] upgradeStaged = upgrades.GetUpgradeStages(upgrade);
                        for (int k = 0; k < upgradeStaged.Length; k++)
                        {
                            // Picks the stage whose index equals the current level, which is the
                            // next one to buy. A type already at or past its last stage has no
                            // match and is skipped.
                            if (k == currentCurrentCar.UpgradeLevels[upgrade].Level)
                            {
                                int upgradeCost = upgradeStaged[k].StartUpgradeCash;
                                // The strict comparison keeps the earliest toggle on ties. With
                                // costs of 500, 300 and 300, the second toggle wins.
                                if (upgradeCost < cheepestUpgradeCost)
                                {
                                    cheepestUpgradeCost = upgradeCost;
                                    cheepestIndex = i;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        for (int i = 0; i < m_upgradeToggles.Count; i++)
        {
            // Only that toggle is marked, and only when cash covers its cost. With 250 cash and a
            // cheapest cost of 300, no toggle is marked.
            if(i == cheepestIndex && HutchSaveManager<Save>.Current.Cash >= cheepestUpgradeCost)
            {
                m_upgradeToggles[i].UpdateValues(true);
            }
            else
            {
                m_upgradeToggles[i].UpdateValues(false);
            }
        }
    }

    private void UpdateType(CarUpgradeType carUpgradeType)
    {
        if (m_upgradePanel != null)
        {
            m_upgradePanel.UpdateType(carUpgradeType);
        }
    }

    private void OnUpgradeLevelUp(System.Enum eventEnum, object parameter)
    {
        // The event parameter is expected to be the upgrade type that levelled up.
        CarUpgradeType carUpgradeType = (CarUpgradeType)parameter;

        if (m_upgradePanel != null)
        {
            m_upgradePanel.UpgradeLevel(carUpgradeType);
        }

        UpdateToggles();

        // While the tutorial is unfinished, the highlight moves from the upgrade button to the
        // back button.
        if (!TutorialManager.Get.IsCompleted())
        {
            if (m_upgradeButtonHighlight != null)
            {
                m_upgradeButtonHighlight.enabled = false;
            }

            if (m_backButtonHighlight != null)
            {
                m_backButtonHighlight.enabled = true;
            }
        }
    }
}
