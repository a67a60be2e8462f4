/*
 * Joins several localized strings into one smart-string variable value, resolving each one at
 * format time and placing the separator between them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.Core.Extensions;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

namespace TalviNex
{
    [Serializable]
    [DisplayName("LocalizedStrings with Separator")]
    public class LocalizedStringsWithSeparator : IVariable
    {
        [SerializeField] private LocalizedString[] _localizedStrings;

        [SerializeField] private string _separator = ", ";

        public object GetSourceValue(ISelectorInfo selector)
        {
            // An empty array gives an empty string, and the selector is ignored.
            return string.Join(_separator, _localizedStrings.Select(x => x.GetLocalizedString()));
        }
    }
}
