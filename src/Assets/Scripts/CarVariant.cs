/*
 * Describes one car variant's look as a ScriptableObject. It holds per-panel paint override flags,
 * material and color properties, mesh names, window, wheel, decal and brake caliper colors, and
 * wheel camber, offsets and steer angle. Variants are loaded from Resources at
 * Variants/<model>/<variantId>, where the model name is the part of the id before the first "__".
 * Clone returns a shallow copy.
 */
using System.IO;
using UnityEngine;

public class CarVariant : ScriptableObject
{
    [System.Serializable]
    public struct PaintPropertyOverrides
    {
        public PaintPropertyOverrides(bool custom_finish, bool custom_paint, bool no_decals)
        {
            CustomFinish = custom_finish;
            // The constructor's custom_paint argument sets CustomColors.
            CustomColors = custom_paint;
            NoDecals = no_decals;
        }

        public bool OverrideMaterial()
        {
            // This is true when at least one of the three flags is set. When all are false, no
            // override applies.
            return CustomFinish || CustomColors || NoDecals;
        }

        public PaintPropertyOverrides Copy()
        {
            // All fields are bools, so the copy is fully independent of the source.
            return (PaintPropertyOverrides)MemberwiseClone();
        }

        public bool CustomFinish;
        public bool CustomColors;
        public bool NoDecals;
    }

    /// <summary>
    /// There is one override set per body panel. The material and color property fields below
    /// follow the same panel list, plus a Default entry.
    /// </summary>
    public PaintPropertyOverrides DoorPropertyOverrides;
    public PaintPropertyOverrides WingMirrorPropertyOverrides;
    public PaintPropertyOverrides SkirtPropertyOverrides;
    public PaintPropertyOverrides BootPropertyOverrides;
    public PaintPropertyOverrides BonnetPropertyOverrides;
    public PaintPropertyOverrides RoofPropertyOverrides;
    public PaintPropertyOverrides SpoilerPropertyOverrides;
    public PaintPropertyOverrides FrontBumperPropertyOverrides;
    public PaintPropertyOverrides RearBumperPropertyOverrides;
    public PaintPropertyOverrides FrontWingPropertyOverrides;
    public PaintPropertyOverrides RearWingPropertyOverrides;

    public bool EnableWindowColors = false;
    public bool WindowTripleColors = false;

    public bool SeparateWheelColors = false;
    public bool FrontWheelTripleColors = false;
    public bool RearWheelTripleColors = false;

    public float FrontWheelCamber = 0.0f;
    public float RearWheelCamber = 0.0f;
    public float SteerAngle = 0.0f;

    public bool DecalQuadTint = false;

    public CarPaintLibrary.PaintMaterialProperties DefaultMaterialProperties = new CarPaintLibrary.PaintMaterialProperties();
    public CarPaintLibrary.PaintMaterialProperties DoorMaterialProperties = new CarPaintLibrary.PaintMaterialProperties();
    public CarPaintLibrary.PaintMaterialProperties WingMirrorMaterialProperties = new CarPaintLibrary.PaintMaterialProperties();
    public CarPaintLibrary.PaintMaterialProperties SkirtsMaterialProperties = new CarPaintLibrary.PaintMaterialProperties();
    public CarPaintLibrary.PaintMaterialProperties BootMaterialProperties = new CarPaintLibrary.PaintMaterialProperties();
    public CarPaintLibrary.PaintMaterialProperties BonnetMaterialProperties = new CarPaintLibrary.PaintMaterialProperties();
    public CarPaintLibrary.PaintMaterialProperties RoofMaterialProperties = new CarPaintLibrary.PaintMaterialProperties();
    public CarPaintLibrary.PaintMaterialProperties SpoilerMaterialProperties = new CarPaintLibrary.PaintMaterialProperties();
    public CarPaintLibrary.PaintMaterialProperties FrontBumperMaterialProperties = new CarPaintLibrary.PaintMaterialProperties();
    public CarPaintLibrary.PaintMaterialProperties RearBumperMaterialProperties = new CarPaintLibrary.PaintMaterialProperties();
    public CarPaintLibrary.PaintMaterialProperties FrontWingMaterialProperties = new CarPaintLibrary.PaintMaterialProperties();
    public CarPaintLibrary.PaintMaterialProperties RearWingMaterialProperties = new CarPaintLibrary.PaintMaterialProperties();

    public CarPaintLibrary.PaintColorProperties DefaultColorProperties = new CarPaintLibrary.PaintColorProperties();
    public CarPaintLibrary.PaintColorProperties DoorColorProperties = new CarPaintLibrary.PaintColorProperties();
    public CarPaintLibrary.PaintColorProperties WingMirrorColorProperties = new CarPaintLibrary.PaintColorProperties();
    public CarPaintLibrary.PaintColorProperties SkirtsColorProperties = new CarPaintLibrary.PaintColorProperties();
    public CarPaintLibrary.PaintColorProperties BootColorProperties = new CarPaintLibrary.PaintColorProperties();
    public CarPaintLibrary.PaintColorProperties BonnetColorProperties = new CarPaintLibrary.PaintColorProperties();
    public CarPaintLibrary.PaintColorProperties RoofColorProperties = new CarPaintLibrary.PaintColorProperties();
    public CarPaintLibrary.PaintColorProperties SpoilerColorProperties = new CarPaintLibrary.PaintColorProperties();
    public CarPaintLibrary.PaintColorProperties FrontBumperColorProperties = new CarPaintLibrary.PaintColorProperties();
    public CarPaintLibrary.PaintColorProperties RearBumperColorProperties = new CarPaintLibrary.PaintColorProperties();
    public CarPaintLibrary.PaintColorProperties FrontWingColorProperties = new CarPaintLibrary.PaintColorProperties();
    public CarPaintLibrary.PaintColorProperties RearWingColorProperties = new CarPaintLibrary.PaintColorProperties();

