/*
 * One entry in a car selection scroller, backed by either a saved-car list or a CarData list,
 * whichever Init was called with last. Each index change resolves the car for that index and fills
 * name, stars and tier. It also requests a thumbnail or panel image from the car image cache,
 * which arrives through a callback. Selecting the entry routes a global CarSelected event carrying
 * the saved car or the CarData.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

//contains the controls for CarSelectItem prefab
public class CarSelectScrollItem : HutchScrollerItem
{
	[SerializeField] 
	private HutchText					m_carName;
	[SerializeField] 
	private HutchImage					m_carImage;
	[SerializeField] 
	private HutchImage[]				m_emptyStars;
	[SerializeField] 
	private HutchImage[]				m_fullStars;
	[SerializeField] 
	private HutchImage					m_tierImage;
	[SerializeField] 
	private Sprite[]					m_tierSprites;
	[SerializeField]
	private bool						m_useThumbnail = true;
	
	private List<Save.CarSaveData>		m_savedCarList;
	private List<CarData>				m_carDataList;
	/// <summary>
	/// Key from the latest image request. Callbacks with any other key are ignored, so a late reply
	/// for an earlier index cannot replace the current image.
	/// </summary>
	private string						m_pendingCarImageKey;
	
	protected override	void OnIndexChanged(int index)
	{
		base.OnIndexChanged(index);
		RefreshData(index);
	}
	
	public override	void Select(bool isSelected, bool fromScrollRect)
	{
		// Only selection, not deselection, raises the CarSelected event.
		if (isSelected == true)
		{
			OnClicked();
		}
		
		base.Select(isSelected, fromScrollRect);
	}
	
	// PRIVATE INTERFACE
	
	private	void RefreshData(int index)
	{
		Save.CarSaveData savedCar   = GetSavedCar(index);
		CarData          carDataTmp = null;
		
		if (savedCar != null)
		{
			// A saved car is resolved to its CarData by guid. The CarData list is consulted only
			// when no saved car exists at this index.
			carDataTmp = CarDatabase.GetByGuid(savedCar.CarDataGuid);
		}
		else
		{
			carDataTmp = GetCarData(index);
		}

		if (m_carName != null)
		{
			if(carDataTmp != null)
			{
				m_carName.text = carDataTmp.DisplayName;
			}
			else
			{
				m_carName.text = string.Empty;
			}
		}

		if (m_carImage != null && carDataTmp != null && gameObject.activeInHierarchy == true)
		{
			Color color = Color.white;
			// Hide the image until the requested sprite arrives
			color.a = 0f;
			m_carImage.color = color;
			
			// Entries from the CarData list have no save entry, so they request the image with
			// GUID.Invalid and the car data guid.
			GUID savedCarID = GUID.Invalid;
			
			if (savedCar != null)
			{
				savedCarID = savedCar.ID;
			}
			
			if (m_useThumbnail == true)
			{
				m_pendingCarImageKey = Game.Get.CarImageCache.GetThumbnail(savedCarID, carDataTmp.Guid, ReceiveCarImageCallback);
			}
			else
			{
				m_pendingCarImageKey = Game.Get.CarImageCache.GetPanel(savedCarID, carDataTmp.Guid, ReceiveCarImageCallback);	
			}
		}

		if (m_emptyStars.Length > 0)
		{
			for (int i = 0; i < m_emptyStars.Length; i++)
			{
				if(m_emptyStars[i] != null)
				{
					if(carDataTmp != null)
					{
						// Empty and full stars are complementary: with Stars = 2, slots 0 and 1
						// show full stars and the rest show empty ones. With no car, every slot is
						// empty.
						m_emptyStars[i].enabled = (i >= carDataTmp.Stars);
					}
					else
					{
						m_emptyStars[i].enabled = true;
					}
				}
			}
		}
		
		if (m_fullStars.Length > 0)
		{
			for (int i = 0; i < m_fullStars.Length; i++)
			{
				if(m_fullStars[i] != null)
				{
					if(carDataTmp != null)
					{
						m_fullStars[i].enabled = (i < carDataTmp.Stars);
					}
					else
					{
						m_fullStars[i].enabled = false;
					}
				}
			}
		}

		// The bound check skips tiers above the sprite count, which leaves the previous sprite in
		// place.
		if (m_tierImage != null && carDataTmp != null && carDataTmp.Tier <= m_tierSprites.Length)
		{
			m_tierImage.sprite = m_tierSprites[carDataTmp.Tier - 1];
		}
	}
	
	private	CarData	GetCarData(int index)
	{
		CarData carData = null;
		
		if (m_carDataList != null)
		{
			int count = m_carDataList.Count;
			// An index at or past the end yields null instead of indexing out of range.
			if (count > 0 && index < count)
			{
				carData = m_carDataList[index];
			}
		}
		
		return carData;
	}
	
	private	Save.CarSaveData GetSavedCar(int index)
	{
		Save.CarSaveData savedCar = null;
		
		if (m_savedCarList != null)
		{
			int count = m_savedCarList.Count;
			if (count > 0 && index < count)
			{
				savedCar = m_savedCarList[index];
			}
		}
		
		return savedCar;
	}
	
	private void ReceiveCarImageCallback(string key, Sprite sprite)
	{
		if (m_pendingCarImageKey == key)
		{
			m_carImage.sprite = sprite;
			m_carImage.color  = Color.white;
		}
	}
	
	// PUBLIC INTERFACE
	
	public void Init(List<Save.CarSaveData> savedCarList)
	{
		m_savedCarList = savedCarList;
		// Each Init overload clears the other list, so only one source is active at a time.
		m_carDataList  = null;
	}
	
	public	void	Init(List<CarData> carDataList)
	{
		m_savedCarList = null;
		m_carDataList  = carDataList;
	}
	
	public	void	OnClicked()
	{
		Save.CarSaveData savedCar = GetSavedCar(Index);
		if (savedCar != null)
		{
			EventRouter.Global.RouteEvent(GameUIEventCode.CarSelected, savedCar);
		}
		else
		{
			CarData carData = GetCarData(Index);
			if (carData != null)
			{
				EventRouter.Global.RouteEvent(GameUIEventCode.CarSelected, carData);
			}
		}
	}
}
