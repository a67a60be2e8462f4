// Stand-in for UnityEngine.Localization.SmartFormat.Smart (Localization SmartFormat): the default formatter.
namespace UnityEngine.Localization.SmartFormat
{
    public static class Smart
    {
        public static SmartFormatter Default { get; set; } = new SmartFormatter();
        public static string Format(string format, params object[] args) => Default.Format(format, args);
        public static string Format(System.IFormatProvider provider, string format, params object[] args) => Default.Format(provider, format, args);
    }
}
