/*
 * Stores localization settings and maps a language code string to a LanguageCode, logging an error
 * and returning EN when none matches.
 */
using UnityEngine;

[System.Serializable]
public class LocalizationSettings : ScriptableObject
{
    public string[] sheetTitles;
    public bool useSystemLanguagePerDefault = true;
    /// <summary>
    /// EN, DE, FR, etc
    /// </summary>
    public string defaultLangCode = "EN";

    /// <param name="langCode">case insensitive</param>
    public static LanguageCode GetLanguageEnum(string langCode)
    {
        langCode = langCode.ToUpper();
        
        foreach (LanguageCode lang in System.Enum.GetValues(typeof(LanguageCode)))
        {
            // An enum value plus "" gives its member name, so "en" becomes "EN" and matches
            // LanguageCode.EN.
            if (lang + "" == langCode)
                return lang;
        }

        Debug.LogError("ERORR: There is no language: [" + langCode + "]");
        
        return LanguageCode.EN;
    }
}
