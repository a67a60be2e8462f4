using UnityEngine;

namespace TalviNex.Core.ContentDatabase.Localization
{
    /// <summary>
    /// An asset that makes a text to show (e.g. an item's name) in the current language.
    /// </summary>
    public abstract class StringFormatterAsset : ScriptableObject
    {
        public abstract string GetString();
    }
}
