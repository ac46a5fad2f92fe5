/*
 * Passes the chosen upgrade type straight to its slots scroll view for redrawing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeSlots : MonoBehaviour
{
	[SerializeField]
	private SlotsScrollRect m_augmentsScroll;

	public void UpdateValues( CarUpgradeType carUpgradeType )
	{
		m_augmentsScroll.UpdateValues( carUpgradeType );
	}
}
