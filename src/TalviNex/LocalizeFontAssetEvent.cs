/*
 * A concrete non-generic subclass, so Unity can add and serialize a localized TMP font asset event
 * as a component.
 */
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace TalviNex
{
    using TMPro;


    public class LocalizeFontAssetEvent : LocalizedAssetEvent<TMP_FontAsset, LocalizedAsset<TMP_FontAsset>, UnityEvent<TMP_FontAsset>>
    {
    }
}
