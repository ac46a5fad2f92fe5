/*
 * Tracks which customisation options one saved car has bought or been given. Each kind of option
 * is kept as an in-memory set of records, alongside a matching set of string keys in the car's
 * save data. One constructor starts every set empty; the other rebuilds the records from saved
 * keys by looking each key up in the customisation database tables. Paint is split by area into
 * three CarCustomisationPurchasedPaintOptions objects, which split further by paint finish. A
 * purchase checks cash, writes the key into the save data, takes the cash and adds the record; a
 * factory option does the same without cash, and both do nothing unless the saved car was found.
 */
using System.Collections.Generic;

public class CarCustomisationPurchasedOptions
{
    /// <summary>
    /// Starts with no owned options. The car is looked up in the current save by ID; if it is not
    /// found, m_saved_car stays null and every PurchaseRecord and AddFactoryOptionRecord overload
    /// on this object does nothing, though OwnsRecord still answers from the empty sets.
    /// </summary>
    public CarCustomisationPurchasedOptions(GUID saved_car_ID)
    {
        m_saved_car_ID      = saved_car_ID;
        m_saved_car         = HutchSaveManager<Save>.Current.GetCarByID(saved_car_ID);

        if (m_saved_car != null)
        {
            // Car data is looked up only when the saved car exists, and it is used only for the
            // Analytics.Car.Customise calls. If it is not found, purchases still go through but
            // that analytics call is skipped.
            m_saved_car_data    = CarDatabase.GetByGuid(m_saved_car.CarDataGuid);
        }

        // All eleven option holders are created even when the car is missing, so OwnsRecord never
        // meets a null set.
        m_caliper_colours   = new HashSet<CarCaliperColourRecord>();
        m_decal_colours     = new HashSet<CarDecalColourRecord>();
        m_decals            = new HashSet<CarDecalRecord>();
        m_body_paints       = new CarCustomisationPurchasedPaintOptions();
        m_hood_paints       = new CarCustomisationPurchasedPaintOptions();
        m_roof_paints       = new CarCustomisationPurchasedPaintOptions();
        m_ride_heights      = new HashSet<CarRideHeightRecord>();
        m_tyres             = new HashSet<CarTyreRecord>();
        m_wheel_colours     = new HashSet<CarWheelColourRecord>();
        m_wheels            = new HashSet<CarWheelRecord>();
        m_window_colours    = new HashSet<CarWindowColourRecord>();
    }

    /// <summary>
    /// Rebuilds the owned sets from persisted key sets. Keys that no longer match a row in their
    /// table are dropped, so the in-memory sets can be smaller than the saved key sets.
    /// </summary>
    public CarCustomisationPurchasedOptions(GUID saved_car_ID, CarCustomisationPurchasedOptionsData purchased_options_data, CarCustomisationDatabase database)
    {
        m_saved_car_ID      = saved_car_ID;
        m_saved_car         = HutchSaveManager<Save>.Current.GetCarByID(saved_car_ID);

        if (m_saved_car != null)
        {
            m_saved_car_data    = CarDatabase.GetByGuid(m_saved_car.CarDataGuid);
        }

        m_caliper_colours   = RecordsFromKeys<CarCaliperColourRecord,   CarCaliperColoursData>    (purchased_options_data.m_caliper_colours,  database.CarCaliperColoursTable());
        m_decal_colours     = RecordsFromKeys<CarDecalColourRecord,     CarDecalColoursData>      (purchased_options_data.m_decal_colours,    database.CarDecalColoursTable());
        m_decals            = RecordsFromKeys<CarDecalRecord,           CarDecalsData>            (purchased_options_data.m_decals,           database.CarDecalsTable());
        // Paint keys are resolved inside the paint options object, one set per finish for this
        // area.
        m_body_paints       = new CarCustomisationPurchasedPaintOptions                           (purchased_options_data.m_body_paints,      database);
        m_hood_paints       = new CarCustomisationPurchasedPaintOptions                           (purchased_options_data.m_hood_paints,      database);
        m_roof_paints       = new CarCustomisationPurchasedPaintOptions                           (purchased_options_data.m_roof_paints,      database);
        m_ride_heights      = RecordsFromKeys<CarRideHeightRecord,      CarRideHeightsData>       (purchased_options_data.m_ride_heights,     database.CarRideHeightsTable());
        m_tyres             = RecordsFromKeys<CarTyreRecord,            CarTyresData>             (purchased_options_data.m_tyres,            database.CarTyresTable());
        m_wheel_colours     = RecordsFromKeys<CarWheelColourRecord,     CarWheelColoursData>      (purchased_options_data.m_wheel_colours,    database.CarWheelColoursTable());
        m_wheels            = RecordsFromKeys<CarWheelRecord,           CarWheelsData>            (purchased_options_data.m_wheels,           database.CarWheelsTable());
        m_window_colours    = RecordsFromKeys<CarWindowColourRecord,    CarWindowColoursData>     (purchased_options_data.m_window_colours,   database.CarWindowColoursTable());
    }

