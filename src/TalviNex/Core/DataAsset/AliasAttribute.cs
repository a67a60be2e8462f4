using System;

namespace TalviNex.Core.DataAsset
{
    /// <summary>
    /// The name under which a formatter argument is exposed to a smart string template (e.g. [Alias("theme")]
    /// lets the template write {theme}). The alias may hold a {0} placeholder for indexed values.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class AliasAttribute : Attribute
    {
        public string Alias { get; }

        public AliasAttribute(string alias)
        {
            Alias = alias;
        }
    }
}
