// Stand-in for UnityEngine.Localization.Settings.IStartupLocaleSelector and SystemLocaleSelector (Localization): how the first locale is chosen, in one file.
using System.Globalization;

namespace UnityEngine.Localization.Settings
{
    public interface IStartupLocaleSelector
    {
        Locale GetStartupLocale(ILocalesProvider availableLocales);
    }

    public class SystemLocaleSelector : IStartupLocaleSelector
    {
        public Locale GetStartupLocale(ILocalesProvider availableLocales)
        {
            var culture = GetSystemCulture();
            return culture == null || string.IsNullOrEmpty(culture.Name) ? null : availableLocales.GetLocale(culture);
        }

        protected virtual CultureInfo GetSystemCulture() => CultureInfo.CurrentUICulture;
    }
}
