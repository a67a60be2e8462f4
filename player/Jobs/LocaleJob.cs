// Choose the game language. At start the saved choice ("SelectedLanguageCode") picks the locale, else the
// system language; SetLocale switches the localized text and the dialogue language together (an unknown code falls
// back to the project locale), and a text with per-locale settings restyles itself on each switch, its font and font
// material swapped per locale.
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    /// <summary>
    /// Sets up three locales, each with its own text settings, font and font material for one
    /// label, then prints the resulting state after a series of locale switches.
    /// </summary>
    public static class LocaleJob
    {
        public static TextMeshProUGUI Label;

        /// <summary>
        /// A null savedCode deletes the saved key, so the startup selectors fall through to the
        /// system language; any other value is stored as the saved choice.
        /// </summary>
        public static void Setup(string savedCode)
        {
            Boot.Start(null, null);
            // A new settings instance on every call, so a second Setup starts with empty locale
            // and selector lists.
            LocalizationSettings.Instance = ScriptableObject.CreateInstance<LocalizationSettings>();
            foreach (var code in new[] { "en", "ko", "ja" }) LocalizationSettings.AvailableLocales.AddLocale(Locale.CreateLocale(code));
            // The saved-choice selector is added before the system-language one, so a saved code
            // is consulted first.
            LocalizationSettings.StartupLocaleSelectors.Add(new PlayerPrefsLocaleSelector());
            LocalizationSettings.StartupLocaleSelectors.Add(new SystemLocaleSelectorFixOSXBug());
            // The UI culture is set to Korean, which gives the system-language selector a known
            // value to pick.
            CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("ko-KR");
            if (savedCode == null) PlayerPrefs.DeleteKey("SelectedLanguageCode");
            else PlayerPrefs.SetString("SelectedLanguageCode", savedCode);
            var assets = LocalizationSettings.AssetDatabase;
            // Each locale's Body entry sets different fields: en a fixed size of 30 and white, ko
            // auto-sizing from 18 to 26 and black, ja a size of 24 with centre alignment and no
            // font colour, so the printed size, colour and alignment show which entry was applied.
            assets.AddAsset("TextSettings", "Body", Rows.Asset<TextSettingAsset>("Body_en", "FontSize", 30f, "FontColor", Color.white), "en");
            assets.AddAsset("TextSettings", "Body", Rows.Asset<TextSettingAsset>("Body_ko", "AutoSizing", true, "MinFontSize", 18f, "MaxFontSize", 26f, "FontColor", Color.black), "ko");
            assets.AddAsset("TextSettings", "Body", Rows.Asset<TextSettingAsset>("Body_ja", "FontSize", 24f, "UseFontColor", false, "UseAlignment", true, "Alignment", TextAlignmentOptions.Center), "ja");
            var go = new GameObject("Label");
            // Kept inactive until all three localize events are wired, so their first update finds
            // the listeners in place.
            go.SetActive(false);
            Label = go.AddComponent<TextMeshProUGUI>();
            var settings = go.AddComponent<LocalizeTextSettingEvent>();
            settings.AssetReference = new LocalizedAsset<TextSettingAsset> { TableReference = "TextSettings", TableEntryReference = "Body" };
            // The setting event hands each loaded asset to its own SetTextSetting, which restyles
            // the label.
            settings.OnUpdateAsset.AddListener(settings.SetTextSetting);
            foreach (var code in new[] { "en", "ko", "ja" })
            {
                var font = Rows.Asset<TMP_FontAsset>("Font_" + code);
                assets.AddAsset("Fonts", "Body", font, code);
                // Only the names of these materials are read back, in State, to show which
                // locale's material reached the label.
                assets.AddAsset("Fonts", "BodyMaterial", new Material((Shader)null) { name = "FontMaterial_" + code }, code);
            }
            var fontEvent = go.AddComponent<LocalizeFontAssetEvent>();
            fontEvent.AssetReference = new LocalizedAsset<TMP_FontAsset> { TableReference = "Fonts", TableEntryReference = "Body" };
            // Persistent listeners bound by member name: the loaded font goes to Label.font and
            // the material to Label.fontSharedMaterial.
            fontEvent.OnUpdateAsset.AddPersistentListener(Label, "font");
            var materialEvent = go.AddComponent<LocalizeFontMaterialEvent>();
            materialEvent.AssetReference = new LocalizedAsset<Material> { TableReference = "Fonts", TableEntryReference = "BodyMaterial" };
            materialEvent.OnUpdateAsset.AddPersistentListener(Label, "fontSharedMaterial");
            go.AddComponent<DialogueSystemLocaleInitializer>();
            go.SetActive(true);
            // One frame runs so the startup locale is chosen and the label's events fire before
            // Run reads the state.
            PlayerLoopRunner.Frame();
        }

        /// <summary>
        /// Reports the selected locale, the dialogue language and the label's applied settings;
        /// font and material print "none" while they are unset.
        /// </summary>
        static string State() => $"locale {LocalizationSettings.SelectedLocale.Identifier.Code}, dialogue {PixelCrushers.TextTable.currentLanguage}; text size {Label.fontSize} auto {Label.enableAutoSizing} ({Label.fontSizeMin}-{Label.fontSizeMax}), colour {Label.color}, alignment {Label.alignment}, font {(Label.font ? Label.font.name : "none")} ({(Label.fontSharedMaterial ? Label.fontSharedMaterial.name : "none")})";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            // With no argument, "ja" is saved, so the first line shows the saved choice winning
            // over the Korean system language.
            Setup(args.Length > 0 ? args[0] : "ja");
            output.WriteLine($"at start (saved '{PlayerPrefs.GetString("SelectedLanguageCode")}'): {State()}");
            LocaleManager.SetLocale("ko");
            output.WriteLine($"SetLocale(\"ko\"): {State()}");
            LocaleManager.SetLocale(SystemLanguage.English);
            output.WriteLine($"SetLocale(English): {State()}");
            // The locale is switched to ko first, so the unavailable "fr" that follows shows up as
            // a change away from ko to the fallback.
            LocaleManager.SetLocale("ko");
            LocaleManager.SetLocale("fr");
            output.WriteLine($"SetLocale(\"fr\"), not available: {State()}");
            // A second setup with nothing saved leaves the choice to the Korean system culture.
            Setup(null);
            output.WriteLine($"nothing saved, system language Korean: {State()}");
            return 0;
        }
    }
}
