/// <summary>
/// The maker of a car (CarData), of the cars a loot crate rolls and of the parts that fit them; None for all.
/// </summary>
public enum Manufacturer
{
	None,
	Ford,
	Chevrolet
}
