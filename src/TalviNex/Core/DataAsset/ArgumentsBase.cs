using System.Collections.Generic;
using System.Reflection;

namespace TalviNex.Core.DataAsset
{
    /// <summary>
    /// The arguments a string formatter hands to its smart string template, keyed by alias. Immutable values are
    /// collected once per instance; dynamic values (e.g. localized texts that follow the locale) are collected on
    /// every evaluation.
    /// </summary>
    public abstract class ArgumentsBase<T> where T : ArgumentsBase<T>
    {
        public readonly struct Parameter
        {
            public readonly string Key;
            public readonly object Value;

            private Parameter(string key, object value)
            {
                Key = key;
                Value = value;
            }

            /// <summary>
            /// A value keyed by the alias of the member with the given name.
            /// </summary>
            public static Parameter Aliased(string memberName, object value) => new Parameter(ToAlias(memberName), value);

            /// <summary>
            /// A value keyed by the given key as it is.
            /// </summary>
            public static Parameter Default(string key, object value) => new Parameter(key, value);
        }

        private Dictionary<string, object> _immutableValues;

        public abstract IEnumerable<Parameter> IterateImmutableValues();
        public abstract IEnumerable<Parameter> IterateDynamicValues();

        /// <summary>
        /// All values by alias, as a smart string argument.
        /// </summary>
        public Dictionary<string, object> Evaluated
        {
            get
            {
                if (_immutableValues == null)
                {
                    _immutableValues = new Dictionary<string, object>();
                    foreach (var parameter in IterateImmutableValues())
                        _immutableValues[parameter.Key] = parameter.Value;
                }

                var result = new Dictionary<string, object>(_immutableValues);
                foreach (var parameter in IterateDynamicValues())
                    result[parameter.Key] = parameter.Value;
                return result;
            }
        }

        /// <summary>
        /// The alias of a field or property of T; its own name when it has no alias.
        /// </summary>
        protected static string ToAlias(string memberName)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            MemberInfo member = (MemberInfo)typeof(T).GetField(memberName, flags) ?? typeof(T).GetProperty(memberName, flags);
            return member?.GetCustomAttribute<AliasAttribute>()?.Alias ?? memberName;
        }
    }
}
