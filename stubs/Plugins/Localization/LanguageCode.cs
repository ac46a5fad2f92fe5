// Stand-in for the LanguageCode enum of the M2H Localization package (third-party plug-in, not here):
// N is no language; the others are the languages of the game's localisation table.
public enum LanguageCode
{
    N,
    EN,
    FR,
    DE,
    IT,
    ES,
    ES_MX,
    PT_BR,
    JA,
    KO,
    RU,
    ZH_CN,
    ZH_TW
}
