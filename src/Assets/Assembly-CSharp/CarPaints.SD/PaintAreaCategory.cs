/// <summary>
/// The parts of a car's body that are painted, in the order of the paint panel's tabs.
/// </summary>
public enum PaintAreaCategory
{
	Body,
	Roof,
	Hood
}
