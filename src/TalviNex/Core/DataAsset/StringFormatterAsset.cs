using UnityEngine;

namespace TalviNex.Core.DataAsset
{
    /// <summary>
    /// An asset that builds a display string (e.g. a custom item name) in place of a plain table string.
    /// </summary>
    public abstract class StringFormatterAsset : ScriptableObject
    {
        public abstract string GetString();
    }
}
