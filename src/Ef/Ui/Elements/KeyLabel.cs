/*
 * Label showing one loot crate type's name and the number of keys for that type held in the save.
 * RefreshData can be called again to redraw after the count changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyLabel : MonoBehaviour 
{
	[SerializeField] private HutchText m_text;

	private LootCrateType m_type;

	public void Init(LootCrateType type)
	{
		m_type = type;
		RefreshData();
	}
	
	public void RefreshData()
	{
		m_text.text = StringExtensions.Args("{0}: {1}", m_type.ToString(), HutchSaveManager<Save>.Current.CrateKeys[m_type]);
	}
}
