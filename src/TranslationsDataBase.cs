using System.IO;
using UnityEngine;

/// <summary>
/// Each language is a folder data/translations/&lt;code&gt;/ holding strings.ini: plain
/// "key = value" lines (';' or '#' start a comment), read with the config INI reader.
/// </summary>
public static class TranslationsDataBase
{
    public const string FallbackLanguage = "en";

    private static IniSectionAccessor strings;

    public static string CheckIfLangAvailable(SystemLanguage language)
    {
        string code = GetCode(language);
        if (code != null && Directory.Exists(PathUtils.GetPath("data/translations/" + code)))
        {
            return code;
        }

        return FallbackLanguage;
    }

    public static void SelectLanguage(string lang)
    {
        strings = IniDataAcessor.Load(PathUtils.GetPath("data/translations/" + lang + "/strings.ini")).GetSection(string.Empty);
    }

    /// <summary>
    /// The selected language's text; the system language (or the fallback) is selected on first
    /// use, and a missing key gives the key itself.
    /// </summary>
    internal static string Translate(string key)
    {
        if (strings == null)
        {
            SelectLanguage(CheckIfLangAvailable(Application.systemLanguage));
        }

        return string.IsNullOrEmpty(key) ? key : strings.GetString(key, key);
    }

    private static string GetCode(SystemLanguage language)
    {
        switch (language)
        {
            case SystemLanguage.English: return "en";
            case SystemLanguage.Russian: return "ru";
            case SystemLanguage.German: return "de";
            case SystemLanguage.French: return "fr";
            case SystemLanguage.Spanish: return "es";
            case SystemLanguage.Italian: return "it";
            default: return null;
        }
    }
}