    public GUID SavedCarID()
    {
        return m_saved_car_ID;
    }

    /// <summary>
    /// Turns a set of keys into the matching records by asking the table for each key. Records the
    /// table returns as null are skipped, so an empty key set, or one whose keys are all unknown,
    /// gives an empty set; a null keys set throws when enumerated. Two keys that return the same
    /// record object leave one entry, because the result is a set.
    /// </summary>
    public static HashSet<Record>        RecordsFromKeys<Record, DataSource>(HashSet<string> keys, QuickSheetTable<Record,DataSource> table) where Record : QuickSheetRecord<Record>
    {
        HashSet<Record> records = new HashSet<Record>();

        foreach (string key in keys)
        {
            Record record = table.GetRecord(key);

            if (record != null)
            {
                records.Add(record);
            }
        }

        return records;
    }

    /// <summary>
    /// Checks membership in the in-memory set only; the saved key sets are not consulted here.
    /// </summary>
    public static bool                OwnsRecord<Record>(Record record, HashSet<Record> records)
    {
        return records.Contains(record);
    }

    public bool                       OwnsRecord(CarCaliperColourRecord record)
    {
        return OwnsRecord<CarCaliperColourRecord>(record, m_caliper_colours);
    }
    public bool                       OwnsRecord(CarDecalColourRecord record)
    {
        return OwnsRecord<CarDecalColourRecord>(record, m_decal_colours);
    }
    public bool                       OwnsRecord(CarDecalRecord record)
    {
        return OwnsRecord<CarDecalRecord>(record, m_decals);
    }
    /// <summary>
    /// Paint ownership is looked up by area first, then by finish inside that area's object. An
    /// area other than Body, Roof or Hood counts as not owned.
    /// </summary>
    public bool                       OwnsRecord(CarPaintRecord record)
    {
        switch (record.PaintAreaCategory())
        {
            case PaintAreaCategory.Body:
                return m_body_paints.OwnsRecord(record);

            case PaintAreaCategory.Roof:
                return m_roof_paints.OwnsRecord(record);

            case PaintAreaCategory.Hood:
                return m_hood_paints.OwnsRecord(record);

            default:
                return false;
        }
    }
    public bool                       OwnsRecord(CarRideHeightRecord record)
    {
        return OwnsRecord<CarRideHeightRecord>(record, m_ride_heights);
    }
    public bool                       OwnsRecord(CarTyreRecord record)
    {
        return OwnsRecord<CarTyreRecord>(record, m_tyres);
    }
    public bool                       OwnsRecord(CarWheelColourRecord record)
    {
        return OwnsRecord<CarWheelColourRecord>(record, m_wheel_colours);
    }
    public bool                       OwnsRecord(CarWheelRecord record)
    {
        return OwnsRecord<CarWheelRecord>(record, m_wheels);
    }
    public bool                       OwnsRecord(CarWindowColourRecord record)
    {
        return OwnsRecord<CarWindowColourRecord>(record, m_window_colours);
    }

