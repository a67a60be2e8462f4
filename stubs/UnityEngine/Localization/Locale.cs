// Stand-in for UnityEngine.Localization.Locale (Localization): a language asset with its identifier and name.
using System.Globalization;

namespace UnityEngine.Localization
{
    public class Locale : ScriptableObject
    {
        [SerializeField] private LocaleIdentifier m_Identifier;
        [SerializeField] private string m_LocaleName;
        [SerializeField] private ushort m_SortOrder = 10000;

        public LocaleIdentifier Identifier { get => m_Identifier; set => m_Identifier = value; }
        public string LocaleName { get => !string.IsNullOrEmpty(m_LocaleName) ? m_LocaleName : name; set => m_LocaleName = value; }
        public ushort SortOrder { get => m_SortOrder; set => m_SortOrder = value; }
        public virtual CultureInfo Formatter => Identifier.CultureInfo ?? CultureInfo.InvariantCulture;

        public static Locale CreateLocale(string code) => CreateLocale(new LocaleIdentifier(code));
        public static Locale CreateLocale(SystemLanguage language) => CreateLocale(new LocaleIdentifier(language));
        public static Locale CreateLocale(CultureInfo cultureInfo) => CreateLocale(new LocaleIdentifier(cultureInfo));

        public static Locale CreateLocale(LocaleIdentifier identifier)
        {
            var locale = CreateInstance<Locale>();
            locale.m_Identifier = identifier;
            locale.name = identifier.CultureInfo != null ? $"{identifier.CultureInfo.EnglishName} ({identifier.Code})" : identifier.Code;
            return locale;
        }

        public override string ToString() => LocaleName;
    }
}
