/*
 * Shows the selected hero car's name with its tier, its PP from the current save, its tier icon
 * and its star colours each time RefreshData is called. No widget is null-checked, so every
 * serialized reference has to be assigned. With no selected hero car, nothing changes.
 */
using System;
using UnityEngine;

//contains the controls for CarInfoSmall prefab
public class CarInfoElement : MonoBehaviour
{	
	[SerializeField]
	public GameObject	m_carPanel;
	[SerializeField]
	public HutchText	m_carName;
	[SerializeField]
	public GameObject	m_carPPHolder;
	[SerializeField]
	public HutchText	m_carPP;
	[SerializeField]
	public HutchImage[] m_carStars;
	[SerializeField]
	public Color		m_onStarColor;
	[SerializeField]
	public Color		m_offStarColor;
	[SerializeField]
	public HutchImage	m_carTier;
	[SerializeField]
	public Sprite[]		m_tierIcons;

	public void RefreshData()
	{
		HeroCarData heroCarData = Hub.Get.SelectedHeroCar;	
		if (heroCarData != null)
		{
			int carIndex = Hub.Get.SelectedHeroCarIndex;
			
			Save.CarSaveData carSaveData = heroCarData.CarSaveData;;
			CarData carData              = heroCarData.CarData;			

			m_carPanel.SetActive(true);
			
			// The tier is appended to the upper-cased name, so a tier 2 car reads NAME (T2).
			m_carName.text	= string.Format("{0} (T{1})", carData.DisplayName.ToUpper(), carData.Tier);
			
			m_carPPHolder.SetActive(true);
            m_carPP.text = string.Format("{0} PP", HutchSaveManager<Save>.Current.GetCurrentCarPP());
			
			m_carTier.enabled = true;
			// Tier is 1-based, so tier 1 maps to m_tierIcons[0].
			m_carTier.sprite  = m_tierIcons[carData.Tier - 1];

			for (int i = 0; i < m_carStars.Length; i++)
			{
				if (i + 1 <= carData.Stars)
				{
					m_carStars[i].color = m_onStarColor;
				}
				else
				{
					m_carStars[i].color = m_offStarColor;
				}
			}
		}
	}
}