    /// <summary>
    /// Compares against the cash in the current save at the moment of the call. The limit is
    /// inclusive: with 500 cash, a cost of 500 is allowed and a cost of 501 is not. Ownership is
    /// not checked here.
    /// </summary>
    public static bool                CanPurchaseRecord(int cost)
    {
        return cost <= HutchSaveManager<Save>.Current.Cash;
    }
    /// <summary>
    /// Each typed overload only forwards the record's cash cost, so every option kind follows the
    /// same cash rule.
    /// </summary>
    public bool                       CanPurchaseRecord(CarCaliperColourRecord record)
    {
        return CanPurchaseRecord(record.CashCost());
    }
    public bool                       CanPurchaseRecord(CarDecalColourRecord record)
    {
        return CanPurchaseRecord(record.CashCost());
    }
    public bool                       CanPurchaseRecord(CarDecalRecord record)
    {
        return CanPurchaseRecord(record.CashCost());
    }
    public bool                       CanPurchaseRecord(CarPaintRecord record)
    {
        return CanPurchaseRecord(record.CashCost());
    }
    public bool                       CanPurchaseRecord(CarRideHeightRecord record)
    {
        return CanPurchaseRecord(record.CashCost());
    }
    public bool                       CanPurchaseRecord(CarTyreRecord record)
    {
        return CanPurchaseRecord(record.CashCost());
    }
    public bool                       CanPurchaseRecord(CarWheelColourRecord record)
    {
        return CanPurchaseRecord(record.CashCost());
    }
    public bool                       CanPurchaseRecord(CarWheelRecord record)
    {
        return CanPurchaseRecord(record.CashCost());
    }
    public bool                       CanPurchaseRecord(CarWindowColourRecord record)
    {
        return CanPurchaseRecord(record.CashCost());
    }

