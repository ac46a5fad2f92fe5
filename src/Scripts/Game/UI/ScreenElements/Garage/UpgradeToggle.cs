/*
 * Toggle for one upgrade type. It recolours its label, level text and icon when switched, and
 * shows the current car's level for that type plus an optional notification marker. Init sets the
 * type, and UpdateValues then reads the saved level for it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeToggle : HutchToggle
{
	[SerializeField]
	private HutchText m_upgradeText;
	[SerializeField]
	private Color m_upgradeTextOffColor;
	[SerializeField]
	private Color m_upgradeTextOnColor;
	[SerializeField]
	private HutchText m_upgradeLevel;
	[SerializeField]
	private Color m_upgradeLevelOffColor;
	[SerializeField]
	private Color m_upgradeLevelOnColor;
	[SerializeField]
	private HutchImage m_upgradeIcon;
	[SerializeField]
	private Color m_toggleOffColor;
	[SerializeField]
	private Color m_toggleOnColor;
	
	[SerializeField]
	private HutchImage m_notification;

	/// <summary>
	/// The base toggle handling runs first; every reference is null-checked, so a prefab missing
	/// any piece still works.
	/// </summary>
	protected override void OnToggle (bool state)
	{
		base.OnToggle (state);

		if (state)
		{ 
			// ON TEXT COLOR
			if (m_upgradeText != null)
			{
				m_upgradeText.color = m_upgradeTextOnColor;
			}
			if (m_upgradeLevel != null)
			{
				m_upgradeLevel.color = m_upgradeLevelOnColor;
			}
			if (m_upgradeIcon != null)
			{
				m_upgradeIcon.color = m_toggleOnColor;
			}
		}
		else
		{
		
			// OFF TEXT COLOR
			if (m_upgradeText != null)
			{
				m_upgradeText.color = m_upgradeTextOffColor;
			}
			if (m_upgradeLevel != null)
			{
				m_upgradeLevel.color = m_upgradeLevelOffColor;
			}
			if (m_upgradeIcon != null)
			{
				m_upgradeIcon.color = m_toggleOffColor;
			}
		}
	}

	private CarUpgradeType m_upgradeType;

	public void Init( CarUpgradeType carUpgradeType )
	{
		m_upgradeType = carUpgradeType;
	}

	/// <summary>
	/// Does nothing if there is no current car or its CarData is not found; otherwise it shows the
	/// zero-based level plus one, so level 0 reads "1".
	/// </summary>
	public void UpdateValues( bool setNotification )
	{
		Save.CarSaveData carSaveData = HutchSaveManager<Save>.Current.GetCurrentCar();
		if( carSaveData != null )
		{
			CarData carData = CarDatabase.GetByGuid(carSaveData.CarDataGuid);
			if( carData != null )
			{
				int upgradeLevel = carSaveData.UpgradeLevels[m_upgradeType].Level;

                if (m_upgradeLevel != null && m_upgradeLevel != null)
                {
                    m_upgradeLevel.text = ( upgradeLevel + 1 ).ToString();
                }

				if( m_notification != null )
				{
					// The caller decides whether the notification shows; it is not derived from
					// save data here.
					m_notification.enabled = setNotification;
				}
			}
		}
	}
}
