// Stand-in for the Language class of the M2H Localization package (third-party plug-in, not here): the
// texts of the language in use, sheet by sheet. A language is a folder Resources/Languages/<CODE>/ of
// sheets, each a JSON object of key to text; its assets are under Resources/Languages/Assets/<CODE>/.
// A key that no sheet holds comes back as itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class Language
{
    const string k_folder = "Languages";

    static LocalizationSettings s_settings;
    static LanguageCode s_current = LanguageCode.N;
    static LanguageCode s_loaded = LanguageCode.N;
    static readonly Dictionary<string, Hashtable> s_sheets = new Dictionary<string, Hashtable>();

    public static LocalizationSettings settings
    {
        get
        {
            if (s_settings == null)
            {
                s_settings = Resources.Load<LocalizationSettings>(k_folder + "/LocalizationSettings") ?? ScriptableObject.CreateInstance<LocalizationSettings>();
            }
            return s_settings;
        }
    }

    public static LanguageCode CurrentLanguage() { return s_current; }

    // The codes of the languages the game has.
    public static string[] GetLanguages()
    {
        List<string> languages = new List<string>();
        string folder = Path.Combine(Resources.Folder, k_folder);
        if (Directory.Exists(folder))
        {
            foreach (string dir in Directory.GetDirectories(folder))
            {
                if (LocalizationSettings.GetLanguageEnum(Path.GetFileName(dir)) != LanguageCode.N)
                {
                    languages.Add(Path.GetFileName(dir));
                }
            }
        }
        return languages.ToArray();
    }

    public static string LanguageCodeToString(LanguageCode code) { return code == LanguageCode.N ? "" : code.ToString(); }

    public static LanguageCode LanguageNameToCode(SystemLanguage name)
    {
        switch (name.ToString())
        {
            case "English": return LanguageCode.EN;
            case "French": return LanguageCode.FR;
            case "German": return LanguageCode.DE;
            case "Italian": return LanguageCode.IT;
            case "Spanish": return LanguageCode.ES;
            case "Portuguese": return LanguageCode.PT_BR;
            case "Japanese": return LanguageCode.JA;
            case "Korean": return LanguageCode.KO;
            case "Russian": return LanguageCode.RU;
            case "Chinese":
            case "ChineseSimplified": return LanguageCode.ZH_CN;
            case "ChineseTraditional": return LanguageCode.ZH_TW;
            default: return LanguageCode.N;
        }
    }

    public static string[] GetSheetNames() { return new List<string>(Sheets().Keys).ToArray(); }

    public static Hashtable GetSheetEntries(string sheetTitle)
    {
        Hashtable sheet;
        return Sheets().TryGetValue(sheetTitle, out sheet) ? sheet : new Hashtable();
    }

    public static bool KeyExists(string key)
    {
        foreach (Hashtable sheet in Sheets().Values)
        {
            if (sheet.ContainsKey(key))
            {
                return true;
            }
        }
        return false;
    }

    public static bool KeyExists(string key, string sheetTitle) { return GetSheetEntries(sheetTitle).ContainsKey(key); }

    public static string Get(string key)
    {
        foreach (Hashtable sheet in Sheets().Values)
        {
            if (sheet.ContainsKey(key))
            {
                return (string)sheet[key];
            }
        }
        return key;
    }

    public static string Get(string key, string sheetTitle)
    {
        Hashtable sheet = GetSheetEntries(sheetTitle);
        return sheet.ContainsKey(key) ? (string)sheet[key] : key;
    }

    public static UnityEngine.Object GetAsset(string name) { return Resources.Load(k_folder + "/Assets/" + InUse() + "/" + name); }

    // The language in use: the one chosen, else the default of the settings.
    static LanguageCode InUse()
    {
        return s_current != LanguageCode.N ? s_current : LocalizationSettings.GetLanguageEnum(settings.defaultLangCode);
    }

    static Dictionary<string, Hashtable> Sheets()
    {
        LanguageCode language = InUse();
        if (language != s_loaded)
        {
            s_sheets.Clear();
            s_loaded = language;
            string folder = Path.Combine(Resources.Folder, k_folder, language.ToString());
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*.json"))
                {
                    Hashtable sheet = new Hashtable();
                    foreach (JProperty entry in JObject.Parse(File.ReadAllText(file)).Properties())
                    {
                        sheet[entry.Name] = (string)entry.Value;
                    }
                    s_sheets[Path.GetFileNameWithoutExtension(file)] = sheet;
                }
            }
        }
        return s_sheets;
    }
}
