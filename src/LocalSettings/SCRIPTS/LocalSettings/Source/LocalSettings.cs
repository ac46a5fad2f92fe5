/*
 * Stores and reads typed settings in Unity's PlayerPrefs, scoping every key under a dotted prefix
 * built from the category names given to the constructor. Each type has a Try method that checks
 * PlayerPrefs.HasKey and reports whether the key existed, Get overloads that fall back to a
 * default when it does not, and a Set method. Bools and enums go through PlayerPrefs' int storage
 * and string lists through its string storage. Save calls PlayerPrefs.Save explicitly; none of the
 * Set or Delete methods call it.
 */
using System.Diagnostics;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A wrapper around PlayerPrefs for persistant data
/// </summary>
/// <example>
/// <!-- in C#: -->
/// LocalSettings settings = new LocalSettings("PlayerSettings", "Options");
/// bool dif = settings.GetBool("IsHard", true);
/// if(settings.TryGetString("PlayerName", out name))
/// {
///     // Load from file...
/// }
/// </example>
public class LocalSettings
{
    /// <summary>
    /// Prepended to every name to form the PlayerPrefs key; it ends with a dot so names attach
    /// directly.
    /// </summary>
    private string Prefix;

    public LocalSettings(params string[] category)
    {
        // Example: categories "PlayerSettings" and "Options" give "PlayerSettings.Options.", so
        // name "IsHard" maps to key "PlayerSettings.Options.IsHard".
        Prefix = ArrayExtensions.Join(category, ".") + ".";
    }

    //
    // Booleans
    //

    public bool GetBool(string name)
    {
        // An absent key reads as false.
        return GetBool(name, false);
    }

    public bool GetBool(string name, bool defaultValue)
    {
        bool value;
        if (!TryGetBool(name, out value))
        {
            value = defaultValue;
        }
        return value;
    }

    public bool TryGetBool(string name, out bool value)
    {
        string key = Prefix + name;
        // Checking HasKey first lets a missing key be told apart from a stored 0.
        if (!PlayerPrefs.HasKey(key))
        {
            value = false;
            return false;
        }
        int i = PlayerPrefs.GetInt(key);
        // Any nonzero stored int reads as true, not only the 1 that SetBool writes.
        value = i != 0;
        return true;
    }

    public void SetBool(string name, bool value)
    {
        string key = Prefix + name;
        // True is written as 1 and false as 0.
        int i = (value) ? 1 : 0;
        PlayerPrefs.SetInt(key, i);
    }

    //
    // Enums
    //

    public TEnum GetEnum<TEnum>(string name) where TEnum : struct
    {
        return GetEnum<TEnum>(name, default(TEnum));
    }

    public TEnum GetEnum<TEnum>(string name, TEnum defaultValue) where TEnum : struct
    {
        // The struct constraint admits any value type, so this assertion checks at runtime that
        // TEnum is an enum.
        Debug.Assert(typeof(System.Enum).IsAssignableFrom(typeof(TEnum)), "oops!");
        TEnum value = default(TEnum);
        if (!TryGetEnum(name, out value))
        {
            value = defaultValue;
        }
        return value;
    }

    public bool TryGetEnum<TEnum>(string name, out TEnum value) where TEnum : struct
    {
        string key = Prefix + name;
        if (!PlayerPrefs.HasKey(key))
        {
            value = default(TEnum);
            return false;
        }
        int i = PlayerPrefs.GetInt(key);
        // The stored int is handed to EnumUtils.GetValue to become a TEnum.
        value = EnumUtils.GetValue<TEnum>(i);
        return true;
    }

    public void SetEnum<TEnum>(string name, TEnum value) where TEnum : struct
    {
        Debug.Assert(typeof(System.Enum).IsAssignableFrom(typeof(TEnum)), "oops!");
        string key = Prefix + name;
        // Boxing then unboxing to int succeeds only when the enum's underlying type is int; other
        // underlying types throw InvalidCastException here.
        int i = (int)(object)value;
        PlayerPrefs.SetInt(key, i);
    }

    //
    // Floats
    //

