// Stand-in for the LocalizationSettings of the M2H Localization package (third-party plug-in, not here):
// the settings asset (Resources/Languages/LocalizationSettings.json where the game ships one) and the
// parsing of language codes ("EN", "PT_BR") against the languages that are there.
using System;
using UnityEngine;

public class LocalizationSettings : ScriptableObject
{
    public bool useSystemLanguagePerDefault = true;
    public string defaultLangCode = "EN";

    public static LanguageCode GetLanguageEnum(string langCode)
    {
        LanguageCode code;
        return Enum.TryParse(langCode, true, out code) ? code : LanguageCode.N;
    }

    // The language with that country, if the game has it; else, when asked, any country of the language.
    public static LanguageCode GetLanguageEnumIfAvailable(string language, string country, bool anyCountry = false)
    {
        string wanted = string.IsNullOrEmpty(country) ? language : language + "_" + country;
        foreach (string available in Language.GetLanguages())
        {
            if (string.Equals(available, wanted, StringComparison.OrdinalIgnoreCase))
            {
                return GetLanguageEnum(available);
            }
        }
        if (anyCountry)
        {
            foreach (string available in Language.GetLanguages())
            {
                if (available.Split('_')[0].Equals(language, StringComparison.OrdinalIgnoreCase))
                {
                    return GetLanguageEnum(available);
                }
            }
        }
        return LanguageCode.N;
    }
}
