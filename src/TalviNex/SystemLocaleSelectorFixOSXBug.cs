using System.Globalization;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex
{
    /// <summary>
    /// Selects the <see cref="LocalizationSettings.SelectedLocale"/> to <see cref="Locale"/> that best fits <see cref="CultureInfo.CurrentUICulture"/>.
    /// </summary>
    /// <remarks>Added to override some OSXBug</remarks>
    public class SystemLocaleSelectorFixOSXBug : SystemLocaleSelector
    {
        /// <summary>
        /// Returns the UI culture rather than the base class's culture, so the chosen locale
        /// follows the display language.
        /// </summary>
        protected override CultureInfo GetSystemCulture()
        {
            return CultureInfo.CurrentUICulture;
        }
    }
}
