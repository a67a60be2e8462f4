/*
 * Switches the game language. The public SetLocale overloads turn a SystemLanguage or a code into
 * a LocaleIdentifier and look it up among the available locales. When no match is found, they fall
 * back to the project locale. The chosen locale is then applied to both the Localization package
 * and the Dialogue System, so the two share one language code.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using LocaleIdentifier = UnityEngine.Localization.LocaleIdentifier;

namespace TalviNex
{
    using UnityEngine;

    public static class LocaleManager
    {
        public static void SetLocale(SystemLanguage language)
        {
            SetLocale(new LocaleIdentifier(language));
        }

        public static void SetLocale(string code)
        {
            SetLocale(new LocaleIdentifier(code));
        }
        
        /// <summary>
        /// 레거시 시스템에서 실제 언어 변경을 하기 전 로캘 설정
        /// </summary>
        private static void SetLocale(LocaleIdentifier localeId)
        {
            var localeCode = localeId.Code;
            var foundLocale = LocalizationSettings.AvailableLocales.GetLocale(localeId);
            if (foundLocale == null)
            {
                // For example, a code with no matching locale is replaced by the project locale's
                // code, and a warning naming both codes is logged.
                foundLocale = LocalizationSettings.ProjectLocale;
                Debug.LogWarning($"[현지화] '{localeCode}'는 없는 언어 코드 입니다. '{foundLocale.Identifier.Code}'으로 대체됩니다.");
            }

            SetLocale(foundLocale);
        }

        /// <summary>
        /// 레거시 시스템에서 실제 언어 변경을 하기 전 로캘 설정
        /// </summary>
        private static void SetLocale(Locale locale)
        {
            if (locale == null) return;

            // The package is updated before the Dialogue System, and both get the same
            // Identifier.Code string.
            SetLocaleForLocalizationPackage(locale);
            SetLocaleForDialogueSystem(locale.Identifier.Code);
            
            Debug.Log($"[현지화] 게임 언어가 '{locale.Identifier.Code}'으로 설정되었습니다.");
        }        

        internal static void SetLocaleForLocalizationPackage(Locale locale)
        {
            LocalizationSettings.SelectedLocale = locale;
        }
        
        internal static void SetLocaleForDialogueSystem(string code)
        {
            DialogueManager.SetLanguage(code);
        }

        /// <summary>
        /// A property despite its Get prefix; each access reads the currently selected locale.
        /// </summary>
        public static Locale GetCurrentLocale => LocalizationSettings.SelectedLocale;
    }
}
