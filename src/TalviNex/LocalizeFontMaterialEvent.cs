/*
 * The same pattern for a localized Material, so it can be used as a serializable component.
 */
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace TalviNex
{
    public class LocalizeFontMaterialEvent : LocalizedAssetEvent<Material, LocalizedAsset<Material>, UnityEvent<Material>>
{
}
}
