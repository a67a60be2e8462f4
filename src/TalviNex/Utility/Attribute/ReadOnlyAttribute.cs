using UnityEngine;

namespace TalviNex.Utility.Attribute
{
    /// <summary>
    /// Shows a field in the inspector without letting it be edited.
    /// </summary>
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}