    public string BaseMesh = string.Empty;
    public string BadgesMesh = string.Empty;
    public string DoorsMesh = string.Empty;
    public string WingMirrorMesh = string.Empty;
    public string SkirtsMesh = string.Empty;
    public string BootMesh = string.Empty;
    public string BonnetMesh = string.Empty;
    public string RoofMesh = string.Empty;
    public string SpoilerMesh = string.Empty;
    public string FrontBumperMesh = string.Empty;
    public string RearBumperMesh = string.Empty;
    public string FrontWingMesh = string.Empty;
    public string RearWingsMesh = string.Empty;

    /// <summary>
    /// The window base color defaults to black at alpha 0.25, unlike the other color fields, which
    /// use the parameterless constructor.
    /// </summary>
    public CarPaintLibrary.ColorProperties WindowBaseColors = new CarPaintLibrary.ColorProperties("None", new Color(0.0f, 0.0f, 0.0f, 0.25f), new Color(0.2f, 0.2f, 0.2f, 1), 0.1f);
    public CarPaintLibrary.ColorProperties WindowColors1 = new CarPaintLibrary.ColorProperties();
    public CarPaintLibrary.ColorProperties WindowColors2 = new CarPaintLibrary.ColorProperties();
    public CarPaintLibrary.ColorProperties WindowColors3 = new CarPaintLibrary.ColorProperties();

    public CarPaintLibrary.ColorProperties FrontWheelColors1 = new CarPaintLibrary.ColorProperties();
    public CarPaintLibrary.ColorProperties FrontWheelColors2 = new CarPaintLibrary.ColorProperties();
    public CarPaintLibrary.ColorProperties FrontWheelColors3 = new CarPaintLibrary.ColorProperties();
    public CarPaintLibrary.ColorProperties RearWheelColors1 = new CarPaintLibrary.ColorProperties();
    public CarPaintLibrary.ColorProperties RearWheelColors2 = new CarPaintLibrary.ColorProperties();
    public CarPaintLibrary.ColorProperties RearWheelColors3 = new CarPaintLibrary.ColorProperties();
    /// <summary>
    /// The front and rear defaults differ only in their z component, 1.25 against -1.3.
    /// </summary>
    public Vector3 FrontWheelOffsets = new Vector3(0.9f, -0.35f, 1.25f);
    public Vector3 RearWheelOffsets = new Vector3(0.9f, -0.35f, -1.3f);

    public string DecalAlbedo = string.Empty;
    /// <summary>
    /// The four components default to 1.
    /// </summary>
    public Vector4 DecalOpacities = new Vector4(1, 1, 1, 1);

    public CarPaintLibrary.ColorProperties DecalQuadTint1 = new CarPaintLibrary.ColorProperties();
    public CarPaintLibrary.ColorProperties DecalQuadTint2 = new CarPaintLibrary.ColorProperties();
    public CarPaintLibrary.ColorProperties DecalQuadTint3 = new CarPaintLibrary.ColorProperties();
    public CarPaintLibrary.ColorProperties DecalQuadTint4 = new CarPaintLibrary.ColorProperties();

    public CarPaintLibrary.ColorProperties BrakeCaliperQuadTint1 = new CarPaintLibrary.ColorProperties();
    public CarPaintLibrary.ColorProperties BrakeCaliperQuadTint2 = new CarPaintLibrary.ColorProperties();
    public CarPaintLibrary.ColorProperties BrakeCaliperQuadTint3 = new CarPaintLibrary.ColorProperties();
    public CarPaintLibrary.ColorProperties BrakeCaliperQuadTint4 = new CarPaintLibrary.ColorProperties();

    public string ModelName
    {
        get
        {
            // The model name comes from the asset's own name, so variant assets must be named in
            // the "<model>__<suffix>" form.
            return GetModelName(name);
        }
    }

    public static string GetModelName(string variantId)
    {
        // Everything from the first "__" onward is cut off. For example, "Hatch__Red" gives
        // "Hatch" and "A__B__C" gives "A". An id without "__" makes IndexOf return -1, and Remove
        // then throws ArgumentOutOfRangeException.
        return variantId.Remove(variantId.IndexOf("__"));
    }

    public static CarVariant Load(string variantId)
    {
        string modelName = GetModelName(variantId);

        // For example, the id "Hatch__Red" gives the path Variants/Hatch/Hatch__Red, joined with
        // the platform's path separator.
        string resourcesPath = Path.Combine("Variants", modelName, variantId);

        CarVariant result = Resources.Load<CarVariant>(resourcesPath);

        // A failed load is logged and null is still returned, so callers must check the result.
        if (result == null)
        {
            Debug.LogError(Topic.Cars, "Failed to load resource {0}", resourcesPath.Quote());
        }

        return result;
    }

    public CarVariant Clone()
    {
        // MemberwiseClone copies field values only. Any reference-typed fields in the clone point
        // at the same objects as the source.
        return this.MemberwiseClone() as CarVariant;
    }
}
