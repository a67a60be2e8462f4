// Stand-in for UnityEngine.Localization.SmartFormat.SmartFormatter (Localization SmartFormat): a small formatter for {0}, {name}, {a.b} selectors (arguments, local variables, members), IFormattable formats, and the plural/choose/cond/list formatters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.Localization.SmartFormat.Core.Extensions;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

namespace UnityEngine.Localization.SmartFormat
{
    public class SmartFormatter
    {
        private static readonly Regex s_Formatter = new Regex(@"^([A-Za-z]+)(?:\(([^)]*)\))?:(.*)$", RegexOptions.Singleline);

        private sealed class SelectorInfo : ISelectorInfo
        {
            public string SelectorText { get; set; }
            public int SelectorIndex { get; set; }
            public string SelectorOperator { get; set; } = ".";
            public object CurrentValue { get; set; }
            public object Result { get; set; }
        }

        public event EventHandler<FormattingErrorEventArgs> OnFormattingFailure;

        public string Format(string format, params object[] args) => FormatWith(format, args, null, null);
        public string Format(IFormatProvider provider, string format, params object[] args) => FormatWith(format, args, null, provider);

        internal string FormatWith(string format, IList<object> args, LocalizedString locals, IFormatProvider provider) =>
            FormatText(format ?? string.Empty, args ?? Array.Empty<object>(), locals, provider ?? CultureInfo.InvariantCulture, null, false);

        private string FormatText(string text, IList<object> args, LocalizedString locals, IFormatProvider provider, object current, bool hasCurrent)
        {
            var sb = new StringBuilder();
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (c == '\\' && i + 1 < text.Length && (text[i + 1] == '{' || text[i + 1] == '}')) { sb.Append(text[++i]); continue; }
                if ((c == '{' || c == '}') && i + 1 < text.Length && text[i + 1] == c) { sb.Append(c); i++; continue; }
                if (c != '{') { sb.Append(c); continue; }
                int depth = 1, j = i + 1;
                for (; j < text.Length && depth > 0; j++) { if (text[j] == '{') depth++; else if (text[j] == '}') depth--; }
                if (depth != 0) { sb.Append(text, i, text.Length - i); break; }
                var inner = text.Substring(i + 1, j - i - 2);
                sb.Append(FormatPlaceholder(inner, i, args, locals, provider, current, hasCurrent));
                i = j - 1;
            }
            return sb.ToString();
        }

        private string FormatPlaceholder(string inner, int index, IList<object> args, LocalizedString locals, IFormatProvider provider, object current, bool hasCurrent)
        {
            var colon = inner.IndexOf(':');
            var selector = colon < 0 ? inner : inner.Substring(0, colon);
            var format = colon < 0 ? null : inner.Substring(colon + 1);
            if (!TryEvaluate(selector.Trim(), args, locals, current, hasCurrent, out var value))
            {
                OnFormattingFailure?.Invoke(this, new FormattingErrorEventArgs("{" + inner + "}", index, false));
                return "{" + inner + "}";
            }
            if (format == null) return ToText(value, null, provider);
            var m = s_Formatter.Match(format);
            if (m.Success)
            {
                var options = SplitOptions(m.Groups[3].Value);
                var chosen = Choose(m.Groups[1].Value.ToLowerInvariant(), m.Groups[2].Value, options, value, args, locals, provider, out var handled);
                if (handled) return chosen;
            }
            if (format.Contains('{')) return FormatText(format, args, locals, provider, value, true);
            return ToText(value, format, provider);
        }