    /// <summary>
    /// Shared purchase step for every option kind. It goes ahead only when the cash covers the cost
    /// and the record is in neither the in-memory set nor the saved key set; otherwise nothing
    /// changes and no cash is spent.
    /// </summary>
    public static void                PurchaseRecord<Record>(Record record, HashSet<Record> records, int cost, HashSet<string> profile_data) where Record : QuickSheetRecord<Record>
    {
        if (    CanPurchaseRecord(cost) == true
            &&  OwnsRecord(record, records) == false
            &&  profile_data.Contains(record.Key()) == false)
        {
            // Spend analytics, saving the key, deducting cash and adding the record happen
            // together, so the saved keys and the in-memory records stay in step. With 500 cash
            // and a cost of 200, cash ends at 300, the key is saved and the record is owned.
            Analytics.CurrencySpent("Customisation", record.Key(), cost);

            profile_data.Add(record.Key());

            HutchSaveManager<Save>.Current.Cash -= cost;

            records.Add(record);
        }
    }
    /// <summary>
    /// Each typed PurchaseRecord pairs this object's set with the same kind's key set in the saved
    /// car's PurchasedCustomisations, so a purchase is written to the save as well as to memory.
    /// </summary>
    public void                       PurchaseRecord(CarCaliperColourRecord record)
    {
        if (null != m_saved_car)
        {
            PurchaseRecord<CarCaliperColourRecord>  (record, m_caliper_colours, record.CashCost(),  m_saved_car.PurchasedCustomisations.m_caliper_colours);

            // The label passed here names the option kind. The car data must have been found in
            // the constructor for this call to run.
            if (m_saved_car_data != null)
            {
                Analytics.Car.Customise(m_saved_car_data, record.Key(), "Caliper", record.CashCost());
            }
        }
    }
    public void                       PurchaseRecord(CarDecalColourRecord record)
    {
        if (null != m_saved_car)
        {
            PurchaseRecord<CarDecalColourRecord>    (record, m_decal_colours, record.CashCost(),    m_saved_car.PurchasedCustomisations.m_decal_colours);

            if (m_saved_car_data != null)
            {
                Analytics.Car.Customise(m_saved_car_data, record.Key(), "DecalColor", record.CashCost());
            }
        }
    }
    public void                       PurchaseRecord(CarDecalRecord record)
    {
        if (null != m_saved_car)
        {
            PurchaseRecord<CarDecalRecord>          (record, m_decals, record.CashCost(),           m_saved_car.PurchasedCustomisations.m_decals);
            
            if (m_saved_car_data != null)
            {
                Analytics.Car.Customise(m_saved_car_data, record.Key(), "Decal", record.CashCost());
            }
        }
    }
    /// <summary>
    /// Paint purchases go to the area's paint object, which picks the finish set. An area not
    /// listed falls through the switch and buys nothing.
    /// </summary>
    public void                       PurchaseRecord(CarPaintRecord record)
    {
        if (null != m_saved_car)
        {
            switch (record.PaintAreaCategory())
            {
                case PaintAreaCategory.Body:
                    m_body_paints.PurchaseRecord(record, m_saved_car.PurchasedCustomisations.m_body_paints);
                    break;

                case PaintAreaCategory.Roof:
                    m_roof_paints.PurchaseRecord(record, m_saved_car.PurchasedCustomisations.m_roof_paints);
                    break;

                case PaintAreaCategory.Hood:
                    m_hood_paints.PurchaseRecord(record, m_saved_car.PurchasedCustomisations.m_hood_paints);
                    break;
            }

            if (m_saved_car_data != null)
            {
                Analytics.Car.Customise(m_saved_car_data, record.Key(), "Paint", record.CashCost());
            }
        }
    }
    public void                       PurchaseRecord(CarRideHeightRecord record)
    {
        if (null != m_saved_car)
        {
            PurchaseRecord<CarRideHeightRecord>     (record, m_ride_heights, record.CashCost()  ,   m_saved_car.PurchasedCustomisations.m_ride_heights);

            if (m_saved_car_data != null)
            {
                Analytics.Car.Customise(m_saved_car_data, record.Key(), "RideHeight", record.CashCost());
            }
        }
    }
    public void                       PurchaseRecord(CarTyreRecord record)
    {
        if (null != m_saved_car)
        {
            PurchaseRecord<CarTyreRecord>           (record, m_tyres, record.CashCost()         ,   m_saved_car.PurchasedCustomisations.m_tyres);

            if (m_saved_car_data != null)
            {
                Analytics.Car.Customise(m_saved_car_data, record.Key(), "Tyre", record.CashCost());
            }
        }
    }
    public void                       PurchaseRecord(CarWheelColourRecord record)
    {
        if (null != m_saved_car)
        {
            PurchaseRecord<CarWheelColourRecord>    (record, m_wheel_colours, record.CashCost() ,   m_saved_car.PurchasedCustomisations.m_wheel_colours);

            if (m_saved_car_data != null)
            {
                Analytics.Car.Customise(m_saved_car_data, record.Key(), "WheelColour", record.CashCost());
            }
        }
    }
    public void                       PurchaseRecord(CarWheelRecord record)
    {
        if (null != m_saved_car)
        {
            PurchaseRecord<CarWheelRecord>          (record, m_wheels, record.CashCost()        ,   m_saved_car.PurchasedCustomisations.m_wheels);

            if (m_saved_car_data != null)
            {
                Analytics.Car.Customise(m_saved_car_data, record.Key(), "Wheel", record.CashCost());
            }
        }
    }
    public void                       PurchaseRecord(CarWindowColourRecord record)
    {
        if (null != m_saved_car)
        {
            PurchaseRecord<CarWindowColourRecord>   (record, m_window_colours, record.CashCost(),   m_saved_car.PurchasedCustomisations.m_window_colours);

            if (m_saved_car_data != null)
            {
                Analytics.Car.Customise(m_saved_car_data, record.Key(), "WindowColour", record.CashCost());
            }
        }
    }

