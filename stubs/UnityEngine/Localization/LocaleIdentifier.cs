// Stand-in for UnityEngine.Localization.LocaleIdentifier (Localization): a locale code such as "en" or "ko".
using System;
using System.Globalization;

namespace UnityEngine.Localization
{
    [Serializable]
    public struct LocaleIdentifier : IEquatable<LocaleIdentifier>, IComparable<LocaleIdentifier>
    {
        [SerializeField] private string m_Code;

        public LocaleIdentifier(string code) { m_Code = code; }
        public LocaleIdentifier(CultureInfo culture) { m_Code = culture?.Name; }
        public LocaleIdentifier(SystemLanguage systemLanguage) { m_Code = CodeOf(systemLanguage); }

        public string Code => m_Code;
        public CultureInfo CultureInfo
        {
            get { try { return string.IsNullOrEmpty(m_Code) ? null : CultureInfo.GetCultureInfo(m_Code); } catch (CultureNotFoundException) { return null; } }
        }

        internal static string CodeOf(SystemLanguage language) => language switch
        {
            SystemLanguage.ChineseSimplified => "zh-Hans", SystemLanguage.ChineseTraditional => "zh-Hant", SystemLanguage.Chinese => "zh",
            SystemLanguage.SerboCroatian => "sh", SystemLanguage.Unknown => "", SystemLanguage.Norwegian => "no", SystemLanguage.Faroese => "fo",
            _ => Array.Find(CultureInfo.GetCultures(CultureTypes.NeutralCultures), c => c.EnglishName == language.ToString())?.Name ?? "",
        };

        public static implicit operator LocaleIdentifier(string code) => new LocaleIdentifier(code);
        public static implicit operator LocaleIdentifier(CultureInfo culture) => new LocaleIdentifier(culture);
        public static implicit operator LocaleIdentifier(SystemLanguage systemLanguage) => new LocaleIdentifier(systemLanguage);
        public bool Equals(LocaleIdentifier other) => string.Equals(m_Code ?? "", other.m_Code ?? "", StringComparison.OrdinalIgnoreCase);
        public override bool Equals(object obj) => obj is LocaleIdentifier l && Equals(l);
        public override int GetHashCode() => (m_Code ?? "").ToLowerInvariant().GetHashCode();
        public int CompareTo(LocaleIdentifier other) => string.Compare(CultureInfo?.EnglishName ?? m_Code, other.CultureInfo?.EnglishName ?? other.m_Code, StringComparison.Ordinal);
        public static bool operator ==(LocaleIdentifier l1, LocaleIdentifier l2) => l1.Equals(l2);
        public static bool operator !=(LocaleIdentifier l1, LocaleIdentifier l2) => !l1.Equals(l2);
        public override string ToString() => $"{(CultureInfo != null ? CultureInfo.EnglishName : "Custom")}({m_Code})";
    }
}
