/// <summary>
/// The kinds of paint, in the order the paint panel lists them.
/// </summary>
public enum PaintCategory
{
	Solid,
	Pearlescent,
	Matt,
	Metallic,
	Special
}
