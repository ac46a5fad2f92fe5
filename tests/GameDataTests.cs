using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// J11 to J13: the spreadsheet tables and the game's settings assets, loaded from the shipped data.
public class GameDataTests : GameTest
{
    [Fact]
    public void ATableBuiltFromRowsFindsRecordsByKeyAndByPartialKeyAndDropsADuplicateKey()
    {
        CarTyres shipped = Resources.Load<CarTyres>("Customisation/CarTyres");
        CarTyres rows = ScriptableObject.CreateInstance<CarTyres>();
        CarTyresData duplicate = new CarTyresData { Key = "Ford_GT_2017_Tyre_Sport", Car = "Ford_GT_2017", Tyre = "SportTyre" };
        rows.dataArray = shipped.dataArray.Append(duplicate).ToArray();

        CarTyresTable table = new CarTyresTable(rows, new TyreModelsTable(Resources.Load<TyreModels>("Customisation/TyreModels")));

        Assert.Equal(shipped.dataArray.Length, table.Records().Count);
        Assert.Single(m_errors, e => e.Contains("Duplicate record entry found in QuickSheetTable 'Ford_GT_2017_Tyre_Sport'"));
        Assert.Equal("Tyre_Sport", table.GetRecord("Ford_GT_2017_Tyre_Sport").Tyre().Model());
        Assert.Null(table.GetRecord("Ford_GT_2017_Tyre_Slick"));

        List<CarTyreRecord> options = table.FindAll(new StringRecordComparison("Ford_GT_2017"));
        Assert.Equal(new[] { "Ford_GT_2017_Tyre_Sport", "Ford_GT_2017_Tyre_Stock" }, options.Select(r => r.Key()).OrderBy(k => k));
        Assert.Single(options, r => r.FactoryOption());
        Assert.Empty(table.FindAll(new StringRecordComparison("Ford_GT")));
    }

    [Fact]
    public void ColourFieldsParseFromHexAndFallBackToWhite()
    {
        Assert.Equal(new Color(1f, 0f, 0x33 / 255f, 0x80 / 255f), QuickSheetColourField.Parse("ff003380"));
        Assert.Equal(Color.white, QuickSheetColourField.Parse("ff0033"));
    }

    [Fact]
    public void ThePaletteAndFontsLoadFromTheirResources()
    {
        Resources.Load<Palette>("Palette").Create();
        Assert.Equal(new Color(1f, 0.4f, 0.1f), Palette.GetColour(Palette.TierToMainTierKey(2)));
        Assert.Equal("33CC33FF", Palette.GetHexColourString(Palette.Key.Cash));
        Assert.NotNull(Fonts.Default);
        Assert.Equal(20, Fonts.DefaultSize);
        Assert.Empty(m_errors);
    }

    [Fact]
    public void AWheelFindsTheGroundItTouchesByItsPhysicMaterial()
    {
        GlobalCarParams global = Resources.Load<GlobalCarParams>("GlobalCarParams");
        BoxCollider ground = new GameObject("ground").AddComponent<BoxCollider>();
        Assert.Equal(eFloorMaterial.Tarmac, global.GetFloorMaterial(ground).Type);

        ground.sharedMaterial = Resources.Load<PhysicMaterial>("PhysicMaterials/Reset");
        Assert.Equal(eFloorMaterial.Reset, global.GetFloorMaterial(ground).Type);
        ground.sharedMaterial = new PhysicMaterial("Ice");
        Assert.Equal(eFloorMaterial.Tarmac, global.GetFloorMaterial(ground).Type);
    }
}
