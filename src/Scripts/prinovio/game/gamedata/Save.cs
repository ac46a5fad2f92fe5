/*
 * Holds a player's saved progress: currency, flags, crate keys, fuel, owned cars with their
 * upgrade levels and customisations, tiers, augments and resources. Reset and PostLoad both run
 * Validate, which creates any null collection with defaults. ValidateCars then brings each car's
 * upgrade and factory customisation data in line with the current databases, and ValidateTiers
 * makes sure tier 1 exists. Most accessors dereference Flags, Cars, Augments, Resources and
 * PurchasedSuperBoostIAPs without null checks, so they rely on Validate having run. Augments point
 * at cars by list index, so RemoveCarByID shifts those indices and CurrentCarIndex whenever a car
 * leaves the list.
 */
using Facebook.Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Save : ZalnoviaSaveRoot
{
    /// <summary>
    /// AddCar marks a new car as a hero car only while fewer than this many hero cars exist, so the
    /// sixth and later cars are added as non-hero.
    /// </summary>
    public const int kNumHeroCars = 5;
    /// <summary>
    /// Reset adds these amounts to Cash and Gold after Validate has run.
    /// </summary>
    public const int kInitialCash = 1000;
    public const int kInitialGold = 0;

    /// <summary>
    /// GenerateFakeCohort picks one of these four ids from a value derived from the generated
    /// UserId.
    /// </summary>
    public const string c_fake_cohort_boost_fill_with_rev_counter_id				= "BoostFillMechanicWithRevCounter";
    public const string c_fake_cohort_boost_fill_without_rev_counter_id				= "BoostFillMechanicWithoutRevCounter";
    public const string c_fake_cohort_boost_at_start_with_rev_counter_id			= "BoostAtStartMechanicWithRevCounter";
    public const string c_fake_cohort_boost_at_start_without_rev_counter_id			= "BoostAtStartMechanicWithoutRevCounter";

	/// <summary>
	/// A flag counts as set when it is present in the Flags set.
	/// </summary>
	public enum Flag
    {
        ReceivedFreeFuelRefil,
        LocalNotificationsEnabled,
        TutorialWelcome,
        TutorialRaceFinished,
        TutorialUpgradeCar,
        TutorialGoToMap
    }

    /// <summary>
    /// A new instance starts with -1 in FuelPips and LastFuelPipSpendTime and with
    /// PermanentFuelUpgrade false.
    /// </summary>
    public class FuelSaveData : ZalnoviaSave 
    {
        public bool PermanentFuelUpgrade;
        public int FuelPips;
        public int LastFuelPipSpendTime;

		public FuelSaveData()
		{
			PermanentFuelUpgrade = false;
			FuelPips = -1;
			LastFuelPipSpendTime = -1;
		}
    }

    /// <summary>
    /// ID identifies this owned instance, and CarDataGuid identifies its model entry in
    /// CarDatabase. Several owned cars can share one CarDataGuid. RefreshCarUpgradeData adds one
    /// UpgradeLevels entry per upgrade type.
    /// </summary>
    public class CarSaveData : ZalnoviaSave 
    {
        public GUID ID;
        public GUID CarDataGuid;
        public bool IsHeroCar;
        public CarCustomisationData Customisation = new CarCustomisationData();
        public CarCustomisationPurchasedOptionsData PurchasedCustomisations = new CarCustomisationPurchasedOptionsData();
        public Dictionary<CarUpgradeType, CarUpgradeLevelSaveData> UpgradeLevels = new Dictionary<CarUpgradeType, CarUpgradeLevelSaveData>();
    }

    /// <summary>
    /// Count holds the model's number of upgrade stages and Level the stages reached, kept no
    /// higher than Count. AugmentSlots has one list per stage with one GUID per augment slot of
    /// that stage.
    /// </summary>
    public class CarUpgradeLevelSaveData : ZalnoviaSave
    {
        public int Level;
        public int Count;
        public bool DeliveringNextLevel;
        public int FinishDeliveryTime;
        public List<List<GUID>> AugmentSlots = new List<List<GUID>>();
    }

    /// <summary>
    /// CarIndex is a position in Cars, kept in step by RemoveCarByID. Only entries with InUse false
    /// are offered by GetPossibleAugments.
    /// </summary>
    public class CarAugmentSaveData : ZalnoviaSave
    {
        public GUID ID;
        public bool InUse;
        public int CarIndex;
        public int Stage;
        public int Slot;
    }

    /// <summary>
    /// Amount is the stack size that AddResource and RemoveResource adjust.
    /// </summary>
    public class CarResourceSaveData : ZalnoviaSave
    {
        public GUID ID;
        public int Amount;

        public CarResourceSaveData(GUID id, int amount) 
        {
            ID = id;
            Amount = amount;
        }
    }

    /// <summary>
    /// There is one entry per unlocked tier, stored in Tiers at index tier - 1.
    /// </summary>
    public class TierSaveData : ZalnoviaSave
    {
        public int RacesCompleted;
        public int LadderRacesWon;

        // Boss
        public int BossesBeaten;
        public int BossesUnlocked;
        public int BossesBeatenAtLastUnlock;
        public bool DeclinedSuperBoostBossEvent;
        public bool AttemptedSuperBoostBossEvent;
        public bool WonSuperBoostBossEvent;

        // Restriction
        public Dictionary<string, List<int>> RestrictionRaces = new Dictionary<string, List<int>>();
	}

    /// <summary>
    /// UserId is replaced with a fresh GUID on each Reset, through GenerateFakeCohort.
    /// </summary>
    public GUID UserId;
    public string Cohort;
    public HashSet<Flag> Flags;
    public int Cash;
    public int Gold;
    /// <summary>
    /// When this is null, Validate creates it with every LootCrateType set to 0.
    /// </summary>
    public Dictionary<LootCrateType, int> CrateKeys;

    // XP
    public int Level; 
    public int XP;

    // Fuel
    public FuelSaveData Fuel;

    // Cars
    public List<CarSaveData> Cars;

    // Tiers 
    public List<TierSaveData> Tiers;

    /// <summary>
    /// When Augments or Resources is null, Validate creates the dictionary with an empty list for
    /// every CarUpgradeType. It does not add keys to a loaded dictionary.
    /// </summary>
    public Dictionary<CarUpgradeType, List<CarAugmentSaveData>> Augments;
    public Dictionary<CarUpgradeType, List<CarResourceSaveData>> Resources;

    // Car Collection
    public int CurrentCarIndex;
    public GUID UnlockedCar;

    // General progression
    public int UnlockedTier;
    public int LastCash;
    public int LastGold;
    public int LastTier;
    public int LastCarCount;

    // Rate The App
    public int RateTheAppCount;
    /// <summary>
    /// Being a set, it stores a repeated product id only once.
    /// </summary>
    public HashSet<string> PurchasedSuperBoostIAPs;
    public List<GUID> PurchasedEntryCriteriaUpsells;

    /// <summary>
    /// Info, Warn and Error log under this topic.
    /// </summary>
    const Topic LogTopic = Topic.Profile;

    /// <summary>
    /// The collections stay null here; Validate creates them on Reset or PostLoad.
    /// </summary>
    public Save() : base()
    {
        // AOT pre-bake for IL2CPP
        AotHelper.EnsureList<Flag>();
        AotHelper.EnsureList<string>();

    }

    /// <summary>
    /// Each member is replaced only when null, so the same routine serves a new save and a loaded
    /// one without discarding loaded data. The nested car and tier repairs run last, after the
    /// top-level collections exist.
    /// </summary>
    void Validate()
    {
        if (Flags == null)
        {
            Flags = new HashSet<Flag>();                
        }
        if (CrateKeys == null)
        {
            CrateKeys = new Dictionary<LootCrateType, int>();
            // Every crate type gets a key, so a lookup by type finds an entry with 0 keys instead
            // of failing.
            LootCrateType[] types = EnumUtils.GetValues<LootCrateType>();
            for (int i = 0; i < types.Length; ++i)
            {
                CrateKeys[types[i]] = 0;
            }
        }

        if (Fuel == null)
        {
            Fuel = new FuelSaveData();
        }

        if (Augments == null)
        {
            Augments = new Dictionary<CarUpgradeType, List<CarAugmentSaveData>>();
            CarUpgradeType[] types = EnumUtils.GetValues<CarUpgradeType>();
            for (int i = 0; i < types.Length; ++i)
            {
                Augments[types[i]] = new List<CarAugmentSaveData>();
            }
        }
        if (Resources == null)
        {
            Resources = new Dictionary<CarUpgradeType, List<CarResourceSaveData>>();
            CarUpgradeType[] types = EnumUtils.GetValues<CarUpgradeType>();
            for (int i = 0; i < types.Length; ++i)
            {
                Resources[types[i]] = new List<CarResourceSaveData>();
            }
        }

        if (PurchasedSuperBoostIAPs == null)
        {
            PurchasedSuperBoostIAPs = new HashSet<string>();
        }

        if (PurchasedEntryCriteriaUpsells == null)
        {
            PurchasedEntryCriteriaUpsells = new List<GUID>();
        }

        ValidateCars();
        ValidateTiers();
    }

    /// <summary>
    /// With no car list, it builds one holding a single starter car. Otherwise it refreshes every
    /// saved car against the current CarDatabase and makes sure at least one hero car exists. In
    /// both cases it ends by pulling CurrentCarIndex into range.
    /// </summary>
    void ValidateCars()
    {
        if (Cars == null)
        {
            Cars = new List<CarSaveData>();

            // Default cars to Stock Mustang
            CarData carData = CarDatabase.GetByModel("Ford_Mustang_Mach1_1971");
            if (carData == null)
            {
                carData = CarDatabase.Get(0);
            }
            // AddCar makes this only car a hero car and sets CurrentCarIndex to 0.
            AddCar(carData);
        }
        else
        {
            int numHeroCars = 0;
            int numCars = Cars.Count;
            for (int index = 0; index < numCars; index++)
            {
                var savedCar = Cars[index];
                var carData = CarDatabase.GetByGuid(savedCar.CarDataGuid);
                // A car whose model is missing stays in the list, but its upgrade and
                // customisation data are left as loaded.
                if (carData != null)
                {
                    RefreshCarUpgradeData(savedCar, carData);
                    RefreshCarFactoryCustomisations(savedCar, carData);
                }
                else
                {
                    Debug.LogError("Save:ValidateCars - unable to find car " + savedCar.CarDataGuid + " in the CarDatabase!");
                }

                if (savedCar.IsHeroCar)
                {
                    ++numHeroCars;
                }
            }

            // For example, a loaded save with three cars and no hero car gets Cars[0] promoted to
            // hero.
            if ((numCars > 0) && (numHeroCars == 0))
            {
                Cars[0].IsHeroCar = true;
            }
        }

        // This only lowers the index. An index of 4 with 3 cars becomes 2, and an empty list gives
        // -1, which the GetCurrent* methods treat as no current car.
        CurrentCarIndex = Mathf.Min(CurrentCarIndex, Cars.Count - 1);
    }

    /// <summary>
    /// Only a missing list is rebuilt, starting at tier 1; an existing tier list is kept as loaded.
    /// </summary>
    void ValidateTiers()
    {
        // Setup tiers
        if (Tiers == null)
        {
            Tiers = new List<TierSaveData>();
            AddTier(1);
        }
    }

    /// <summary>
    /// It takes bytes 12 to 15 of a new GUID as an Int32, in BitConverter's machine byte order. num
    /// % 4 lies between -3 and 3, and Abs maps it to 0 to 3, one case per cohort. For example, num
    /// = -7 gives -7 % 4 = -3, then 3, which selects the boost-at-start cohort without rev counter.
    /// </summary>
    private void GenerateFakeCohort()
    {
        UserId = GUID.Generate();
        byte[] guidBytes = UserId.ToByteArray();
        byte[] bytes = new byte[] { guidBytes[12], guidBytes[13], guidBytes[14], guidBytes[15] };
        int num = BitConverter.ToInt32(bytes, 0);

        switch (Mathf.Abs(num % 4))
        {
            case 0:
                Cohort = c_fake_cohort_boost_fill_with_rev_counter_id;
                break;

            case 1:
                Cohort = c_fake_cohort_boost_fill_without_rev_counter_id;
                break;

            case 2:
                Cohort = c_fake_cohort_boost_at_start_with_rev_counter_id;
                break;

            case 3:
                Cohort = c_fake_cohort_boost_at_start_without_rev_counter_id;
                break;
        }
    }

    /// <summary>
    /// Validate runs after base.Reset and fills null members with defaults: a starter car, tier 1
    /// and empty collections. Starting currency, the user id and the cohort are applied next.
    /// Save_Reset is raised last, so listeners see the finished state.
    /// </summary>
    internal override void Reset()
    {
        base.Reset();
        Validate();

        // Bootstrap save for new players
        Cash += kInitialCash;
        Gold += kInitialGold;

        GenerateFakeCohort();

		EventRouter.Global.RouteEvent(GameEventCode.Save_Reset);
    }

    internal override void PostSave()
    {
        base.PostSave();

        EventRouter.Global.RouteEvent(GameEventCode.Save_Saved);
    }

    /// <summary>
    /// Validate runs before Save_Loaded, so listeners see data already repaired against the current
    /// car and upgrade databases.
    /// </summary>
    internal override void PostLoad()
    {
        base.PostLoad();

        // Unlock missing stuff
        Validate();

		EventRouter.Global.RouteEvent(GameEventCode.Save_Loaded);
    }

    public bool IsFlagSet(Flag flag)
    {
        return Flags.Contains(flag);
    }

    /// <summary>
    /// Flags is a set, so setting an already set flag, or clearing an unset one, changes nothing.
    /// </summary>
    public void SetFlag(Flag flag)
    {
        Flags.Add(flag);
    }

    public void ClearFlag(Flag flag)
    {
        Flags.Remove(flag);
    }

    /// <summary>
    /// A negative index yields null, and an index past the end throws. ValidateCars, AddCar and
    /// RemoveCarByID keep the index within range.
    /// </summary>
    public CarSaveData GetCurrentCar()
    {
        if (CurrentCarIndex >= 0)
        {
            return Cars[CurrentCarIndex];
        }
        return null;
    }

    /// <summary>
    /// Returns null when there is no current car, or when CarDatabase has no entry for its model.
    /// </summary>
    public CarData GetCurrentCarData()
    {
        if (CurrentCarIndex >= 0)
        {
            CarSaveData savedCar = Cars[CurrentCarIndex];
            if (savedCar != null)
            {
                return CarDatabase.GetByGuid(savedCar.CarDataGuid);
            }
        }
        return null;
    }

    /// <summary>
    /// Returns 0 when there is no current car or its model is missing. Otherwise
    /// CarDataUtils.CalculatePP combines the model data with this car's saved upgrades.
    /// </summary>
    public int GetCurrentCarPP()
    {
        int pp = 0;
        if (CurrentCarIndex >= 0)
        {
            CarSaveData savedCar = Cars[CurrentCarIndex];
            if (savedCar != null)
            {
                CarData carData = CarDatabase.GetByGuid(savedCar.CarDataGuid);
                if (carData != null)
                {
                    pp = CarDataUtils.CalculatePP(carData, savedCar);
                }
            }
        }
        return pp;
    }

    /// <summary>
    /// Returns -1 for a null car or for an ID not in Cars.
    /// </summary>
    public int FindCarIndex(CarSaveData savedCar)
    {
        if (savedCar != null)
        {
            return FindCarIndexByID(savedCar.ID);
        }
        return -1;
    }

    public int FindCarIndexByID(GUID savedCarID)
    {
        return Cars.FindIndex(x => x.ID == savedCarID);
    }

    /// <summary>
    /// List.Find returns null when no car has this ID.
    /// </summary>
    public CarSaveData GetCarByID(GUID savedCarID)
    {
        return Cars.Find(x => x.ID == savedCarID);
    }

    /// <summary>
    /// Only the first car with this model is returned; GetCarsByCarDataGuid returns every match.
    /// </summary>
    public CarSaveData GetCarByCarDataGuid(GUID carDataGuid)
    {
        return Cars.Find(x => x.CarDataGuid == carDataGuid);
    }

    public CarSaveData[] GetCarsByCarDataGuid(GUID carDataGuid)
    {
        List<CarSaveData> cars = new List<CarSaveData>();
        int num = Cars.Count;
        for (int i = 0; i < num; i++)
        {
            CarSaveData car = Cars[i];
            if (car.CarDataGuid == carDataGuid)
            {
                cars.Add(car);
            }
        }
        return cars.ToArray();
    }

    public int GetNumHeroCars()
    {
        int num = 0;
        int count = Cars.Count;
        for (int i = 0; i < count; i++)
        {
            if (Cars[i].IsHeroCar)
            {
                ++num;
            }
        }

        return num;
    }

    /// <summary>
    /// carData must not be null. The car is appended before the hero count is taken, but its
    /// IsHeroCar is still false, so it does not count itself: with 5 hero cars already owned it
    /// stays non-hero. Only the first car ever added sets the selection; later additions keep the
    /// current car. The new car then gets upgrade entries and factory customisations.
    /// </summary>
    public CarSaveData AddCar(CarData carData)
    {
        CarSaveData savedCar = new CarSaveData();
        Cars.Add(savedCar);

        // Identification
        savedCar.ID = GUID.Generate();
        savedCar.CarDataGuid = carData.Guid;

        // Hero Car 
        int numHeroCars = GetNumHeroCars();
        if (numHeroCars < kNumHeroCars)
        {
            savedCar.IsHeroCar = true;               
        }

        // Only select the first added car
        if (Cars.Count == 1)
        {
            CurrentCarIndex = 0;
        }

        RefreshCarUpgradeData(savedCar, carData);
        RefreshCarFactoryCustomisations(savedCar, carData);

        Info("Added {0} to save", savedCar.ID);
        return savedCar;
    }

    public void RemoveCar(CarSaveData savedCar)
    {
        if (savedCar != null)
        {
            RemoveCarByID(savedCar.ID);
        }
    }

    /// <summary>
    /// Augments store car positions, so they are fixed before the car is removed. Augments on the
    /// removed car are freed with CarIndex 0, and those on later cars move down by one. For
    /// example, removing index 1 of 3 frees augments at 1 and turns CarIndex 2 into 1. An unknown
    /// ID changes nothing.
    /// </summary>
    public void RemoveCarByID(GUID savedCarID)
    {
        int index = Cars.FindIndex(x => x.ID == savedCarID);
        if (index != -1)
        {
            //remove all augments based on the index
            foreach (KeyValuePair<CarUpgradeType, List<CarAugmentSaveData>> kvp in Augments) 
            {
                List<CarAugmentSaveData> list = kvp.Value;
                int count = list.Count;
                for (int i = 0; i < count; ++i) 
                {
                    if (list[i].CarIndex == index) 
                    {
                        list[i].InUse = false;
                        list[i].CarIndex = 0;
                    }
                    else if (list[i].CarIndex > index)
                    {
                        --list[i].CarIndex;
                    }
                }
            }

            Cars.RemoveAt(index);

            // Fix up current car pointer
            if (index == CurrentCarIndex)
            {
                CurrentCarIndex = Mathf.Min(CurrentCarIndex, Cars.Count - 1);
            }
            else if (index < CurrentCarIndex)
            {
                --CurrentCarIndex;
            }

            Info("Removed {0} from save", savedCarID);
        }
    }

    /// <summary>
    /// Adds the record's key to the purchased list matching its paint category. A category value
    /// not listed here adds nothing.
    /// </summary>
    void AddPurchasedPaintCustomisation(CarPaintRecord paint_record, CarCustomisationPurchasedPaintOptionsData purchased_options)
    {
        switch (paint_record.PaintCategory())
        {
            case PaintCategory.Solid:
            {
                purchased_options.m_solid_paints.Add(paint_record.Key());
                break;
            }
            case PaintCategory.Matt:
            {
                purchased_options.m_matt_paints.Add(paint_record.Key());
                break;
            }
            case PaintCategory.Metallic:
            {
                purchased_options.m_metallic_paints.Add(paint_record.Key());
                break;
            }
            case PaintCategory.Pearlescent:
            {
                purchased_options.m_pearlescent_paints.Add(paint_record.Key());
                break;
            }
            case PaintCategory.Special:
            {
                purchased_options.m_special_paints.Add(paint_record.Key());
                break;
            }
        }
    }

    /// <summary>
    /// Makes the record the current paint for the given area and records it as purchased in that
    /// area's lists.
    /// </summary>
    void AddPaintCustomisation(CarPaintRecord paint_record, CarCustomisationData current_customisation_data, CarCustomisationPurchasedOptionsData purchased_options, PaintAreaCategory area)
    {
        switch (area)
        {
            case PaintAreaCategory.Body:
            {
                current_customisation_data.m_body_paint = paint_record.Key();
                AddPurchasedPaintCustomisation(paint_record, purchased_options.m_body_paints);
                break;
            }
            case PaintAreaCategory.Roof:
            {
                current_customisation_data.m_roof_paint = paint_record.Key();
                AddPurchasedPaintCustomisation(paint_record, purchased_options.m_roof_paints);
                break;
            }
            case PaintAreaCategory.Hood:
            {
                current_customisation_data.m_hood_paint = paint_record.Key();
                AddPurchasedPaintCustomisation(paint_record, purchased_options.m_hood_paints);
                break;
            }
        }
    }

    /// <summary>
    /// Each category is scanned for its first factory option, in the order matt, metallic,
    /// pearlescent, solid, special. Every hit is recorded as purchased and also overwrites the
    /// current paint, so the last category in that order with a factory option ends up current. For
    /// example, factory options in metallic and solid leave the solid key current, with both
    /// recorded as purchased.
    /// </summary>
    void RefreshCarFactoryPaintCustomisations(CarCustomisationData current_customisation_data, CarCustomisationPurchasedOptionsData purchased_options_data, CarCustomisationPaintOptions paint_options, PaintAreaCategory area)
    {
        // Matt

        foreach (var paint_record in paint_options.m_matt_paints)
        {
            if (paint_record.FactoryOption())
            {
                AddPaintCustomisation(paint_record, current_customisation_data, purchased_options_data, area);
                break;
            }
        }

        // Metallic

        foreach (var paint_record in paint_options.m_metallic_paints)
        {
            if (paint_record.FactoryOption())
            {
                AddPaintCustomisation(paint_record, current_customisation_data, purchased_options_data, area);
                break;
            }
        }

        // Pearlescent

        foreach (var paint_record in paint_options.m_pearlescent_paints)
        {
            if (paint_record.FactoryOption())
            {
                AddPaintCustomisation(paint_record, current_customisation_data, purchased_options_data, area);
                break;
            }
        }

        // Solid

        foreach (var paint_record in paint_options.m_solid_paints)
        {
            if (paint_record.FactoryOption())
            {
                AddPaintCustomisation(paint_record, current_customisation_data, purchased_options_data, area);
                break;
            }
        }

        // Special

        foreach (var paint_record in paint_options.m_special_paints)
        {
            if (paint_record.FactoryOption())
            {
                AddPaintCustomisation(paint_record, current_customisation_data, purchased_options_data, area);
                break;
            }
        }
    }

    /// <summary>
    /// For each customisation slot that is still empty, it takes the first factory option from the
    /// model's CarCustomisationOptions, makes it current and records it as purchased. Slots that
    /// already hold a value are left alone, so a player's choices survive repeated validation. The
    /// method does nothing when Game.Get.CarCustomisationDatabase is null.
    /// </summary>
    public void RefreshCarFactoryCustomisations(CarSaveData saved_car, CarData car_data)
    {
        CarCustomisationDatabase customisation_database = Game.Get.CarCustomisationDatabase;
        if (customisation_database != null)
        {
            CarCustomisationData current_customisation_data = saved_car.Customisation;
            CarCustomisationOptions options = new CarCustomisationOptions(saved_car.ID, car_data.ModelName, customisation_database);
            CarCustomisationPurchasedOptionsData purchased_options_data = saved_car.PurchasedCustomisations;
            if ((current_customisation_data != null) && (options != null) && (purchased_options_data != null))
            {
                // Paint
                if (string.IsNullOrEmpty(current_customisation_data.m_body_paint))
                {
                    RefreshCarFactoryPaintCustomisations(current_customisation_data, purchased_options_data, options.m_body_paints, PaintAreaCategory.Body);
                }

                if (string.IsNullOrEmpty(current_customisation_data.m_roof_paint))
                {
                    RefreshCarFactoryPaintCustomisations(current_customisation_data, purchased_options_data, options.m_roof_paints, PaintAreaCategory.Roof);
                }

                if (string.IsNullOrEmpty(current_customisation_data.m_hood_paint))
                {
                    RefreshCarFactoryPaintCustomisations(current_customisation_data, purchased_options_data, options.m_hood_paints, PaintAreaCategory.Hood);
                }

                // Caliper Colour
                if (string.IsNullOrEmpty(current_customisation_data.m_caliper_colour))
                {
                    foreach (var colour_record in options.m_caliper_colours)
                    {
                        if (colour_record.FactoryOption())
                        {
                            purchased_options_data.m_caliper_colours.Add(colour_record.Key());
                            current_customisation_data.m_caliper_colour = colour_record.Key();
                            break;
                        }
                    }
                }

                // Decal Colour
                if (string.IsNullOrEmpty(current_customisation_data.m_decal_colour))
                {
                    foreach (var colour_record in options.m_decal_colours)
                    {
                        if (colour_record.FactoryOption())
                        {
                            purchased_options_data.m_decal_colours.Add(colour_record.Key());
                            current_customisation_data.m_decal_colour = colour_record.Key();
                            break;
                        }
                    }
                }

                // Decal
                if (string.IsNullOrEmpty(current_customisation_data.m_decal) && !current_customisation_data.m_no_decal)
                {
                    foreach (var decal_record in options.m_decals)
                    {
                        if (decal_record.FactoryOption())
                        {
                            purchased_options_data.m_decals.Add(decal_record.Key());
                            current_customisation_data.m_decal = decal_record.Key();
                            break;
                        }
                    }
                }

                // Tyres
                if (string.IsNullOrEmpty(current_customisation_data.m_tyre))
                {
                    foreach (var tyre_record in options.m_tyres)
                    {
                        if (tyre_record.FactoryOption())
                        {
                            purchased_options_data.m_tyres.Add(tyre_record.Key());
                            current_customisation_data.m_tyre = tyre_record.Key();
                            break;
                        }
                    }
                }

                // Wheel Colour
                if (string.IsNullOrEmpty(current_customisation_data.m_wheel_colour))
                {
                    foreach (var colour_record in options.m_wheel_colours)
                    {
                        if (colour_record.FactoryOption())
                        {
                            purchased_options_data.m_wheel_colours.Add(colour_record.Key());
                            current_customisation_data.m_wheel_colour = colour_record.Key();
                            break;
                        }
                    }
                }

                // Wheels
                if (string.IsNullOrEmpty(current_customisation_data.m_wheel))
                {
                    foreach (var wheel_record in options.m_wheels)
                    {
                        if (wheel_record.FactoryOption())
                        {
                            purchased_options_data.m_wheels.Add(wheel_record.Key());
                            current_customisation_data.m_wheel = wheel_record.Key();
                            break;
                        }
                    }
                }

                // Window Colour
                if (string.IsNullOrEmpty(current_customisation_data.m_window_colour))
                {
                    foreach (var colour_record in options.m_window_colours)
                    {
                        if (colour_record.FactoryOption())
                        {
                            purchased_options_data.m_window_colours.Add(colour_record.Key());
                            current_customisation_data.m_window_colour = colour_record.Key();
                            break;
                        }
                    }
                }

                // Ride Height
                foreach (var ride_height_record in options.m_ride_heights)
                {
                    if (ride_height_record.FactoryOption())
                    {
                        purchased_options_data.m_ride_heights.Add(ride_height_record.Key());
                        break;
                    }
                }

                {
                    // car_data must have at least one variant. Heights still at the
                    // s_no_ride_height marker take the first variant's front and rear wheel offset
                    // y values.
                    CarVariant variant = car_data.Variants[0];
                    if (current_customisation_data.m_front_ride_height == CarCustomisationData.s_no_ride_height)
                        current_customisation_data.m_front_ride_height = variant.FrontWheelOffsets.y;
                    if (current_customisation_data.m_rear_ride_height == CarCustomisationData.s_no_ride_height)
                        current_customisation_data.m_rear_ride_height = variant.RearWheelOffsets.y;
                }
            }
        }
    }

    /// <summary>
    /// For every upgrade type it creates a missing level entry, with one augment slot list per
    /// stage of the model. Then it syncs Count to the model's current stage count and clamps Level
    /// to it. For example, a saved Level 6 and Count 6 against a model now having 4 stages becomes
    /// Count 4 and Level 4, while growth to 8 stages leaves Level at 6. Existing entries keep their
    /// saved AugmentSlots.
    /// </summary>
    void RefreshCarUpgradeData(CarSaveData car, CarData carData)
    {
        // Upgrades
        CarUpgradeType[] upgradeTypes = EnumUtils.GetValues<CarUpgradeType>();
        for (int i = 0, iEnd = upgradeTypes.Length; i < iEnd; ++i)
        {
            CarUpgradeType upgradeType = upgradeTypes[i];
            CarUpgradeLevelSaveData carUpgradeLevelSaveData = null;
            CarUpgrades carUpgrades = Game.Get.CarUpgradesDatabase.GetUpgradesForModel(carData.ModelName);
            if (!car.UpgradeLevels.TryGetValue(upgradeType, out carUpgradeLevelSaveData))
            {
                // Without upgrade data for the model, the new entry gets no slot lists and keeps
                // Count 0.
                car.UpgradeLevels[upgradeType] = carUpgradeLevelSaveData = new CarUpgradeLevelSaveData();
                if (carUpgrades != null)
                {
                    CarUpgradeStage[] stages = carUpgrades.GetUpgradeStages(upgradeType);
                    for (int j = 0; j < stages.Length; ++j)
                    {
                        carUpgradeLevelSaveData.AugmentSlots.Add(new List<GUID>());
                        for (int k = 0; k < stages[j].AugmentSlots; ++k)
                        {
                            carUpgradeLevelSaveData.AugmentSlots[j].Add(new GUID(String.Empty));
                        }
                    }
                }
            }

            if (carUpgrades != null)
            {
                int count = carUpgrades.GetUpgradeStages(upgradeType).Length;
                if (carUpgradeLevelSaveData.Count != count)
                {
                    carUpgradeLevelSaveData.Count = count;
                    carUpgradeLevelSaveData.Level = Mathf.Min(carUpgradeLevelSaveData.Level, count);
                }
            }
        }
    }

    /// <summary>
    /// With boost true only the Boost type counts; with boost false every other type counts. It
    /// returns the summed levels over the summed stage counts. For example, two counted types at 2
    /// of 5 and 3 of 5 give 5 / 10 = 0.5. The result is 0 when there are no stages. Each type must
    /// already have an UpgradeLevels entry.
    /// </summary>
    public float GetUpgradePercent(CarSaveData car, bool boost)
    {
        int sum = 0;
        int max = 0;
        CarUpgradeType[] upgradeTypes = EnumUtils.GetValues<CarUpgradeType>();
        for (int i = 0, iEnd = upgradeTypes.Length; i < iEnd; ++i)
        {
            CarUpgradeType upgradeType = upgradeTypes[i];
            bool isBoost = upgradeType == CarUpgradeType.Boost;
            if (isBoost == boost)
            {
                CarUpgradeLevelSaveData carUpgradeLevelSaveData = car.UpgradeLevels[upgradeType];
                max += carUpgradeLevelSaveData.Count;
                sum += carUpgradeLevelSaveData.Level;
            }
        }
        return (max > 0) ? ((float)sum / (float)max) : 0.0f;
    }

    /// <summary>
    /// Returns the lowest Level across all upgrade types; for example, levels 3, 1 and 4 give 1.
    /// </summary>
    public int GetUpgradeStageLevelGlobal(CarSaveData car)
    {
        int global = int.MaxValue;
        CarUpgradeType[] upgradeTypes = EnumUtils.GetValues<CarUpgradeType>();
        for (int i = 0, iEnd = upgradeTypes.Length; i < iEnd; ++i)
        {
            CarUpgradeType upgradeType = upgradeTypes[i];
            if (car.UpgradeLevels[upgradeType].Level < global)
            {
                global = car.UpgradeLevels[upgradeType].Level;
            }
        }
        return global;
    }
    public int GetUpgradeStageLevel(CarSaveData car, CarUpgradeType type)
    {
        return car.UpgradeLevels[type].Level;
    }

    /// <summary>
    /// Returns true as soon as any type below its Count has a next stage, at index Level, whose
    /// StartUpgradeCash is no more than Cash. Count equals the stage array length after
    /// RefreshCarUpgradeData, so that index is in range. Returns false when the model has no
    /// upgrade data.
    /// </summary>
    public bool CanUpgrade(CarSaveData car, CarData carData = null)
    {
        if (carData == null)
        {
            carData = CarDatabase.GetByGuid(car.CarDataGuid);
        }
        CarUpgrades carUpgrades = Game.Get.CarUpgradesDatabase.GetUpgradesForModel(carData.ModelName);
        if (carUpgrades != null)
        {
            CarUpgradeType[] upgradeTypes = EnumUtils.GetValues<CarUpgradeType>();
            for (int i = 0, iEnd = upgradeTypes.Length; i < iEnd; ++i)
            {
                CarUpgradeType upgradeType = upgradeTypes[i];
                if (car.UpgradeLevels[upgradeType].Level < car.UpgradeLevels[upgradeType].Count)
                {
                    CarUpgradeStage[] upgradeStages = carUpgrades.GetUpgradeStages(upgradeType);
                    CarUpgradeStage nextUpgradeStage = upgradeStages[car.UpgradeLevels[upgradeType].Level];
                    if (nextUpgradeStage.StartUpgradeCash <= Cash)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// It always appends, so the same augment ID can be held more than once; the new entry is free
    /// and has CarIndex 0.
    /// </summary>
    public void AddAugment(CarUpgradeType type, GUID augmentId)
    {
        CarAugmentSaveData augment = new CarAugmentSaveData();
        augment.ID = augmentId;
        augment.InUse = false;
        Augments[type].Add(augment);
    }

    /// <summary>
    /// Returns the free augments of this type whose database entry matches the manufacturer and
    /// whose Category appears in categories. An empty categories array gives an empty list.
    /// </summary>
    public List<CarAugmentSaveData> GetPossibleAugments(CarUpgradeType carUpgradeType, Manufacturer manufacturer, int[] categories)
    {
        List<CarAugmentSaveData> availableAugments = new List<CarAugmentSaveData>();
        foreach (CarAugmentSaveData currentSavedAugment in Augments[carUpgradeType])
        {
            if (!currentSavedAugment.InUse)
            {
                UpgradeAugmentsData augmentData = Game.Get.CarUpgradesDatabase.GetAugment(currentSavedAugment.ID);
                if (manufacturer == augmentData.MANUFACTURER && Array.Exists(categories, element => element == augmentData.Category))
                {
                    availableAugments.Add(currentSavedAugment);
                }
            }
        }
        return availableAugments;
    }

    public CarAugmentSaveData GetAugment(CarUpgradeType carUpgradeType, GUID id)
    {
        List<CarAugmentSaveData> saved_augments_list = Augments[carUpgradeType];
        foreach (CarAugmentSaveData augment in saved_augments_list)
        {
            if (augment.ID == id)
            {
                return augment;
            }
        }
        return null;
    }

    /// <summary>
    /// An existing stack grows only while its Amount is below the database Maxamount. A resource
    /// not yet held starts a new stack at addAmount.
    /// </summary>
    public void AddResource(CarUpgradeType type, GUID resourceID, int addAmount = 1)
    {
        CarResourceSaveData resource = GetResource(type, resourceID);
        if (resource != null)
        {
            if (resource.Amount < Game.Get.CarUpgradesDatabase.GetResource(resourceID).Maxamount)
            {
                resource.Amount += addAmount;
            }
        }
        else
        {
            Resources[type].Add(new CarResourceSaveData(resourceID, addAmount));
        }
    }

    /// <summary>
    /// The entry is removed from the list only when Amount reaches exactly 0. An ID that is not
    /// held changes nothing.
    /// </summary>
    public void RemoveResource(CarUpgradeType type, GUID resourceID, int removeAmount = 1)
    {
        CarResourceSaveData resource = GetResource(type, resourceID);
        if (resource != null)
        {
            resource.Amount -= removeAmount;
            if (resource.Amount == 0)
            {
                Resources[type].Remove(resource);
            }
        }
    }

    /// <summary>
    /// Returns the first entry with this ID in the type's list, or null.
    /// </summary>
    public CarResourceSaveData GetResource(CarUpgradeType type, GUID resourceID)
    {
        List<CarResourceSaveData> saved_resource_list = Resources[type];
        for(int i = 0, count = saved_resource_list.Count; i < count; ++i)
        {
            if (saved_resource_list[i].ID == resourceID)
            {
                return saved_resource_list[i];
            }
        }
        return null;
    }

    public bool HasResource(CarUpgradeType type, GUID resourceID) 
    {
        List <CarResourceSaveData> saved_resource_list = Resources[type];
        for(int i = 0, count = saved_resource_list.Count; i < count; ++i)
        {
            if (saved_resource_list[i].ID == resourceID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tiers are appended without gaps from tier 1, so the entry count equals the highest unlocked
    /// tier; 3 entries means tier 3.
    /// </summary>
    public int GetCurrentTier()
    {
        return Tiers.Count;
    }

    public bool HasUnlockedTier(int tier)
    {
        return (GetTier(tier) != null);
    }

    /// <summary>
    /// Tier numbers are 1-based, so tier 0 or a tier beyond Tiers.Count returns null.
    /// </summary>
    public TierSaveData GetTier(int tier)
    {
        if (tier >= 1 && tier <= Tiers.Count)
        {
            return Tiers[tier - 1];
        }
        return null;
    }

    /// <summary>
    /// Gaps are filled with new entries up to the requested tier: with 1 entry, AddTier(4) adds T2,
    /// T3 and T4. A tier that already exists is only logged.
    /// </summary>
    public void AddTier(int tier)
    {
        int index = Tiers.Count;
        if (tier > index)
        {
            int max = tier - index;
            for (int i = 0; i < max; ++i)
            {
                var savedTier = new TierSaveData();				
                Tiers.Add(savedTier);

                Info("Added T{0} to save", index + i + 1);                
            }
        }
        else
        {
            Info("T{0} already exists in the save", tier);                
        }
    }

    /// <summary>
    /// Sums RacesCompleted over every tier, giving 0 when Tiers is null.
    /// </summary>
    public int GetNumRacesCompleted()
    {
        int numRaces = 0;
        if (Tiers != null)
        {
            for (int index = 0, count = Tiers.Count; index < count; ++index)
            {
                numRaces += Tiers[index].RacesCompleted;
            }
        }
        return numRaces;
    }

	/// <summary>
	/// Appends the current UTC Unix timestamp under the event name, creating that event's list on
	/// first use. Nothing is logged for a locked tier.
	/// </summary>
	public void LogRestrictionRaceForTier(int tier, string eventName)
	{
		TierSaveData tierSaveData = GetTier(tier);
		if (tierSaveData != null)
		{
			List<int> unixTimeStamps;
			if (!tierSaveData.RestrictionRaces.TryGetValue(eventName, out unixTimeStamps))
			{
				unixTimeStamps = new List<int>();
				tierSaveData.RestrictionRaces.Add(eventName, unixTimeStamps);
			}

			unixTimeStamps.Add(TimeUtils.UtcNow.ToUnixTimestamp());
		}
	}

	/// <summary>
	/// Returns the list kept in the tier itself, so adding to it changes the save. Returns null for
	/// a locked tier or an event with no races logged.
	/// </summary>
	public List<int> GetCompletedRestrictionRacesForTier(int tier, string eventName)
	{
		List<int> unixTimeStamps = null;
		TierSaveData tierSaveData = GetTier(tier);
		if (tierSaveData != null)
		{
			tierSaveData.RestrictionRaces.TryGetValue(eventName, out unixTimeStamps);
			return unixTimeStamps;
		}
		return null;
	}

    public bool OwnsSuperBoostIAP(string iap)
    {
        return PurchasedSuperBoostIAPs.Contains(iap);
    }

    public void AddPurchasedSuperBoostIAP(string iap)
    {
        PurchasedSuperBoostIAPs.Add(iap);
    }

	void Info(string format, params object[] args)
	{
		Debug.Log(LogTopic, format, args);
	}

	void Warn(string format, params object[] args)
	{
		Debug.LogWarning(LogTopic, format, args);
	}

	void Error(string format, params object[] args)
	{
		Debug.LogError(LogTopic, format, args);
	}
}