    public float GetFloat(string name)
    {
        return GetFloat(name, 0);
    }

    public float GetFloat(string name, float defaultValue)
    {
        float value;
        if (!TryGetFloat(name, out value))
        {
            value = defaultValue;
        }
        return value;
    }

    public bool TryGetFloat(string name, out float value)
    {
        string key = Prefix + name;
        if (!PlayerPrefs.HasKey(key))
        {
            value = 0;
            return false;
        }
        value = PlayerPrefs.GetFloat(key);
        return true;
    }

    public void SetFloat(string name, float value)
    {
        string key = Prefix + name;
        PlayerPrefs.SetFloat(key, value);
    }

    //
    // Integers
    //

    public int GetInt(string name)
    {
        return GetInt(name, 0);
    }

    public int GetInt(string name, int defaultValue)
    {
        int value;
        if (!TryGetInt(name, out value))
        {
            value = defaultValue;
        }
        return value;
    }

    public bool TryGetInt(string name, out int value)
    {
        string key = Prefix + name;
        if (!PlayerPrefs.HasKey(key))
        {
            value = 0;
            return false;
        }
        value = PlayerPrefs.GetInt(key);
        return true;
    }

    public void SetInt(string name, int value)
    {
        string key = Prefix + name;
        PlayerPrefs.SetInt(key, value);
    }

    //
    // Strings
    //

    public string GetString(string name)
    {
        // Unlike the numeric getters, which default to 0, a missing string defaults to null.
        return GetString(name, null);
    }

    public string GetString(string name, string defaultValue)
    {
        string value;
        if (!TryGetString(name, out value))
        {
            value = defaultValue;
        }
        return value;
    }

    public bool TryGetString(string name, out string value)
    {
        string key = Prefix + name;
        if (!PlayerPrefs.HasKey(key))
        {
            value = null;
            return false;
        }
        value = PlayerPrefs.GetString(key);
        return true;
    }

    public void SetString(string name, string value)
    {
        string key = Prefix + name;
        PlayerPrefs.SetString(key, value);
    }

    //
    // StringLists
    //

    public List<string> GetStringList(string name, char separator = ',')
    {
        // A new empty list is made on each call, so a caller can change the returned default
        // without affecting later calls.
        return GetStringList(name, new List<string>(), separator);
    }

    public List<string> GetStringList(string name, List<string> defaultValue, char separator = ',')
    {
        List<string> value;
        if (!TryGetStringList(name, out value, separator))
        {
            value = defaultValue;
        }
        return value;
    }

    public bool TryGetStringList(string name, out List<string> value, char separator = ',')
    {
        string key = Prefix + name;
        if (!PlayerPrefs.HasKey(key))
        {
            value = null;
            return false;
        }
        string stored = PlayerPrefs.GetString(key);
        // An empty stored string gives an empty list rather than a list holding one empty item;
        // otherwise "a,b" split on ',' becomes the two items "a" and "b".
        List<string> stringList = string.IsNullOrEmpty(stored) ? new List<string>() : new List<string>(stored.Split(separator));
        value = stringList;

        return true;
    }

    public void SetStringList(string name, List<string> value, char separator = ',')
    {
        string key = Prefix + name  ;

        // A null list is stored as an empty string, so reading it back yields an empty list, not
        // null; the separator must match the one used when reading, and an item containing it
        // comes back as several items.
        PlayerPrefs.SetString(key, (value != null) ? value.Join(separator) : string.Empty);
    }

    //
    // ETC..
    //

    public void Delete(string name)
    {
        string key = Prefix + name;
        // Deleting a name that has no key does nothing.
        if (PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.DeleteKey(key);
        }
    }

    public void Save()
    {
        // Writes all modified PlayerPrefs to disk.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Calls to Info are compiled away unless the DEBUG_LOCAL_SETTINGS symbol is defined.
    /// </summary>
    [Conditional("DEBUG_LOCAL_SETTINGS")]
    void Info(string format, params object[] args)
    {
        UnityEngine.Debug.Log("[LocalSettings] " + StringExtensions.Args(format, args));
    }
}
