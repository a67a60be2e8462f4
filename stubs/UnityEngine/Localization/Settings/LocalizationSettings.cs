// Stand-in for UnityEngine.Localization.Settings.LocalizationSettings (Localization): the selected and project locales, the available locales, the string and asset databases; SelectedLocaleChanged when the locale changes.
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.Localization.Settings
{
    public class LocalizationSettings : ScriptableObject
    {
        private static LocalizationSettings s_Instance;
        private readonly List<IStartupLocaleSelector> m_StartupSelectors = new List<IStartupLocaleSelector>();
        private ILocalesProvider m_AvailableLocales = new LocalesProvider();
        private LocalizedStringDatabase m_StringDatabase = new LocalizedStringDatabase();
        private LocalizedAssetDatabase m_AssetDatabase = new LocalizedAssetDatabase();
        private Locale m_SelectedLocale, m_ProjectLocale;
        private event Action<Locale> m_SelectedLocaleChanged;

        public static LocalizationSettings Instance
        {
            get => s_Instance ??= CreateInstance<LocalizationSettings>();
            set => s_Instance = value;
        }

        /// <summary>
        /// These are fixed to true because this stub creates its settings on demand; Unity reports
        /// whether a settings asset exists and whether initialization has finished.
        /// </summary>
        public static bool HasSettings => true;
        public static bool InitializationOperationIsDone => true;
        public static ILocalesProvider AvailableLocales { get => Instance.m_AvailableLocales; set => Instance.m_AvailableLocales = value; }
        public static LocalizedStringDatabase StringDatabase { get => Instance.m_StringDatabase; set => Instance.m_StringDatabase = value; }
        public static LocalizedAssetDatabase AssetDatabase { get => Instance.m_AssetDatabase; set => Instance.m_AssetDatabase = value; }
        public static List<IStartupLocaleSelector> StartupLocaleSelectors => Instance.m_StartupSelectors;

        public static event Action<Locale> SelectedLocaleChanged
        {
            add => Instance.m_SelectedLocaleChanged += value;
            remove => Instance.m_SelectedLocaleChanged -= value;
        }

        public static Locale ProjectLocale
        {
            get
            {
                var i = Instance;
                if (i.m_ProjectLocale == null && i.m_AvailableLocales.Locales.Count > 0) i.m_ProjectLocale = i.m_AvailableLocales.Locales[0];
                return i.m_ProjectLocale;
            }
            set => Instance.m_ProjectLocale = value;
        }

        public static Locale SelectedLocale
        {
            get
            {
                var i = Instance;
                if (i.m_SelectedLocale == null)
                {
                    foreach (var selector in i.m_StartupSelectors)
                        if ((i.m_SelectedLocale = selector.GetStartupLocale(i.m_AvailableLocales)) != null) break;
                    if (i.m_SelectedLocale == null) i.m_SelectedLocale = ProjectLocale;
                }
                return i.m_SelectedLocale;
            }
            set
            {
                var i = Instance;
                if (i.m_SelectedLocale == value) return;
                i.m_SelectedLocale = value;
                i.m_SelectedLocaleChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// Both handles are already complete when returned; Unity runs initialization and startup
        /// locale selection asynchronously.
        /// </summary>
        public static AsyncOperationHandle<LocalizationSettings> InitializationOperation => Completed(Instance);
        public static AsyncOperationHandle<Locale> SelectedLocaleAsync => Completed(SelectedLocale);

        internal static AsyncOperationHandle<T> Completed<T>(T value)
        {
            var op = new AddressableOperation();
            op.Finish(value, null);
            return new AsyncOperationHandle<T>(op);
        }

        public Locale GetSelectedLocale() => SelectedLocale;
        public void SetSelectedLocale(Locale locale) => SelectedLocale = locale;

        // Player-side registration: adds a string to a table (for one locale, or for every locale when localeCode is null).
        public static void RegisterString(string tableCollectionName, string key, string value, string localeCode = null) =>
            StringDatabase.AddEntry(tableCollectionName, key, value, localeCode);
    }
}
