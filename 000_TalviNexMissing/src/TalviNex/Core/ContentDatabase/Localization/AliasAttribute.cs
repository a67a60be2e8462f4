using System;

namespace TalviNex.Core.ContentDatabase.Localization
{
    /// <summary>
    /// The name a format template uses for this argument field (e.g. "theme" in "{theme}"); may
    /// hold "{0}" for a field that gives several numbered arguments.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AliasAttribute : Attribute
    {
        public string Alias { get; }

        public AliasAttribute(string alias)
        {
            Alias = alias;
        }
    }
}