        private string Choose(string name, string parameters, List<string> options, object value, IList<object> args, LocalizedString locals, IFormatProvider provider, out bool handled)
        {
            handled = true;
            int pick;
            switch (name)
            {
                case "plural": case "p":
                    var n = ToDecimal(value);
                    // The plural choice here ignores culture: with two options it picks by n == 1,
                    // and with three by 0, 1 or other, whereas Unity picks by the plural rules of
                    // the culture.
                    pick = options.Count == 1 ? 0 : options.Count == 2 ? (n == 1 ? 0 : 1) : (n == 0 ? 0 : n == 1 ? 1 : 2);
                    break;
                case "choose": case "c":
                    var choices = parameters.Split('|');
                    pick = Array.FindIndex(choices, x => string.Equals(x, Convert.ToString(value, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase));
                    if (pick < 0) pick = options.Count > choices.Length ? options.Count - 1 : -1;
                    break;
                case "cond": case "conditional":
                    // Options are chosen only by the value's type and size here, whereas Unity's
                    // conditional formatter also parses comparisons such as ">=5?" written inside
                    // the options.
                    pick = value switch
                    {
                        null => options.Count - 1,
                        bool b => b ? 0 : 1,
                        string s => string.IsNullOrEmpty(s) ? options.Count - 1 : 0,
                        IConvertible _ when IsNumber(value) => ToDecimal(value) < 0 ? options.Count - 1 : (int)Math.Min(ToDecimal(value), options.Count - 1),
                        _ => 0,
                    };
                    break;
                case "list": case "l":
                    if (!(value is IEnumerable items) || value is string) { handled = false; return null; }
                    var parts = items.Cast<object>().Select(x => FormatText(options[0], args, locals, provider, x, true)).ToList();
                    var sep = options.Count > 1 ? options[1] : "";
                    var last = options.Count > 2 ? options[2] : sep;
                    return parts.Count <= 1 ? string.Concat(parts) : string.Join(sep, parts.Take(parts.Count - 1)) + last + parts[parts.Count - 1];
                default:
                    handled = false;
                    return null;
            }
            if (pick < 0 || pick >= options.Count) return string.Empty;
            return FormatText(options[pick], args, locals, provider, value, true);
        }

        private static List<string> SplitOptions(string text)
        {
            var result = new List<string>();
            int depth = 0, start = 0;
            for (var i = 0; i < text.Length; i++)
            {
                if (text[i] == '{') depth++;
                else if (text[i] == '}') depth--;
                else if (text[i] == '|' && depth == 0) { result.Add(text.Substring(start, i - start)); start = i + 1; }
            }
            result.Add(text.Substring(start));
            return result;
        }

        private static bool IsNumber(object v) => v is sbyte || v is byte || v is short || v is ushort || v is int || v is uint || v is long || v is ulong || v is float || v is double || v is decimal;
        private static decimal ToDecimal(object v) { try { return Convert.ToDecimal(v, CultureInfo.InvariantCulture); } catch { return 0; } }

        private static string ToText(object value, string format, IFormatProvider provider) =>
            value == null ? string.Empty : value is IFormattable f ? f.ToString(format, provider) : value.ToString();

        private static object Unwrap(object value, string selector, int index)
        {
            for (var guard = 0; value is IVariable v && guard < 8; guard++)
                value = v.GetSourceValue(new SelectorInfo { SelectorText = selector, SelectorIndex = index, CurrentValue = value });
            return value;
        }

        private bool TryEvaluate(string selector, IList<object> args, LocalizedString locals, object current, bool hasCurrent, out object value)
        {
            value = null;
            if (selector.Length == 0) { value = hasCurrent ? current : args.Count > 0 ? Unwrap(args[0], selector, 0) : null; return true; }
            var parts = selector.Split('.');
            object v;
            if (int.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out var argIndex))
            {
                if (argIndex >= args.Count) return false;
                v = args[argIndex];
            }
            else if (locals != null && locals.TryGetLocal(parts[0], out var local)) v = local;
            else if (hasCurrent && TryMember(Unwrap(current, selector, 0), parts[0], out v)) { }
            else
            {
                var found = false;
                v = null;
                foreach (var a in args)
                    if (TryMember(Unwrap(a, selector, 0), parts[0], out v)) { found = true; break; }
                if (!found) return false;
            }
            for (var i = 1; i < parts.Length; i++)
                if (!TryMember(Unwrap(v, selector, i), parts[i], out v)) return false;
            value = Unwrap(v, selector, parts.Length);
            return true;
        }

        private static bool TryMember(object obj, string name, out object value)
        {
            value = null;
            switch (obj)
            {
                case null: return false;
                case IVariableGroup group when group.TryGetValue(name, out var variable): value = variable; return true;
                case IDictionary<string, object> dict when dict.TryGetValue(name, out value): return true;
                case IDictionary dictionary when dictionary.Contains(name): value = dictionary[name]; return true;
            }
            // Member lookup ignores case here, whereas Unity's default SmartFormat settings match
            // member names case-sensitively.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase;
            var type = obj.GetType();
            var property = type.GetProperty(name, flags);
            if (property != null && property.GetIndexParameters().Length == 0) { value = property.GetValue(obj); return true; }
            var field = type.GetField(name, flags);
            if (field != null) { value = field.GetValue(obj); return true; }
            var method = type.GetMethod(name, flags, null, Type.EmptyTypes, null);
            if (method != null && method.ReturnType != typeof(void)) { value = method.Invoke(obj, null); return true; }
            return false;
        }
    }
}
