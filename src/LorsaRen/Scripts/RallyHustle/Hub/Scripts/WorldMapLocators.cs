using System;
using UnityEngine;

/// <summary>
/// The map pins of the world map, grouped by tier
/// </summary>
public class WorldMapLocators : MonoBehaviour
{
	[Serializable]
	public class LocatorsPerTierData
	{
		public WorldMapLocator[] Locators = new WorldMapLocator[0];
	}

	[SerializeField] private LocatorsPerTierData[] m_locatorsPerTier = new LocatorsPerTierData[0];

	public LocatorsPerTierData[] LocatorsPerTier { get { return m_locatorsPerTier; } }

	/// <summary>
	/// The bounds of a tier's pins (tier starts at 1)
	/// </summary>
	public bool TryGetLocatorBoundsForTier(int tier, out Bounds bounds)
	{
		bounds = new Bounds();
		if (tier < 1 || tier > m_locatorsPerTier.Length || m_locatorsPerTier[tier - 1].Locators.Length == 0)
		{
			return false;
		}
		WorldMapLocator[] locators = m_locatorsPerTier[tier - 1].Locators;
		bounds = new Bounds(locators[0].transform.position, Vector3.zero);
		for (int i = 1; i < locators.Length; i++)
		{
			bounds.Encapsulate(locators[i].transform.position);
		}
		return true;
	}
}
