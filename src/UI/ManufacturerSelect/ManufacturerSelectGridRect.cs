/*
 * Fills the manufacturer grid with one fixed item that stands for all manufacturers, initialised
 * with None, and one cloned item for every other Manufacturer value. Init can be run more than
 * once. Clones from earlier calls are kept in a list and reused by position, and new ones are made
 * from the template only when the list is too short.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grid containing list of manufacturer icons in Shop->My Cars.
/// </summary>
public class ManufacturerSelectGridRect : MonoBehaviour
{

	[SerializeField]
	private ManufacturerSelectGridItem m_manufacturerAllItem;
	[SerializeField]
	private ManufacturerSelectGridItem m_manufacturerItemTemplate;



	private List<ManufacturerSelectGridItem> m_instantiatedManufacturerItems = new List<ManufacturerSelectGridItem>();



	private void OnDestroy()
	{
		for(int count = m_instantiatedManufacturerItems.Count, i = 0; i < count; ++i)
		{
			Destroy(m_instantiatedManufacturerItems[i]);
		}
		m_instantiatedManufacturerItems.Clear();
	}

	
	public void Init()
	{
		if( m_manufacturerAllItem != null )
		{
			m_manufacturerAllItem.Init(Manufacturer.None);
		}

		if( m_manufacturerItemTemplate != null )
		{
			int count = 0;
			GameObject template = m_manufacturerItemTemplate.gameObject;
			Transform templateParent = m_manufacturerItemTemplate.transform.parent;
            Manufacturer[] allManufacturers = System.Enum.GetValues(typeof(Manufacturer)) as Manufacturer[];
			for(int ai = 0, acnt = allManufacturers.Length; ai < acnt; ++ai)
			{
				if( allManufacturers[ai] != Manufacturer.None )
				{
					ManufacturerSelectGridItem mgi = null;
					// count advances only for non-None values, so the pool stays densely indexed
					// even though ai skips None.
					if(count < m_instantiatedManufacturerItems.Count)
					{
						mgi = m_instantiatedManufacturerItems[count];
					}
					else
					{
						GameObject instantiated = GameObject.Instantiate(template) as GameObject;
						if(instantiated != null)
						{
							// Names use the enum index rather than the pool index; for example,
							// index 3 gives ManufactureItem03.
							instantiated.name = "ManufactureItem" + ai.ToString("D2");
							instantiated.transform.SetParent(templateParent, false);
							mgi = instantiated.GetComponent<ManufacturerSelectGridItem>();
							if (mgi != null)
							{
								m_instantiatedManufacturerItems.Add(mgi);
							}
						}
					}

					if( mgi != null )
					{
						mgi.Init(allManufacturers[ai]);
					}

					count++;
				}
			}

			// The template is hidden only after cloning, so clones made in this pass copy its
			// active state.
			m_manufacturerItemTemplate.gameObject.SetActive(false);
		}
	}
}
