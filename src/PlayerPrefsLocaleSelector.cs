/*
 * Chooses the startup locale from a language code saved in PlayerPrefs, and returns null when no
 * code is saved. If the --use-system-lang command-line argument is present, the saved code is
 * erased first, so that run gets null.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

public class PlayerPrefsLocaleSelector : IStartupLocaleSelector
{
    private string _key = "SelectedLanguageCode";

    public Locale GetStartupLocale(ILocalesProvider availableLocales)
    {
        Locale result = null;
        // Array.IndexOf returns -1 when the flag is absent. Save writes the deletion at once, so
        // later runs without the flag also find no saved code.
        if (Array.IndexOf(Environment.GetCommandLineArgs(), "--use-system-lang") != -1)
        {
            PlayerPrefs.DeleteKey(_key);
            PlayerPrefs.Save();
            Debug.Log($"[LocaleSelector:{nameof(PlayerPrefsLocaleSelector)}] 실행 인자에 --use-system-lang 가 있어 저장 된 옵션을 지움");            
        }        

        result = GetLocaleBySavedPrefs(availableLocales);
        Debug.Log($"[LocaleSelector:{nameof(PlayerPrefsLocaleSelector)}] {result?.LocaleName ?? "N/A"}");
        return result;
    }

    private Locale GetLocaleBySavedPrefs(ILocalesProvider availableLocales)
    {
        if (!PlayerPrefs.HasKey(_key))      
            return null;

        var savedCode = PlayerPrefs.GetString(_key);
        // GetCultureInfo throws CultureNotFoundException for an unrecognised saved code.
        var savedLocale = CultureInfo.GetCultureInfo(savedCode);
        return availableLocales.GetLocale(savedLocale);
    }
}
