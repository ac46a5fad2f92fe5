/*
 * Holds the owned paints for one paint area, split into five sets by paint finish. The owning
 * CarCustomisationPurchasedOptions creates one of these per area and sends paint queries and
 * purchases here. Each method picks a set by the record's PaintCategory and hands off to the
 * shared static helpers on CarCustomisationPurchasedOptions, paired with the same finish's key set
 * in the saved data. A paint whose finish is not one of the five is never owned, bought or
 * granted.
 */
using System.Collections.Generic;

public class CarCustomisationPurchasedPaintOptions
{
    /// <summary>
    /// Starts with every finish set empty, for a car that has not yet owned any paint in this area.
    /// </summary>
    public                  CarCustomisationPurchasedPaintOptions()
    {
        m_solid_paints      = new HashSet<CarPaintRecord>();
        m_pearlescent_paints = new HashSet<CarPaintRecord>();
        m_matt_paints       = new HashSet<CarPaintRecord>();
        m_metallic_paints   = new HashSet<CarPaintRecord>();
        m_special_paints    = new HashSet<CarPaintRecord>();
    }
    
    /// <summary>
    /// All five sets are resolved against the same paint table; the finish only decides which saved
    /// key set is read. A key saved under another finish still yields a record, but it lands in
    /// that finish's set, where OwnsRecord will not find it because OwnsRecord looks by the
    /// record's own finish.
    /// </summary>
    public                  CarCustomisationPurchasedPaintOptions(CarCustomisationPurchasedPaintOptionsData purchased_options_data, CarCustomisationDatabase database)
    {
        m_solid_paints       = CarCustomisationPurchasedOptions.RecordsFromKeys<CarPaintRecord, CarPaintsData>  (purchased_options_data.m_solid_paints      , database.CarPaintsTable());
        m_pearlescent_paints = CarCustomisationPurchasedOptions.RecordsFromKeys<CarPaintRecord, CarPaintsData>  (purchased_options_data.m_pearlescent_paints, database.CarPaintsTable());
        m_matt_paints        = CarCustomisationPurchasedOptions.RecordsFromKeys<CarPaintRecord, CarPaintsData>  (purchased_options_data.m_matt_paints       , database.CarPaintsTable());
        m_metallic_paints    = CarCustomisationPurchasedOptions.RecordsFromKeys<CarPaintRecord, CarPaintsData>  (purchased_options_data.m_metallic_paints   , database.CarPaintsTable());
        m_special_paints     = CarCustomisationPurchasedOptions.RecordsFromKeys<CarPaintRecord, CarPaintsData>  (purchased_options_data.m_special_paints    , database.CarPaintsTable());
    }

    /// <summary>
    /// Looks only in the set for the record's own finish; an unknown finish gives false.
    /// </summary>
    public bool             OwnsRecord(CarPaintRecord record)
    {
        switch (record.PaintCategory())
        {
            case (PaintCategory.Solid):
                return CarCustomisationPurchasedOptions.OwnsRecord<CarPaintRecord>(record, m_solid_paints);
            case (PaintCategory.Pearlescent):
                return CarCustomisationPurchasedOptions.OwnsRecord<CarPaintRecord>(record, m_pearlescent_paints);
            case (PaintCategory.Matt):
                return CarCustomisationPurchasedOptions.OwnsRecord<CarPaintRecord>(record, m_matt_paints);
            case (PaintCategory.Metallic):
                return CarCustomisationPurchasedOptions.OwnsRecord<CarPaintRecord>(record, m_metallic_paints);
            case (PaintCategory.Special):
                return CarCustomisationPurchasedOptions.OwnsRecord<CarPaintRecord>(record, m_special_paints);
            default:
                return false;
        }
    }

    /// <summary>
    /// Buys into the set for the record's finish, paired with the matching key set from
    /// profile_data, which the caller takes from this area's data in the saved car's
    /// PurchasedCustomisations. Cash checks and deduction happen in the shared helper. An unknown
    /// finish matches no case, and nothing is bought.
    /// </summary>
    public void             PurchaseRecord(CarPaintRecord record, CarCustomisationPurchasedPaintOptionsData profile_data)
    {
        switch (record.PaintCategory())
        {
            case (PaintCategory.Solid):
                CarCustomisationPurchasedOptions.PurchaseRecord<CarPaintRecord>(record, m_solid_paints, record.CashCost(), profile_data.m_solid_paints);
                break;
            case (PaintCategory.Pearlescent):
                CarCustomisationPurchasedOptions.PurchaseRecord<CarPaintRecord>(record, m_pearlescent_paints, record.CashCost(), profile_data.m_pearlescent_paints);
                break;
            case (PaintCategory.Matt):
                CarCustomisationPurchasedOptions.PurchaseRecord<CarPaintRecord>(record, m_matt_paints, record.CashCost(), profile_data.m_matt_paints);
                break;
            case (PaintCategory.Metallic):
                CarCustomisationPurchasedOptions.PurchaseRecord<CarPaintRecord>(record, m_metallic_paints, record.CashCost(), profile_data.m_metallic_paints);
                break;
            case (PaintCategory.Special):
                CarCustomisationPurchasedOptions.PurchaseRecord<CarPaintRecord>(record, m_special_paints, record.CashCost(), profile_data.m_special_paints);
                break;
        }
    }
    /// <summary>
    /// Uses the same finish dispatch as PurchaseRecord but charges nothing and sends no analytics.
    /// A paint that is already owned, or already keyed in profile_data, is left as it is.
    /// </summary>
    public void             AddFactoryOptionRecord(CarPaintRecord record, CarCustomisationPurchasedPaintOptionsData profile_data)
    {
        switch (record.PaintCategory())
        {
            case (PaintCategory.Solid):
                CarCustomisationPurchasedOptions.AddFactoryOptionRecord<CarPaintRecord>(record, m_solid_paints, profile_data.m_solid_paints);
                break;
            case (PaintCategory.Pearlescent):
                CarCustomisationPurchasedOptions.AddFactoryOptionRecord<CarPaintRecord>(record, m_pearlescent_paints, profile_data.m_pearlescent_paints);
                break;
            case (PaintCategory.Matt):
                CarCustomisationPurchasedOptions.AddFactoryOptionRecord<CarPaintRecord>(record, m_matt_paints, profile_data.m_matt_paints);
                break;
            case (PaintCategory.Metallic):
                CarCustomisationPurchasedOptions.AddFactoryOptionRecord<CarPaintRecord>(record, m_metallic_paints, profile_data.m_metallic_paints);
                break;
            case (PaintCategory.Special):
                CarCustomisationPurchasedOptions.AddFactoryOptionRecord<CarPaintRecord>(record, m_special_paints, profile_data.m_special_paints);
                break;
        }
    }

    /// <summary>
    /// Records owned for each finish in this area, kept in step with the same-named key sets in the
    /// saved paint data.
    /// </summary>
    private HashSet<CarPaintRecord>         m_solid_paints;
    private HashSet<CarPaintRecord>         m_pearlescent_paints;
    private HashSet<CarPaintRecord>         m_matt_paints;
    private HashSet<CarPaintRecord>         m_metallic_paints;
    private HashSet<CarPaintRecord>         m_special_paints;
}
