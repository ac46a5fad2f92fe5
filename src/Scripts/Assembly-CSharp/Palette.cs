/*
 * Holds named UI colours in an asset and serves them statically by Key. Create must first be
 * called on the asset: it registers the asset as the shared instance and precomputes an RRGGBBAA
 * hex string for every key, indexed by the key's integer value. Until then, GetColour logs an
 * error and returns magenta, and GetHexColourString cannot be used.
 */
using System;
using UnityEngine;

public class Palette : ScriptableObject {
    /// <summary>
    /// Values run from 0 to 27 with no gaps, which the hex array indexing relies on. The tier
    /// lookups also need Tier1Main to Tier5Main, and Tier1Secondary to Tier5Secondary, to stay
    /// contiguous and ascending.
    /// </summary>
    public enum Key{
        PP,
        XP,
        Level,
        ShopHighlight,
        Cash,
        Gold,
        GoldKey,
        SilverKey,
        BronzeKey,
        PlatinumKey,
        Tier1Main,
        Tier2Main,
        Tier3Main,
        Tier4Main,
        Tier5Main,
        Tier1Secondary,
        Tier2Secondary,
        Tier3Secondary,
        Tier4Secondary,
        Tier5Secondary,
        Common,
        Uncommon,
        Rare,
        Epic,
        Legendary,
        Easy,
        Medium,
        Hard,
    }

    static Palette m_instance;

    [Header("Core")]
    public Color PP;
    public Color XP;
    public Color Level;
    public Color ShopHighlight;

    [Header("Currency")]
    public Color Cash;
    public Color Gold;
    public Color GoldKey;
    public Color SilverKey;
    public Color BronzeKey;
    public Color PlatinumKey;

    [Header("Tier Main")]
    public Color Tier1Main;
    public Color Tier2Main;
    public Color Tier3Main;
    public Color Tier4Main;
    public Color Tier5Main;

    [Header("Tier Secondary")]
    public Color Tier1Secondary;
    public Color Tier2Secondary;
    public Color Tier3Secondary;
    public Color Tier4Secondary;
    public Color Tier5Secondary;

    [Header("Rarity")]
    public Color Common;
    public Color Uncommon;
    public Color Rare;
    public Color Epic;
    public Color Legendary;

    [Header("Difficulty")]
    public Color Easy;
    public Color Medium;
    public Color Hard;

    [NonSerialized]
    string[] m_hexColours;

    public void Create() {
        // The instance must be set before the loop, because GetColour reads colours through the
        // static instance.
        m_instance = this;
        // GetValues returns the keys in ascending order, so index i matches (int)keys[i] because
        // there are no gaps.
        var keys = (Key[])Enum.GetValues(typeof(Key));
        var keyCount = keys.Length;
        m_hexColours = new string[keyCount];
        for (var i = 0; i < keyCount; ++i) {
            // Converting to Color32 maps each channel to 0–255, so opaque pure red becomes
            // FF0000FF.
            var colour = (Color32)GetColour(keys[i]);
            m_hexColours[i] = string.Format("{0:X02}{1:X02}{2:X02}{3:X02}", colour.r, colour.g, colour.b, colour.a);
        }
    }
    
    public static Color GetColour(Key key) {
        if (m_instance != null){
            switch (key){
            case Key.PP:                return m_instance.PP;
            case Key.XP:                return m_instance.XP;
            case Key.Level:             return m_instance.Level;
            case Key.ShopHighlight:     return m_instance.ShopHighlight;

            case Key.Cash:              return m_instance.Cash;
            case Key.Gold:              return m_instance.Gold;
            case Key.GoldKey:           return m_instance.GoldKey;
            case Key.SilverKey:         return m_instance.SilverKey;
            case Key.BronzeKey:         return m_instance.BronzeKey;
            case Key.PlatinumKey:       return m_instance.PlatinumKey;

            case Key.Tier1Main:         return m_instance.Tier1Main;
            case Key.Tier2Main:         return m_instance.Tier2Main;
            case Key.Tier3Main:         return m_instance.Tier3Main;
            case Key.Tier4Main:         return m_instance.Tier4Main;
            case Key.Tier5Main:         return m_instance.Tier5Main;

            case Key.Tier1Secondary:    return m_instance.Tier1Secondary;
            case Key.Tier2Secondary:    return m_instance.Tier2Secondary;
            case Key.Tier3Secondary:    return m_instance.Tier3Secondary;
            case Key.Tier4Secondary:    return m_instance.Tier4Secondary;
            case Key.Tier5Secondary:    return m_instance.Tier5Secondary;

            case Key.Common:            return m_instance.Common;
            case Key.Uncommon:          return m_instance.Uncommon;
            case Key.Rare:              return m_instance.Rare;
            case Key.Epic:              return m_instance.Epic;
            case Key.Legendary:         return m_instance.Legendary;
            
            case Key.Easy:              return m_instance.Easy;
            case Key.Medium:            return m_instance.Medium;
            case Key.Hard:              return m_instance.Hard;

            // This branch is reached only by an integer cast to Key that matches none of its
            // names.
            default:
                Debug.LogError("Provided palete key [" + key + "] doesn't have a colour!");
                return Color.magenta;
            }
        }
        Debug.LogError("Palette:Create has not been called yet!");
        return Color.magenta;
    }

    public static string GetHexColourString(Key key) {
        // Throws NullReferenceException before Create has run, and IndexOutOfRangeException for a
        // value outside the enum.
        return m_instance.m_hexColours[(int)key];
    }

    /// <summary>
    /// Tiers are 1-based: tier 3 gives 10+2, which is Tier3Main. Values outside 1 to 5 are not
    /// checked and map to neighbouring keys; for example, tier 0 gives PlatinumKey.
    /// </summary>
    public static Key TierToMainTierKey(int tier) {
        return (Key)((int)Key.Tier1Main + (tier - 1));
    }

    /// <summary>
    /// Uses the same 1-based mapping: tier 1 gives Tier1Secondary (15) and tier 5 gives
    /// Tier5Secondary (19).
    /// </summary>
    public static Key TierToSecondaryTierKey(int tier) {
        return (Key)((int)Key.Tier1Secondary + (tier - 1));
    }
}
