/// <summary>
/// The parts of a car that are upgraded in stages (CarUpgrades), in the order of the upgrade screen.
/// </summary>
public enum CarUpgradeType
{
	Intake,
	Exhaust,
	Engine,
	Boost,
	Gearbox,
	Tyres
}
