/*
 * Shows the player's saved augments for one upgrade type at a time, chosen by a row of toggles.
 * Awake creates one toggle per CarUpgradeType value. The first SubscreenRefreshContent initialises
 * these toggles and hooks each one to UpdateType. Every refresh switches on the first toggle and
 * shows the Intake augments.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarInventoryPopupAugmentSubscreen : CarInventoryPopupSubscreenBase
{
    [SerializeField]
    private GameObject m_upgradeTogglesParent;

    [SerializeField]
    private UpgradeToggle m_upgradeTogglePrefab;

    [SerializeField]
    private AugmentsScrollRect m_augmentsScrollRect;

    private List<UpgradeToggle> m_upgradeToggles = new List<UpgradeToggle>();
    private bool m_listenersSet = false;

    #region CarInventoryPopupSubscreenBase

    public override void SubscreenRefreshContent(object payload)
    {
        base.SubscreenRefreshContent(payload);

        if (!this.m_listenersSet)
        {
            for (int i = 0; i < this.m_upgradeToggles.Count; ++i)
            {
                // Relies on GetValue(i) giving the same order as the GetValues call in Awake, so
                // toggle i matches type i. upgradeType is declared inside the loop, so each lambda
                // captures its own value.
                CarUpgradeType upgradeType = EnumUtils.GetValue<CarUpgradeType>(i);

                this.m_upgradeToggles[i].Init(upgradeType);
                // The listener ignores isOn, so a toggle turning off also calls UpdateType with
                // its type.
                this.m_upgradeToggles[i].onValueChanged.AddListener(
                    (bool isOn) =>
                    {
                        CarUpgradeType scopedUpgradeType = upgradeType;
                        this.UpdateType(scopedUpgradeType);
                    }
                );
            }

            this.m_listenersSet = true;
        }

        if (this.m_upgradeToggles.Count > 0)
        {
            this.m_upgradeToggles[0].isOn = true;
        }

        this.UpdateType(CarUpgradeType.Intake);
    }

    #endregion

    #region Button Events

    public void UpdateType(CarUpgradeType carUpgradeType)
    {
        if (this.m_augmentsScrollRect != null)
        {
            this.m_augmentsScrollRect.UpdateValues(HutchSaveManager<Save>.Current.Augments[carUpgradeType], true, true);
        }
    }

    #endregion

    protected override void Awake()
    {
        base.Awake();

        // Without a prefab or a parent, the list stays empty, but refreshes still show the Intake
        // augments.
        if (this.m_upgradeTogglePrefab != null && this.m_upgradeTogglesParent != null)
        {
            foreach (CarUpgradeType carUpgradeType in EnumUtils.GetValues<CarUpgradeType>())
            {
                UpgradeToggle upgradeToggle = GameObject.Instantiate(this.m_upgradeTogglePrefab, this.m_upgradeTogglesParent.transform);
                this.m_upgradeToggles.Add(upgradeToggle);
            }
        }
    }
}
