/*
 * Applies a localized TextSettingAsset to the TextMeshProUGUI on the same GameObject.
 * SetTextSetting matches the UnityEvent<TextSettingAsset> signature, so it can be wired to the
 * base event. Three serialized toggles choose which groups of values it copies.
 */
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace TalviNex
{
    using TMPro;
    using UnityEngine.UI;

    [RequireComponent(typeof(TextMeshProUGUI))]
    public class LocalizeTextSettingEvent : LocalizedAssetEvent<TextSettingAsset, LocalizedAsset<TextSettingAsset>, UnityEvent<TextSettingAsset>>
    {
        [SerializeField] private bool _useFontSize = true;
        [SerializeField] private bool _useFontColor = true;
        [SerializeField] private bool _useFontAlignment = true;
        private TextMeshProUGUI _textComponent;

        /// <summary>
        /// SetTextSetting uses this cached component, so Awake must run before the first setting is
        /// applied.
        /// </summary>
        void Awake()
        {
            _textComponent = GetComponent<TextMeshProUGUI>();
        }

        public void SetTextSetting(TextSettingAsset setting)
        {
            if (_useFontSize)
            {
                _textComponent.enableAutoSizing = setting.AutoSizing;
                // Min size, max size, character width and line spacing are copied only in
                // auto-size mode. Otherwise only the fixed font size is copied, and the other
                // values are left as they were.
                if (setting.AutoSizing)
                {
                    _textComponent.fontSizeMin = setting.MinFontSize;
                    _textComponent.fontSizeMax = setting.MaxFontSize;
                    _textComponent.characterWidthAdjustment = setting.FontWD;
                    _textComponent.lineSpacing = setting.FontLine;
                }
                else
                {
                    _textComponent.fontSize = setting.FontSize;
                }
            }

            // The component toggle and the asset's own flag must both be on; if either is off, the
            // current color stays.
            if (_useFontColor && setting.UseFontColor)
            {
                _textComponent.color = setting.FontColor;
            }

            if (_useFontAlignment && setting.UseAlignment)
            {
                _textComponent.alignment = setting.Alignment;
            }
        }
    }
}
