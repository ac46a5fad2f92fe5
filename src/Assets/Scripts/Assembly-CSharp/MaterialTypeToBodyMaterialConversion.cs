/// <summary>
/// Maps a MaterialType to the paint library's body material. Metallic and CarbonFibre map to their
/// matching values, and every other value, including unknown ones, falls back to GLOSS.
/// </summary>
public static class MaterialTypeToBodyMaterialConversion
{
	public static CarPaintLibrary.eBodyMaterial Convert(MaterialType material_type)
	{
		switch (material_type)
		{
		case MaterialType.Metallic:
			return CarPaintLibrary.eBodyMaterial.METALLIC;
		case MaterialType.CarbonFibre:
			return CarPaintLibrary.eBodyMaterial.CARBON_FIBRE;
		default:
			return CarPaintLibrary.eBodyMaterial.GLOSS;
		}
	}
}
