// Stand-in for UnityEngine.Localization.Settings.LocalesProvider (Localization): the locale list the player registers; a lookup by code also accepts the parent language ("en-US" finds "en").
using System;
using System.Collections.Generic;

namespace UnityEngine.Localization.Settings
{
    [Serializable]
    public class LocalesProvider : ILocalesProvider
    {
        private readonly List<Locale> m_Locales = new List<Locale>();
        public List<Locale> Locales => m_Locales;

        public Locale GetLocale(LocaleIdentifier id)
        {
            var found = m_Locales.Find(l => l != null && l.Identifier == id);
            var culture = id.CultureInfo;
            while (found == null && culture != null && !string.IsNullOrEmpty(culture.Name))
            {
                culture = culture.Parent;
                var parent = culture.Name;
                found = m_Locales.Find(l => l != null && string.Equals(l.Identifier.Code, parent, StringComparison.OrdinalIgnoreCase));
            }
            return found;
        }

        public Locale GetLocale(string code) => GetLocale(new LocaleIdentifier(code));
        public Locale GetLocale(SystemLanguage systemLanguage) => GetLocale(new LocaleIdentifier(systemLanguage));

        public void AddLocale(Locale locale)
        {
            if (locale == null || GetLocale(locale.Identifier) == locale) return;
            m_Locales.Add(locale);
        }

        public bool RemoveLocale(Locale locale) => m_Locales.Remove(locale);
    }
}
