/*
 * Forwards the selected upgrade type to the level view and the slots view; UpgradeLevel refreshes
 * only the slots, and StopUpdating halts the level view's delivery timer.
 */
using UnityEngine;

public class UpgradePanel : MonoBehaviour
{
	[SerializeField]
	private UpgradeLevel m_levelData = null;

	[SerializeField]
	private UpgradeSlots m_augmentsData = null;

	public void UpdateType( CarUpgradeType carUpgradeType )
	{
		m_levelData.UpdateType( carUpgradeType );
		m_augmentsData.UpdateValues( carUpgradeType );
	}

	public void UpgradeLevel( CarUpgradeType carUpgraeType)
	{
		m_augmentsData.UpdateValues( carUpgraeType );
	}

	public void StopUpdating()
	{
		m_levelData.StopUpdating();
	}
}
