/*
 * Represents one stage button of one upgrade type. Init stores the saved car and the stage and
 * fills in cost, name and PP texts. UpdateState compares the stage's index with the saved level
 * for its type to decide whether the stage is owned, buyable or disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeStage : MonoBehaviour
{
	public CarUpgradeType CarUpgradeType { get; private set; }
	public CarUpgradeStage CarUpgradeStage { get; private set; }
	public int CarUpgradeStageIndex { get; private set; }

	public Button Button;
	public Text Cost;
	public Text Name;
	public Text PP;
	public Image Tick;

	public Color OwnedColor = new Color(0.25f, 0.65f, 0.25f, 1.0f);
	public Color DisabledColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);

	private Save.CarSaveData SavedCar;
	
	/// <summary>
	/// The stage index is zero-based, so index 0 is shown as "STAGE 1".
	/// </summary>
	public void Init(Save.CarSaveData savedCar, CarUpgradeType carUpgradeType, CarUpgradeStage carUpgradeStage, int carUpgradeStageIndex)
	{
		SavedCar = savedCar;

		CarUpgradeType = carUpgradeType;
		CarUpgradeStage = carUpgradeStage;
		CarUpgradeStageIndex = carUpgradeStageIndex;

		// Update the strings
		Cost.text = "$" + CarUpgradeStage.StartUpgradeCash.ToString();
		Name.text = "STAGE " + (carUpgradeStageIndex + 1);
		PP.text = "+"+ CarUpgradeStage.PP.ToString () + " PP";
	}

	/// <summary>
	/// Only the stage whose index equals the saved level can be enabled, and only if cash covers
	/// StartUpgradeCash. At level 2, stages 0 and 1 show ticks, stage 2 may be enabled, and later
	/// stages stay disabled with their cost visible.
	/// </summary>
	public bool UpdateState(WrappedValue<int> cheapestUpgrade)
	{
		bool enabled = false;

		if (CarUpgradeStageIndex == SavedCar.UpgradeLevels[CarUpgradeType].Level)
		{
			// Get the cost of this upgrade
			int cost = CarUpgradeStage.StartUpgradeCash;

			// Update the record for the cheapest upgrade across all types
			if (cheapestUpgrade != null && cost < cheapestUpgrade)
			{
				// The shared wrapped value lets a caller gather the lowest next-stage cost across
				// all types; only next stages contribute.
				cheapestUpgrade.Set(cost);
			}

			enabled = HutchSaveManager<Save>.Current.Cash >= cost;
		}

		Button.interactable = enabled;

		// Figure out if this upgrade is already owned
		bool owned = SavedCar.UpgradeLevels[CarUpgradeType].Level > CarUpgradeStageIndex;

		// Update the visibility of its elements
		Cost.enabled = !owned;
		PP.enabled = !owned;
		Tick.enabled = owned;

		return enabled;
	}

	/// <summary>
	/// Calls SkipCarUpgrade with false for this stage; there is no cash or level check here.
	/// </summary>
	public void OnUpgradeCar()
	{
		Game.Get.CarUpgradesDatabase.SkipCarUpgrade( CarUpgradeType, CarUpgradeStage, false );
	}

}
