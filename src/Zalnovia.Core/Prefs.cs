using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class Prefs : IEnumerable<KeyValuePair<string, object>>
{
    public static bool m_blockAutoSave = false;

    string m_sFilename;
    Dictionary<string, object> m_dict;
    bool m_dirty;
    bool m_autoSave;
    const string k_salt = "SALT_PLACEHOLDER";   // NOTE: this will need to remain in some limited form

    // Save all in array with inline key, 32-bit check, type, and value start
    // EG: SOMEKEY=71193B3A,iSOMEVALUE

    public Prefs(string sPrefsName, bool bSaveEverySet = true)
    {
        m_sFilename = Path.Combine(HutchCore.GetGameStorageDirectory(), sPrefsName + ".dat");

        m_dirty = false;
        m_autoSave = bSaveEverySet;

        // Initial dict needs to be created
        m_dict = new Dictionary<string, object>();

        // Now load in saved state (and sets m_dict)
        Load();
    }

    private static uint ComputeCheckValue(string key, object val)
    {
        // Generate String Check Value from Key + Value + HDID + Salt
        // There is nothing wrong to Send/Store key+hdid pairs -
        //      they can be proven correct and become trusted values
        string s = key + val + HutchCore.DeviceIdentifier() + k_salt;
        return FNV1aHash32(s);

        // NOTE: this algo is semi-trivial and can be calculated backwards
        //      to generate various key+value combos giving the same hash
        // It CANNOT be used to recover the original, but could be used
        //      to cycle through realistic values given a guess of the key name
    }

    public static uint FNV1aHash32(string s)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(s);
        uint hash = 2166136261;
        for (int i = 0; i < bytes.Length; ++i)
        {
            hash ^= bytes[i];
            hash *= 16777619;
        }
        return hash;
    }

    private static char GetTypeCode(Type type)
    {
        if (type == typeof(int)) return 'i';
        if (type == typeof(float)) return 'f';
        if (type == typeof(string)) return 's';
        if (type == typeof(bool)) return 'b';
        return 'x';     // no type
    }

    // Accessors
    public bool Dirty { get { return m_dirty; } }
    public DateTime LastWriteAccessUTC { get { return File.GetLastWriteTime(m_sFilename).ToUniversalTime(); } }

    // Copy other and use those values instead (AutoSave behaviour?)
    public void Copy(Prefs other)
    {
        m_dict = other.ToDictionary(x => x.Key, x => x.Value);
        m_dirty = true;

        // Obey AutoSave
        if (m_autoSave)
            Save();
    }

    // Internal Interface
    private void SetValue<T>(string key, T val)
    {
        if (m_dict.ContainsKey(key))
            m_dict[key] = val;
        else
            m_dict.Add(key, val);   // throws exception if key exists
        m_dirty = true;

        if(m_autoSave)
            Save();
    }

    private T GetValue<T>(string key, T def)
    {
        if (m_dict.ContainsKey(key))
            return (T)m_dict[key];
        else
            return def; // Missing keys return provided def
    }

    // Accessors
    public int GetInt(string key, int def = 0) { return GetValue(key, def); }
    public bool GetBool(string key, bool def = false) { return GetValue(key, def); }
    public float GetFloat(string key, float def = 0f) { return GetValue(key, def); }
    public string GetString(string key, string def = "") { return GetValue(key, def); }

    public void SetInt(string key, int val) { SetValue(key, val); }
    public void SetBool(string key, bool val) { SetValue(key, val); }
    public void SetFloat(string key, float val) { SetValue(key, val); }
    public void SetString(string key, string val) { SetValue(key, val ?? ""); }

    public bool HasKey(string key)
    {
        return m_dict.ContainsKey(key);
    }

    public void DeleteKey(string key)
    {
        m_dict.Remove(key);
        m_dirty = true;
    }

    // Do write data out
    public void Save(bool force = false)
    {
        // [Optionally] block outstanding writes
        if (m_blockAutoSave && !force)
            return;

        using (StreamWriter sw = new StreamWriter(m_sFilename))
        {
            // Count, then key, value pairs on new lines
            sw.WriteLine(m_dict.Count);

            foreach (KeyValuePair<string, object> kvp in m_dict)
            {
                uint check = ComputeCheckValue(kvp.Key, kvp.Value);
                sw.WriteLine("{0}={1:X8},{2}{3}", kvp.Key, check, GetTypeCode(kvp.Value.GetType()), kvp.Value);
            }

            sw.Close();
        }

        m_dirty = false;
    }

    // Reload and replace current
    public void Load()
    {
        if (!File.Exists(m_sFilename))
        { // Exists Check prevents FileNotFound Exceptions (making debugging easier)
            HutchCore.Log("Prefs: database '" + Path.GetFileName(m_sFilename) + "' does not yet exist so nothing to load.");
            m_dict.Clear();
            m_dirty = false;
            return;
        }

        try
        {
            using (StreamReader sr = File.OpenText(m_sFilename))
            {
                // Get count
                String input = sr.ReadLine();
                int cnt = Int32.Parse(input);
                if (cnt < 0)
                    throw new Exception("Invalid count");

                m_dict.Clear();

                // Read in and parse each pair
                for (int i = 0; i < cnt; ++i)
                {
                    input = sr.ReadLine();

                    int splitIdx = input.IndexOf('=');
                    if (splitIdx <= 0)
                        throw new Exception("Invalid pair format");

                    int typeIdx = input.IndexOf(',', splitIdx + 1);
                    if ((typeIdx != splitIdx + 9) || (typeIdx == input.Length - 1))
                        throw new Exception("Invalid pair format");

                    // Extract smaller pieces
                    string key = input.Substring(0, splitIdx);
                    string checkstr = input.Substring(splitIdx + 1, 8);
                    char typecode = input[typeIdx + 1];
                    string valstr = input.Substring(typeIdx + 2);

                    // Hex string to uint32
                    uint check = Convert.ToUInt32(checkstr, 16);
                    if (ComputeCheckValue(key, valstr) != check)
                        throw new Exception("Check value error");

                    // Handle different types
                    switch (typecode)
                    {
                        case 'i':
                            m_dict.Add(key, Int32.Parse(valstr));
                            break;

                        case 'f':
                            m_dict.Add(key, float.Parse(valstr));
                            break;

                        case 's':
                            m_dict.Add(key, valstr);
                            break;

                        case 'b':
                            m_dict.Add(key, bool.Parse(valstr));
                            break;

                        default:
                            throw new Exception("Invalid type code");
                    }
                }
                sr.Close();

                // Success
                HutchCore.Log("Prefs: successfully loaded prefs database '" + Path.GetFileName(m_sFilename) + "' with " + m_dict.Count + " entries.");
            }
        }
        catch (Exception ex)
        {   // Probably parse error
            HutchCore.Log("Prefs: '" + Path.GetFileName(m_sFilename) + "' parse error! " + ex.Message);
            // Make a new dict after any parse errors!
            m_dict.Clear();
        }

        m_dirty = false;
    }

    // Utility

    public override String ToString()
    {
        var sb = new StringBuilder(m_dict.Count * 32);

        // Count, then key, value pairs on new lines
        sb.Append(m_dict.Count);
        sb.AppendLine();

        foreach (KeyValuePair<string, object> kvp in m_dict)
        {
            uint check = ComputeCheckValue(kvp.Key, kvp.Value);
            sb.AppendFormat("{0}={1},{2}{3}", kvp.Key, check.ToString("X").PadLeft(8, '0'), GetTypeCode(kvp.Value.GetType()), kvp.Value);
            sb.AppendLine();
        }

        return sb.ToString();
    }

    // Utility
    public int Count { get { return m_dict.Count; } }

    public void Clear()
    {
        m_dict.Clear();
        Save();
    }

    // Enumerator
    public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
    {
        return m_dict.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
