/*
 * Drives the theme indicator of the potion selector: a theme icon, plus up and down arrows that
 * bob while the component is enabled. Availability selects which of two Style objects colours the
 * arrows, and which sprite of the indexed icon asset is shown. OnValidate pushes the serialized
 * fields back through the property setters, so inspector edits refresh the visuals.
 */
using NaughtyAttributes;
using TalviNex.Core.DataAsset;
using TalviNex.UI.Core.UVMP;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalviNex.UI.PotionSelector.Views
{
    public class PotionSelectorThemeUIView : UIView
    {
        [SerializeField] private IndexedSpritesAsset _themeIcon;
        [SerializeField] private bool _isThemeAvailable = true;

        public bool IsThemeAvailable
        {
            get => _isThemeAvailable;
            set => SetThemeAvailable(value);
        }

        public IndexedSpritesAsset ThemeIcon
        {
            get => _themeIcon;
            set => SetThemeIcon(value);
        }
        [SerializeField] private bool _arrowVisibility = true;

        public bool ArrowVisibility
        {
            get => _arrowVisibility;
            set
            {
                _arrowVisibility = value;
                _upArrowView.enabled = value;
                _downArrowView.enabled = value;
                // Listeners are told about every assignment, even when the value is unchanged.
                _onArrowVisibilityChanged?.Invoke(value);
            }
        }

        [SerializeField] private Image _themeIconView;
        [SerializeField] private Image _upArrowView;
        [SerializeField] private Image _downArrowView;

        [Header("상태에 따른 외형 설정")]
        [SerializeField] private Style _availableStyle;
        [SerializeField] private Style _unavailableStyle;

        [Label("화살표 표시가 전환됐을 때")]
        [SerializeField] private UnityEvent<bool> _onArrowVisibilityChanged;


        /// <summary>
        /// Availability is applied last because SetThemeAvailable re-runs SetThemeIcon, so the icon
        /// ends up matching the final availability.
        /// </summary>
        private void OnValidate()
        {
            ThemeIcon = _themeIcon;
            ArrowVisibility = _arrowVisibility;
            IsThemeAvailable = _isThemeAvailable;
        }

        /// <summary>
        /// Uses unscaled time, so the arrows keep moving while Time.timeScale is zero. For the
        /// second half of each second they shift one unit toward each other. For example, at
        /// unscaledTime 3.7 the remainder 0.7 gives delta 1; at 3.2 they sit at rest.
        /// </summary>
        private void Update()
        {
            float delta = 0;
            if (UnityEngine.Time.unscaledTime % 1f > 0.5f)
            {
                delta = 1;
            }

            _upArrowView.rectTransform.anchoredPosition = Vector2.down * delta;
            _downArrowView.rectTransform.anchoredPosition = Vector2.up * delta;
        }

        private void SetThemeAvailable(bool available)
        {
            _isThemeAvailable = available;

            var style = available ? _availableStyle : _unavailableStyle;
            _upArrowView.color = style.ArrowPrimaryColor;
            _downArrowView.color = style.ArrowPrimaryColor;

            // The icon depends on IsThemeAvailable, so it is refreshed after the field above has
            // been updated.
            SetThemeIcon(ThemeIcon);
        }

        private void SetThemeIcon(IndexedSpritesAsset icon)
        {
            _themeIcon = icon;
            if (!_themeIcon)
            {
                _themeIconView.enabled = false;
                return;
            }

            
            // Sprite index 1 is used when the theme is available and index 0 when it is not.
            var sprite = icon[IsThemeAvailable ? 1 : 0];
            
            // Unity's implicit bool conversion hides the Image when the asset yields no sprite at
            // that index.
            _themeIconView.enabled = sprite;
            _themeIconView.sprite = sprite;
        }

        [System.Serializable]
        public class Style
        {
            public Color ArrowPrimaryColor = Color.white;
        }
    }
}
