/*
 * Persisted form of a car's owned options: one set of string keys per option kind, with paint kept
 * as three per-area objects. CarCustomisationPurchasedOptions reads these keys when it is built
 * and adds a key here whenever it buys or grants a record. Every field starts as an empty set, so
 * a fresh instance owns nothing.
 */
using System.Collections.Generic;

public class CarCustomisationPurchasedOptionsData : ZalnoviaSave
{
    public HashSet<string>           m_caliper_colours  = new HashSet<string>();
    public HashSet<string>           m_decal_colours    = new HashSet<string>();
    public HashSet<string>           m_decals           = new HashSet<string>();
    public CarCustomisationPurchasedPaintOptionsData        m_body_paints      = new CarCustomisationPurchasedPaintOptionsData();
    public CarCustomisationPurchasedPaintOptionsData        m_hood_paints      = new CarCustomisationPurchasedPaintOptionsData();
    public CarCustomisationPurchasedPaintOptionsData        m_roof_paints      = new CarCustomisationPurchasedPaintOptionsData();
    public HashSet<string>           m_ride_heights     = new HashSet<string>();
    public HashSet<string>           m_tyres            = new HashSet<string>();
    public HashSet<string>           m_wheel_colours    = new HashSet<string>();
    public HashSet<string>           m_wheels           = new HashSet<string>();
    public HashSet<string>           m_window_colours   = new HashSet<string>();
}
