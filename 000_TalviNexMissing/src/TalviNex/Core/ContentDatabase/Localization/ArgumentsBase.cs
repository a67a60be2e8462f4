using System;
using System.Collections.Generic;
using System.Reflection;

namespace TalviNex.Core.ContentDatabase.Localization
{
    /// <summary>
    /// The arguments of a format template, gathered from fields marked [Alias]. Immutable values
    /// are read once; dynamic ones (localized texts) again on every evaluation, so a change of
    /// language shows.
    /// </summary>
    public abstract class ArgumentsBase<T> where T : ArgumentsBase<T>
    {
        private static Dictionary<string, string> _aliases;
        private Dictionary<string, object> _immutableValues;

        public abstract IEnumerable<Parameter> IterateImmutableValues();

        public abstract IEnumerable<Parameter> IterateDynamicValues();

        /// <summary>
        /// The values by template name, as the argument of a localized string.
        /// </summary>
        public object[] Evaluated
        {
            get
            {
                if (_immutableValues == null)
                {
                    _immutableValues = new Dictionary<string, object>();
                    Add(_immutableValues, IterateImmutableValues());
                }

                var values = new Dictionary<string, object>(_immutableValues);
                Add(values, IterateDynamicValues());
                return new object[] { values };
            }
        }

        /// <summary>
        /// The [Alias] of the field of T named <paramref name="fieldName"/>; the name itself when the
        /// field has none.
        /// </summary>
        protected static string ToAlias(string fieldName)
        {
            if (_aliases == null)
            {
                _aliases = new Dictionary<string, string>();
                foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                {
                    var alias = field.GetCustomAttribute<AliasAttribute>();
                    if (alias != null)
                    {
                        _aliases[field.Name] = alias.Alias;
                    }
                }
            }

            return _aliases.TryGetValue(fieldName, out var result) ? result : fieldName;
        }

        private static void Add(Dictionary<string, object> values, IEnumerable<Parameter> parameters)
        {
            foreach (var parameter in parameters)
            {
                values[parameter.IsAliased ? ToAlias(parameter.Key) : parameter.Key] = parameter.Value;
            }
        }
    }
}