    /// <summary>
    /// Grants an option without charging. It makes the same ownership checks and the same two
    /// writes as PurchaseRecord, but there is no cash test, no deduction and no analytics. Calling
    /// it again for an owned record changes nothing.
    /// </summary>
    public static void                AddFactoryOptionRecord<Record>(Record record, HashSet<Record> records, HashSet<string> profile_data) where Record : QuickSheetRecord<Record>
    {
        if (    OwnsRecord(record, records) == false 
            &&  profile_data.Contains(record.Key()) == false)
        {
            profile_data.Add(record.Key());
            records.Add(record);
        }
    }
    /// <summary>
    /// Does nothing when the saved car was not found, since the saved key set lives on it.
    /// </summary>
    public void                       AddFactoryOptionRecord(CarCaliperColourRecord record)
    {
        if (null != m_saved_car)
        {
            AddFactoryOptionRecord<CarCaliperColourRecord>  (record, m_caliper_colours, m_saved_car.PurchasedCustomisations.m_caliper_colours);
        }
    }
    public void                       AddFactoryOptionRecord(CarDecalColourRecord record)
    {
        if (null != m_saved_car)
        {
            AddFactoryOptionRecord<CarDecalColourRecord>    (record, m_decal_colours, m_saved_car.PurchasedCustomisations.m_decal_colours);
        }
    }
    public void                       AddFactoryOptionRecord(CarDecalRecord record)
    {
        if (null != m_saved_car)
        {
            AddFactoryOptionRecord<CarDecalRecord>          (record, m_decals, m_saved_car.PurchasedCustomisations.m_decals);
        }
    }
    /// <summary>
    /// Uses the same area dispatch as PurchaseRecord; unlisted areas are ignored.
    /// </summary>
    public void                       AddFactoryOptionRecord(CarPaintRecord record)
    {
        if (null != m_saved_car)
        {
            switch (record.PaintAreaCategory())
            {
                case PaintAreaCategory.Body:
                    m_body_paints.AddFactoryOptionRecord(record, m_saved_car.PurchasedCustomisations.m_body_paints);
                    break;

                case PaintAreaCategory.Roof:
                    m_roof_paints.AddFactoryOptionRecord(record, m_saved_car.PurchasedCustomisations.m_roof_paints);
                    break;

                case PaintAreaCategory.Hood:
                    m_hood_paints.AddFactoryOptionRecord(record, m_saved_car.PurchasedCustomisations.m_hood_paints);
                    break;
            }
        }
    }
    public void                       AddFactoryOptionRecord(CarRideHeightRecord record)
    {
        if (null != m_saved_car)
        {
            AddFactoryOptionRecord<CarRideHeightRecord>     (record, m_ride_heights, m_saved_car.PurchasedCustomisations.m_ride_heights);
        }
    }
    public void                       AddFactoryOptionRecord(CarTyreRecord record)
    {
        if (null != m_saved_car)
        {
            AddFactoryOptionRecord<CarTyreRecord>           (record, m_tyres, m_saved_car.PurchasedCustomisations.m_tyres);
        }
    }
    public void                       AddFactoryOptionRecord(CarWheelColourRecord record)
    {
        if (null != m_saved_car)
        {
            AddFactoryOptionRecord<CarWheelColourRecord>    (record, m_wheel_colours, m_saved_car.PurchasedCustomisations.m_wheel_colours);
        }
    }
    public void                       AddFactoryOptionRecord(CarWheelRecord record)
    {
        if (null != m_saved_car)
        {
            AddFactoryOptionRecord<CarWheelRecord>          (record, m_wheels, m_saved_car.PurchasedCustomisations.m_wheels);
        }
    }
    public void                       AddFactoryOptionRecord(CarWindowColourRecord record)
    {
        if (null != m_saved_car)
        {
            AddFactoryOptionRecord<CarWindowColourRecord>   (record, m_window_colours, m_saved_car.PurchasedCustomisations.m_window_colours);
        }
    }

    /// <summary>
    /// Owned records for each option kind. The purchase and factory methods keep these in step with
    /// the matching key sets in the saved car's PurchasedCustomisations.
    /// </summary>
    private HashSet<CarCaliperColourRecord>             m_caliper_colours;
    private HashSet<CarDecalColourRecord>               m_decal_colours;
    private HashSet<CarDecalRecord>                     m_decals;
    /// <summary>
    /// Paint is held per area, and each of these objects splits it by finish.
    /// </summary>
    private CarCustomisationPurchasedPaintOptions       m_body_paints;
    private CarCustomisationPurchasedPaintOptions       m_hood_paints;
    private CarCustomisationPurchasedPaintOptions       m_roof_paints;
    private HashSet<CarRideHeightRecord>                m_ride_heights;
    private HashSet<CarTyreRecord>                      m_tyres;
    private HashSet<CarWheelColourRecord>               m_wheel_colours;
    private HashSet<CarWheelRecord>                     m_wheels;
    private HashSet<CarWindowColourRecord>              m_window_colours;
    /// <summary>
    /// The ID passed to the constructor. SavedCarID returns it even when no saved car was found for
    /// it.
    /// </summary>
    private GUID                                        m_saved_car_ID;
    /// <summary>
    /// Null when the ID was not in the current save; every write is gated on this.
    /// </summary>
    private Save.CarSaveData                            m_saved_car;
    private CarData                                     m_saved_car_data;
}
