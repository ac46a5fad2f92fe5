/*
 * Saved paint keys for one paint area, one set per finish. CarCustomisationPurchasedPaintOptions
 * reads them and adds to them when a paint is bought or granted.
 */
using System.Collections.Generic;

public class CarCustomisationPurchasedPaintOptionsData : ZalnoviaSave
{
    public HashSet<string>          m_solid_paints       = new HashSet<string>();
    public HashSet<string>          m_pearlescent_paints = new HashSet<string>();
    public HashSet<string>          m_matt_paints       = new HashSet<string>();
    public HashSet<string>          m_metallic_paints   = new HashSet<string>();
    public HashSet<string>          m_special_paints    = new HashSet<string>();
}
