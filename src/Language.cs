using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public enum LanguageCode
{
    EN,
    DE
}

/// <summary>
/// The texts of one language, loaded on first use from the sheets that the LocalizationSettings
/// asset names, each read from Resources/Languages/[code]_[sheet].
/// </summary>
public static class Language
{
    private static Dictionary<string, string> strings;

    public static string Get(string key)
    {
        if (strings == null)
        {
            Load();
        }

        string value;
        if (strings.TryGetValue(key, out value))
        {
            return value;
        }

        Debug.LogError("There is no text for the key: [" + key + "]");
        return key;
    }

    private static void Load()
    {
        LocalizationSettings settings = (LocalizationSettings)Resources.Load("Languages/LocalizationSettings");

        // The system language is taken when it has a code, else the default code.
        LanguageCode language = LocalizationSettings.GetLanguageEnum(settings.defaultLangCode);
        if (settings.useSystemLanguagePerDefault && SystemLanguageCode() != null)
        {
            language = SystemLanguageCode().Value;
        }

        strings = new Dictionary<string, string>();
        foreach (string sheetTitle in settings.sheetTitles)
        {
            TextAsset sheet = Resources.Load("Languages/" + language + "_" + sheetTitle) as TextAsset;
            if (sheet == null)
            {
                Debug.LogError("There is no sheet: [" + language + "_" + sheetTitle + "]");
                continue;
            }

            // Read as plain text, so the entities are decoded once, by UnescapeXML.
            foreach (Match entry in Regex.Matches(sheet.text, "<string name=\"([^\"]*)\">(.*?)</string>", RegexOptions.Singleline))
            {
                strings[entry.Groups[1].Value] = entry.Groups[2].Value.UnescapeXML();
            }
        }
    }

    private static LanguageCode? SystemLanguageCode()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English: return LanguageCode.EN;
            case SystemLanguage.German: return LanguageCode.DE;
            default: return null;
        }
    }
}
