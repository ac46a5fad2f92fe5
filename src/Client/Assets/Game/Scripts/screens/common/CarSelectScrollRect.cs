/*
 * Keeps the car list for a car selection scroller and hands it to every CarSelectScrollItem, both
 * those already instantiated and those created later. Init then sets ItemCount to the list's
 * length.
 */
using System.Collections.Generic;

//has a List of CarSelectScrollItem and populates with CarData, updates values
public class CarSelectScrollRect : HutchScrollRect
{
	private List<CarSelectScrollItem>	m_scrollItems;
	
	private List<Save.CarSaveData>		m_savedCarList;
	private List<CarData>				m_carDataList;
	
	protected override	void OnItemInstantiated(HutchScrollerItem item)
	{
		if (item is CarSelectScrollItem)
		{
			CarSelectScrollItem carItem = (item as CarSelectScrollItem);
			if (m_scrollItems == null)
			{
				m_scrollItems = new List<CarSelectScrollItem>();
			}
			
			if (m_savedCarList != null)
			{
				carItem.Init(m_savedCarList); 
			}
			else if(m_carDataList != null)
			{
				carItem.Init(m_carDataList);
			}
			
			m_scrollItems.Add(carItem);
		}
	}
	
	public	void	Init(List<Save.CarSaveData> savedCarList)
	{
		m_savedCarList = savedCarList;
		m_carDataList  = null;
		
		Init();
	}
	
	public	void	Init(List<CarData> carDataList)
	{
		m_savedCarList = null;
		m_carDataList  = carDataList;
		
		Init();
	}
	
	private void	Init()
	{
		// Items created earlier hold their own list reference, so each one has to be given the new
		// list here.
		if (m_scrollItems != null)
		{
			int count = m_scrollItems.Count;
			for (int i = 0; i < count; i++)
			{
				if (m_savedCarList != null)
				{
					m_scrollItems[i].Init(m_savedCarList); 
				}
				else if(m_carDataList != null)
				{
					m_scrollItems[i].Init(m_carDataList);
				}
			}
		}

		// If both lists are null, ItemCount is left unchanged.
		if (m_savedCarList != null)
		{
			ItemCount = m_savedCarList.Count;
		}
		else if (m_carDataList != null)
		{
			ItemCount = m_carDataList.Count;
		}
	}
}
