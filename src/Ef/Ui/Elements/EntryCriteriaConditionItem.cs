/*
 * Shows one entry requirement as a label with a tick that appears when the player's current car
 * meets it, and a null condition hides the row. Each Refresh reads the current car from the save
 * and looks up its CarData by GUID, and the condition is checked against both.
 */
using UnityEngine;

public class EntryCriteriaConditionItem : MonoBehaviour
{
	[System.Serializable]
	public class Condition
	{
		[SerializeField] private HutchText m_label;
		public HutchText Label { get { return m_label; } }

		[SerializeField] private HutchImage m_tickImage;
		public HutchImage TickImage { get { return m_tickImage; } }
	}

	[SerializeField] private Condition m_condition;

	public void Refresh(EntryCriteriaCondition condition)
	{
		if(condition != null)
		{
			var saveCarData = HutchSaveManager<Save>.Current.GetCurrentCar();
			CarData carData = CarDatabase.GetByGuid(saveCarData.CarDataGuid);

			gameObject.SetActive(true);

			m_condition.Label.text = condition.GetName();
			m_condition.TickImage.enabled = condition.Check(saveCarData, carData);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
