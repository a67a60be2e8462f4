/*
 * Asset that exposes a single localized string. GetString resolves the LocalizedString assigned in
 * the Inspector through GetLocalizedStringSafe on every call.
 */
using TalviNex.Core.ContentDatabase.Localization;
using UnityEngine;
using UnityEngine.Localization;

using DataBaseExtension = TalviNex.Core.ContentDatabase.Localization.LocalizedStringExtensions;

namespace TalviNex.Core.DataAsset.StringFormatters
{
    [UnityEngine.Scripting.APIUpdating.MovedFrom(true, "TalviNex", "TalviNex.Localization", "LocalizedStringAsset")]
    [CreateAssetMenu(menuName = "TalviNex/Etc/LocalizedStringFormatterAsset", order = -200)]
    public class LocalizedStringFormatterAsset : StringFormatterAsset
    {
        [field: SerializeField] public LocalizedString LocalizedString { get; private set; }


        public override string GetString()
        {
            return  LocalizedString.GetLocalizedStringSafe();
        }
    }
}
