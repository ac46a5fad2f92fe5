/*
 * Holds one entry rule for a race event, where the type field picks which of the other fields
 * matters. IsValid reports whether the rule is filled in, GetName builds a label for it, and Check
 * tests a car against it using both the car's saved progress and its static data.
 * RaceEventEntryCriteria joins three of these with And/Or operators.
 */
using System;
using Server;

[Serializable]
public class EntryCriteriaCondition
{
	public EntryCriteriaConditionType m_type;

	public string m_name;

	public Manufacturer m_manufacturer;

	public int m_tier;

	public string m_fuelType;

	public GUID m_carDataId;

	public int m_starRating;

	public string m_modelType;

	public string m_driveType;

	public int m_upgradeStageGlobal;

	/// <summary>
	/// Per-component required stages. The switch cases map intake to index 0, exhaust to 1, engine
	/// to 2, boost to 3, gearbox to 4 and tyres to 5, so those cases need an array of at least six
	/// entries.
	/// </summary>
	public int[] m_upgradeStageComponent;

	/// <summary>
	/// A condition is valid only when it has a non-empty name and the field its type selects is
	/// non-zero or a valid GUID. FuelType, ModelType, DriveType and unknown types never count as
	/// valid.
	/// </summary>
	public bool IsValid()
	{
		if (!string.IsNullOrEmpty(m_name))
		{
			switch (m_type)
			{
			case EntryCriteriaConditionType.Manufacturer:
				return m_manufacturer != Manufacturer.None;
			case EntryCriteriaConditionType.Tier:
				return m_tier != 0;
			case EntryCriteriaConditionType.FuelType:
				return false;
			case EntryCriteriaConditionType.CarModel:
				return m_carDataId.IsValid;
			case EntryCriteriaConditionType.StarRating:
				return m_starRating != 0;
			case EntryCriteriaConditionType.ModelType:
				return false;
			case EntryCriteriaConditionType.DriveType:
				return false;
			case EntryCriteriaConditionType.UpgradeStageGlobal:
				return m_upgradeStageGlobal != 0;
			case EntryCriteriaConditionType.UpgradeStageIntake:
				// Indexing reads the component array directly, so a null or too-short array throws
				// instead of returning false.
				return m_upgradeStageComponent[0] != 0;
			case EntryCriteriaConditionType.UpgradeStageExhaust:
				return m_upgradeStageComponent[1] != 0;
			case EntryCriteriaConditionType.UpgradeStageEngine:
				return m_upgradeStageComponent[2] != 0;
			case EntryCriteriaConditionType.UpgradeStageBoost:
				return m_upgradeStageComponent[3] != 0;
			case EntryCriteriaConditionType.UpgradeStageGearbox:
				return m_upgradeStageComponent[4] != 0;
			case EntryCriteriaConditionType.UpgradeStageTyres:
				return m_upgradeStageComponent[5] != 0;
			default:
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Builds a display label from the type and its required value, for example the Tier pattern
	/// filled with m_tier. Types with no label give string.Empty. The CarModel case looks the car
	/// up in CarDatabase by GUID and uses its DisplayName.
	/// </summary>
	public string GetName()
	{
		switch (m_type)
		{
		case EntryCriteriaConditionType.Manufacturer:
			return m_manufacturer.ToString();
		case EntryCriteriaConditionType.Tier:
			return "Tier {0}".Args(m_tier);
		case EntryCriteriaConditionType.FuelType:
			return string.Empty;
		case EntryCriteriaConditionType.CarModel:
			return CarDatabase.GetByGuid(m_carDataId).DisplayName;
		case EntryCriteriaConditionType.StarRating:
			return "{0} Stars Car".Args(m_starRating);
		case EntryCriteriaConditionType.ModelType:
			return string.Empty;
		case EntryCriteriaConditionType.DriveType:
			return string.Empty;
		case EntryCriteriaConditionType.UpgradeStageGlobal:
			return "Global Stage {0}".Args(m_upgradeStageGlobal);
		case EntryCriteriaConditionType.UpgradeStageIntake:
			// Each component case labels itself with the CarUpgradeType at the same index as the
			// stage it reads.
			return "{0} Stage {1}".Args(EnumUtils.GetValue<CarUpgradeType>(0), m_upgradeStageComponent[0]);
		case EntryCriteriaConditionType.UpgradeStageExhaust:
			return "{0} Stage {1}".Args(EnumUtils.GetValue<CarUpgradeType>(1), m_upgradeStageComponent[1]);
		case EntryCriteriaConditionType.UpgradeStageEngine:
			return "{0} Stage {1}".Args(EnumUtils.GetValue<CarUpgradeType>(2), m_upgradeStageComponent[2]);
		case EntryCriteriaConditionType.UpgradeStageBoost:
			return "{0} Stage {1}".Args(EnumUtils.GetValue<CarUpgradeType>(3), m_upgradeStageComponent[3]);
		case EntryCriteriaConditionType.UpgradeStageGearbox:
			return "{0} Stage {1}".Args(EnumUtils.GetValue<CarUpgradeType>(4), m_upgradeStageComponent[4]);
		case EntryCriteriaConditionType.UpgradeStageTyres:
			return "{0} Stage {1}".Args(EnumUtils.GetValue<CarUpgradeType>(5), m_upgradeStageComponent[5]);
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Tier, StarRating and the upgrade stage types pass when the car's value is at least the
	/// required one, so m_tier 2 accepts tier 2 or higher. Manufacturer and CarModel need an exact
	/// match. FuelType, ModelType, DriveType and unknown types always fail. Unlike IsValid, this
	/// does not look at m_name.
	/// </summary>
	public bool Check(Save.CarSaveData savedCar, CarData carData)
	{
		switch (m_type)
		{
		case EntryCriteriaConditionType.Manufacturer:
			return carData.Manufacturer == m_manufacturer;
		case EntryCriteriaConditionType.Tier:
			return carData.Tier >= m_tier;
		case EntryCriteriaConditionType.FuelType:
			return false;
		case EntryCriteriaConditionType.CarModel:
			return carData.Guid == m_carDataId;
		case EntryCriteriaConditionType.StarRating:
			return carData.Stars >= m_starRating;
		case EntryCriteriaConditionType.ModelType:
			return false;
		case EntryCriteriaConditionType.DriveType:
			return false;
		case EntryCriteriaConditionType.UpgradeStageGlobal:
			// The global stage comes from the current save's GetUpgradeStageLevelGlobal for this
			// car, not from a field of savedCar.
			return HutchSaveManager<Save>.Current.GetUpgradeStageLevelGlobal(savedCar) >= m_upgradeStageGlobal;
		case EntryCriteriaConditionType.UpgradeStageIntake:
			// Component stages read savedCar.UpgradeLevels keyed by the CarUpgradeType at the same
			// index as the required stage in m_upgradeStageComponent.
			return savedCar.UpgradeLevels[EnumUtils.GetValue<CarUpgradeType>(0)].Level >= m_upgradeStageComponent[0];
		case EntryCriteriaConditionType.UpgradeStageExhaust:
			return savedCar.UpgradeLevels[EnumUtils.GetValue<CarUpgradeType>(1)].Level >= m_upgradeStageComponent[1];
		case EntryCriteriaConditionType.UpgradeStageEngine:
			return savedCar.UpgradeLevels[EnumUtils.GetValue<CarUpgradeType>(2)].Level >= m_upgradeStageComponent[2];
		case EntryCriteriaConditionType.UpgradeStageBoost:
			return savedCar.UpgradeLevels[EnumUtils.GetValue<CarUpgradeType>(3)].Level >= m_upgradeStageComponent[3];
		case EntryCriteriaConditionType.UpgradeStageGearbox:
			return savedCar.UpgradeLevels[EnumUtils.GetValue<CarUpgradeType>(4)].Level >= m_upgradeStageComponent[4];
		case EntryCriteriaConditionType.UpgradeStageTyres:
			return savedCar.UpgradeLevels[EnumUtils.GetValue<CarUpgradeType>(5)].Level >= m_upgradeStageComponent[5];
		default:
			return false;
		}
	}
}
