/*
 * Creates one upgrade toggle per CarUpgradeType value in Awake. The first refresh sets up each
 * toggle with the enum value at its position and adds a listener. Every refresh then turns on the
 * first toggle, when there is one, and shows the resources for Intake. UpdateType passes the saved
 * resource entry for a type to the scroll rect.
 */
using UnityEngine;

using System.Collections.Generic;

public class CarInventoryPopupResourceSubscreen : CarInventoryPopupSubscreenBase
{
    [SerializeField]
    private GameObject m_upgradeTogglesParent;

    [SerializeField]
    private UpgradeToggle m_upgradeTogglePrefab;

    [SerializeField]
    private ResourcesScrollRect m_resourcesScrollRect;

    private List<UpgradeToggle> m_upgradeToggles = new List<UpgradeToggle>();

    /// <summary>
    /// Set after the first refresh so that listeners are added only once. Without it, each refresh
    /// would stack another listener on every toggle.
    /// </summary>
    private bool m_listenersSet;

    public override void SubscreenRefreshContent(object payload)
    {
        base.SubscreenRefreshContent(payload);

        if (!m_listenersSet)
        {
            for(int i = 0; i < m_upgradeToggles.Count; ++i)
            {
                // Declared inside the loop so that each lambda captures its own value instead of a
                // shared counter.
                CarUpgradeType carUpgradeType = EnumUtils.GetValue<CarUpgradeType>(i);
                m_upgradeToggles[i].Init(carUpgradeType);
                m_upgradeToggles[i].onValueChanged.AddListener((bool isOn) => { UpdateType(carUpgradeType); });
            }
            
            m_listenersSet = true;
        }

        if(m_upgradeToggles.Count > 0)
        {
            m_upgradeToggles[0].isOn = true;
        }
        UpdateType(CarUpgradeType.Intake);
    }

    public void UpdateType(CarUpgradeType carUpgradeType)
    {
        if (m_resourcesScrollRect != null)
        {
            m_resourcesScrollRect.UpdateValues(HutchSaveManager<Save>.Current.Resources[carUpgradeType]);           
        }
    }

    protected override void Awake()
    {
        base.Awake();

        if (m_upgradeTogglePrefab != null && m_upgradeTogglesParent != null)
        {
            foreach (CarUpgradeType carUpgradeType in EnumUtils.GetValues<CarUpgradeType>())
            {
                UpgradeToggle newUpgradeToggle = GameObject.Instantiate(m_upgradeTogglePrefab, m_upgradeTogglesParent.transform);
                m_upgradeToggles.Add(newUpgradeToggle);
            }
        }
    }
}
