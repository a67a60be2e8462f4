// Stand-in for UnityEngine.Localization.Settings.ILocalesProvider (Localization): the available locales.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Localization.Settings
{
    public interface ILocalesProvider
    {
        List<Locale> Locales { get; }
        Locale GetLocale(LocaleIdentifier id);
        void AddLocale(Locale locale);
        bool RemoveLocale(Locale locale);
    }
}
