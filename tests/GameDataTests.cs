using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The spreadsheet tables, the game's settings assets and its databases, loaded from the shipped data.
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

    [Fact]
    public void TheCarDatabaseFindsACarByItsGuidAndListsATiersCars()
    {
        CarData gt = CarDatabase.GetByModel("Ford_GT_2017");
        Assert.Same(gt, CarDatabase.GetByGuid(new GUID(gt.Guid.ToByteArray())));
        Assert.Null(CarDatabase.GetByGuid(GUID.Generate()));
        Assert.Equal(new[] { "Chevrolet_Corvette_C7_2014", "Ford_GT_2017" }, CarDatabase.GetAllByTier(2).Select(c => c.ModelName).OrderBy(n => n));
    }

    [Fact]
    public void ATiersRaceEventsAreFoundInTheGamesRaceDatabase()
    {
        StartPlayer();
        Assert.Equal(2, TierDatabase.Count);
        RaceEvent ladder = TierDatabase.Get(1).LadderEvent.RaceEvents[1];
        Assert.Equal(ladder.ID, Game.Get.RaceDatabase.GetRaceEventData(ladder.ID).RaceID);
        Assert.Null(Game.Get.RaceDatabase.GetRaceEventData(GUID.Generate()));
    }

    [Fact]
    public void ALootCrateRollGivesOneRewardFromItsRollTablesAndTheSameRewardsForTheSameSeed()
    {
        StartPlayer();
        LootCrateData crate = Game.Get.LootCratesDatabase.GetLootCrateByName("Bronze Crate");
        List<string> Roll(int seed)
        {
            Random.InitState(seed);
            List<string> rewards = new List<string>();
            for (int i = 0; i < 40; i++)
            {
                LootCrateReward reward = crate.Roll();
                Assert.Empty(reward.m_cars);
                Assert.All(reward.m_augments, a => Assert.NotNull(Game.Get.CarUpgradesDatabase.GetAugment(a.ID)));
                Assert.Contains(reward.m_cash, new[] { 0, 250, 1000 });
                Assert.Contains(reward.m_gold, new[] { 0, 5, 20 });
                Assert.Contains(reward.m_XP, new[] { 0, 50, 150 });
                string[] kinds = { reward.m_augments.Count > 0 ? "augment" : null, reward.m_resources.Count > 0 ? "resource" : null,
                    reward.m_cash > 0 ? "cash" : null, reward.m_gold > 0 ? "gold" : null, reward.m_XP > 0 ? "xp" : null };
                rewards.Add(Assert.Single(kinds.Where(k => k != null)));
            }
            return rewards;
        }

        List<string> first = Roll(7);
        Assert.Equal(new[] { "augment", "cash", "gold", "resource", "xp" }, first.Distinct().OrderBy(k => k));
        Assert.Equal(first, Roll(7));
        Assert.NotEqual(first, Roll(8));
    }

    [Fact]
    public void XPPastTheLevelsNeedRaisesTheLevelAndKeepsTheRest()
    {
        StartPlayer();
        Save save = HutchSaveManager<Save>.Current;
        Levelling levelling = Game.Get.Levelling;
        levelling.AddXP(60);
        Assert.Equal(0, save.Level);
        levelling.AddXP(levelling.GetXPToNextLevel(0));
        Assert.Equal(1, save.Level);
        Assert.Equal(60, save.XP);

        // At the top level, XP is kept and the level stays.
        save.Level = levelling.GetMaxLevel();
        levelling.AddXP(100);
        Assert.Equal(levelling.GetMaxLevel(), save.Level);
        Assert.Equal(160, save.XP);
    }
}
