/// <summary>
/// The body material of a paint finish (PaintFinishesData), turned into CarPaintLibrary.eBodyMaterial.
/// </summary>
public enum MaterialType
{
	Metallic,
	Gloss,
	CarbonFibre
}
