/// <summary>
/// What a race event's entry criteria condition checks of the player's car.
/// </summary>
public enum EntryCriteriaConditionType
{
	Manufacturer,
	Tier,
	FuelType,
	CarModel,
	StarRating,
	ModelType,
	DriveType,
	UpgradeStageGlobal,
	UpgradeStageIntake,
	UpgradeStageExhaust,
	UpgradeStageEngine,
	UpgradeStageBoost,
	UpgradeStageGearbox,
	UpgradeStageTyres
}
