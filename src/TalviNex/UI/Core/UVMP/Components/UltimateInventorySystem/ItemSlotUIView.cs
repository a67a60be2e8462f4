/*
 * Draws one inventory slot: an icon with a placeholder fallback, an optional category icon, an
 * amount text and a tooltip, all tinted by a state. SetItem and SetCurrency resolve icons and pass
 * them to SetSprite and SetAmountTotal; a missing item clears the slot. Cursor properties forward
 * to an optional cursor view and fall back to defaults without one. Focus and Blur toggle cursor
 * focus and the tooltip, which appears only when content was set and the slot is focused. SetState
 * applies tints and also runs from OnValidate with the serialized initial state.
 */
using Coffee.UIEffects;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.Core.UVMP.Helpers;
using TalviNex.UI.Core.UVMP.Shared;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem
{
    /// <summary>
    /// Visual modes applied by ItemSlotUIView.SetState; Normal takes the default branch.
    /// </summary>
    public enum ItemSlotUIViewState
    {
        Normal,
        Hidden,
        Disabled,
        Deficient,
        Locked
    }

    public class ItemSlotUIView : UIView, ILayoutSelfController
    {
        [SerializeField]
        private CanvasGroup _iconCanvasGroupView;
        [SerializeField]
        private Image _backgroundView;
        [SerializeField]
        private Image _iconView;
        [SerializeField]
        // Shows when icon view is disabled.
        private Image _placeholderIconView;
        [SerializeField]
        private UIEffect _iconEffectView;
        [SerializeField]
        // Focus outline
        private CursorUIView _cursorView;
        [SerializeField]
        // Displays item amount / total.
        private TextMeshProUGUI _countView;
        [SerializeField]
        private TextMeshProUGUI _tooltipView;
        [SerializeField]
        private LocalizeStringEvent _localizeTooltipView;
        [SerializeField]
        private LayoutGroup _tooltipParentLayoutView;
        [SerializeField]
        private Image _categoryIconView;

        [SerializeField]
        private ItemSlotUIViewState _initialState;
        [SerializeField]
        private Sprite _lockedIconSprite;
        [SerializeField]
        private Sprite _defaultPlaceholderSprite;

        [SerializeField]
        private Color _defaultIconColor = Color.white;
        [SerializeField]
        [FormerlySerializedAs("_lockedIconColor")]
        private Color _hiddenIconColor = Color.black;
        [SerializeField]
        private Color _disabledIconColor = Color.gray;
        [SerializeField]
        private Color _insufficientAmountColor = Color.red;

        /// <summary>
        /// Composite format for the count text with {0} as amount and {1} as total; when empty,
        /// SetAmountTotal uses its built-in format.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("_itemAmountStringFormat")]
        private string _amountTotalFormat;

        /// <summary>
        /// Reads return defaults and writes are dropped when no cursor view is assigned; the next
        /// four properties follow the same pattern.
        /// </summary>
        public CursorState CursorState
        {
            get => _cursorView ? _cursorView.State : default;
            set
            {
                if (_cursorView)
                {
                    _cursorView.State = value;
                }
            }
        }

        public bool HandleFocusManually
        {
            get => _cursorView && _cursorView.HandleFocusManually;
            set
            {
                if (_cursorView)
                {
                    _cursorView.HandleFocusManually = value;
                }
            }
        }

        public bool HasFocus
        {
            get => _cursorView && _cursorView.HasFocus;
            set
            {
                if (_cursorView)
                {
                    _cursorView.HasFocus = value;
                }
            }
        }

        public Sprite CursorFill
        {
            get => _cursorView ? _cursorView.Fill : null;
            set
            {
                if (_cursorView)
                {
                    _cursorView.Fill = value;
                }
            }
        }

        public Sprite CursorOutline
        {
            get => _cursorView ? _cursorView.Outline : null;
            set
            {
                if (_cursorView)
                {
                    _cursorView.Outline = value;
                }
            }
        }

        public ItemSlotUIViewState State => _state;

        public Color BackgroundColor
        {
            get => _backgroundView.color;
            set => _backgroundView.color = value;
        }

        public Sprite Icon
        {
            get => _iconView.sprite;
            // Routed through SetSprite so icon enabling and placeholder visibility stay in sync.
            private set => SetSprite(value);
        }

        public Sprite CategoryIcon
        {
            get => _categoryIconView.sprite;
            private set => SetTraitIcon(value);
        }

        /// <summary>
        /// A custom placeholder set through SetPlaceholderSprite wins over the default one.
        /// </summary>
        public Sprite PlaceholderIcon => !_customPlaceholderSprite ? _defaultPlaceholderSprite : _customPlaceholderSprite;

        public float IconOpacity
        {
            // Without a canvas group the icon reports fully opaque and writes are ignored.
            get => _iconCanvasGroupView ? _iconCanvasGroupView.alpha : 1;
            set
            {
                if (_iconCanvasGroupView)
                {
                    _iconCanvasGroupView.alpha = value;
                }
            }
        }


        /// <summary>
        /// OnValidate runs in the editor when serialized values change, so the inspector's initial
        /// state is previewed there.
        /// </summary>
        private void OnValidate()
        {
            SetState(_initialState);
        }

        /// <summary>
        /// Clearing through the Icon setter lets the placeholder appear while the category icon,
        /// count and tooltip are hidden.
        /// </summary>
        public void ClearContent()
        {
            Icon = null;
            _categoryIconView.sprite = null;
            _categoryIconView.enabled = false;
            ClearAmountTotal();
            ClearTooltip();
        }

        /// <summary>
        /// Disabling the localize component stops localized updates during the clear, and resetting
        /// the flag keeps later Focus calls from reopening the tooltip.
        /// </summary>
        public void ClearTooltip()
        {
            _localizeTooltipView.enabled = false;
            _tooltipView.text = null;
            SetTooltipVisibility(false);
            _hasTooltipContent = false;
        }

        /// <summary>
        /// Showing the tooltip rebuilds its layout group at once so it sizes to the current text.
        /// </summary>
        private void SetTooltipVisibility(bool visible)
        {
            if (visible)
            {
                _tooltipParentLayoutView.gameObject.SetActive(true);
                LayoutGroupHelper.RefreshLayout(_tooltipParentLayoutView);
            }
            else
            {
                _tooltipParentLayoutView.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The tooltip opens on focus only when content has been set; Blur always hides it.
        /// </summary>
        public void Focus()
        {
            HasFocus = true;
            if (_hasTooltipContent)
            {
                SetTooltipVisibility(true);
            }
        }

        public void Blur()
        {
            HasFocus = false;
            SetTooltipVisibility(false);
        }
        #region SetState
        /// <summary>
        /// Each case sets icon colour, count colour and effect mode; only Disabled uses full
        /// grayscale, Deficient tints just the count, and Locked also swaps in the lock sprite and
        /// clears the count.
        /// </summary>
        public void SetState(ItemSlotUIViewState state)
        {
            // Stored before the switch because the Locked branch calls SetSprite, whose
            // placeholder check reads _state.
            _state = state;
            switch (state)
            {
                case ItemSlotUIViewState.Hidden:
                    _iconView.color = _hiddenIconColor;
                    _countView.color = _defaultIconColor;
                    _iconEffectView.effectMode = EffectMode.None;
                    break;
                case ItemSlotUIViewState.Disabled:
                    _iconView.color = _disabledIconColor;
                    _countView.color = _defaultIconColor;
                    _iconEffectView.effectMode = EffectMode.Grayscale;
                    _iconEffectView.effectFactor = 1;
                    break;
                case ItemSlotUIViewState.Deficient:
                    _iconView.color = _defaultIconColor;
                    _countView.color = _insufficientAmountColor;
                    _iconEffectView.effectMode = EffectMode.None;
                    break;
                case ItemSlotUIViewState.Locked:
                    _iconView.color = _defaultIconColor;
                    _countView.color = _defaultIconColor;
                    _iconEffectView.effectMode = EffectMode.None;
                    // A null category icon hides the trait icon while locked.
                    SetSprite(_lockedIconSprite, null);
                    ClearAmountTotal();
                    break;
                default:
                    _iconView.color = _defaultIconColor;
                    _countView.color = _defaultIconColor;
                    _iconEffectView.effectMode = EffectMode.None;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Null means PlaceholderIcon falls back to the default sprite.
        /// </summary>
        Sprite _customPlaceholderSprite;
        ///<summary>Placeholder is visible when currency, item, etc. aren't initialized.</summary>
        public void SetPlaceholderSprite(Sprite placeholderSprite)
        {
            _customPlaceholderSprite = placeholderSprite;
            UpdatePlaceholderIconVisibility();
        }

        public void SetSprite(Sprite contentIcon)
        {
            _iconView.sprite = contentIcon;
            // Unity's object truth test enables the image only when a real sprite is assigned.
            _iconView.enabled = _iconView.sprite;
            ImageHelper.SetPixelNativeSize(_iconView, 16);
            UpdatePlaceholderIconVisibility();
        }

        public void SetSprite(Sprite contentIcon, Sprite categoryIcon)
        {
            SetSprite(contentIcon);
            SetTraitIcon(categoryIcon);
        }

        /// <summary>
        /// A null trait icon only disables the image; the previous sprite stays assigned.
        /// </summary>
        public void SetTraitIcon(Sprite traitIcon)
        {
            if (traitIcon)
            {
                _categoryIconView.sprite = traitIcon;
                _categoryIconView.enabled = true;
            }
            else
            {
                _categoryIconView.enabled = false;
            }
        }

        /// <summary>
        /// A null currency clears just the icon so the placeholder can appear, unlike SetItem which
        /// clears the whole slot; currency slots never show a category icon.
        /// </summary>
        public void SetCurrency(Currency definition, int? amount = null, int? total = null)
        {
            var icon = definition ? definition.Icon : null;
            SetSprite(icon, null);
            SetAmountTotal(amount, total);
        }
        /// <summary>
        /// A missing definition clears the icon, count and tooltip; otherwise both icons come from
        /// InventoryPredefinedRule.Default.
        /// </summary>
        public void SetItem(ItemDefinition definition, int? amount = null, int? total = null)
        {
            if (!definition)
            {
                ClearContent();
                return;
            }

            var icon = InventoryPredefinedRule.Default.GetItemIcon(definition);
            var categoryIcon = InventoryPredefinedRule.Default.GetItemCategoryIcon(definition);
            SetSprite(icon, categoryIcon);
            SetAmountTotal(amount, total);
        }

        public void SetItem(Item item)
        {
            // No amount is passed, so the count text is cleared.
            var definition = item?.ItemDefinition;
            SetItem(definition);
        }

        public void SetItem(ItemInfo itemInfo)
        {
            // The amount is shown without a total.
            var definition = itemInfo.Item?.ItemDefinition;
            SetItem(definition, itemInfo.Amount);
        }

        public void SetItem(ItemAmount itemAmount)
        {
            var definition = itemAmount.Item?.ItemDefinition;
            SetItem(definition, itemAmount.Amount);
        }

        public void ClearAmountTotal()
        {
            _countView.text = string.Empty;
        }

        /// <summary>
        /// A null amount clears the text whatever the total. Amount 3 and total 10 with no format
        /// give "3 / 10"; amount 3 alone gives "3"; format "{0}/{1}" with no total gives "3/".
        /// </summary>
        public void SetAmountTotal(int? amount = null, int? total = null)
        {
            if (amount == null)
            {
                ClearAmountTotal();
                return;
            }

            string text;
            if (!string.IsNullOrEmpty(_amountTotalFormat))
            {
                text = string.Format(_amountTotalFormat, amount, total);
            }
            else
            {
                text = total != null ? $"{amount} / {total}" : amount.ToString();
            }
            _countView.text = text;
        }
        #region Tooltip
        /// <summary>
        /// Set by either tooltip setter and read by Focus to decide whether to show the tooltip.
        /// </summary>
        private bool _hasTooltipContent;
        /// <summary>
        /// Plain text turns localization off so it won't overwrite this text; empty text clears the
        /// tooltip, and a focused slot shows the new tooltip at once.
        /// </summary>
        public void SetTooltipText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                ClearTooltip();
                return;
            }

            _localizeTooltipView.enabled = false;
            _tooltipView.text = text;

            _hasTooltipContent = true;
            if (HasFocus)
            {
                SetTooltipVisibility(true);
            }
        }

        /// <summary>
        /// Enables localization with the given reference; null clears the tooltip, and a focused
        /// slot shows it at once.
        /// </summary>
        public void SetTooltipString(LocalizedString localizedString)
        {
            if (localizedString == null)
            {
                ClearTooltip();
                return;
            }

            _localizeTooltipView.enabled = true;
            _localizeTooltipView.StringReference = localizedString;

            _hasTooltipContent = true;
            if (HasFocus)
            {
                SetTooltipVisibility(true);
            }
        }
        #endregion
        #region Layout
        private ItemSlotUIViewState _state;

        private void UpdatePlaceholderIconVisibility()
        {
            // Shows only when the main icon is off, a placeholder sprite exists and the slot isn't
            // Locked, so a locked slot never shows the placeholder.
            if (!_iconView.enabled && PlaceholderIcon && _state != ItemSlotUIViewState.Locked)
            {
                _placeholderIconView.sprite = PlaceholderIcon;
                _placeholderIconView.enabled = true;
                ImageHelper.SetPixelNativeSize(_placeholderIconView, 16);
            }
            else
            {
                _placeholderIconView.enabled = false;
            }
        }

        /// <summary>
        /// These ILayoutSelfController callbacks run during Unity layout rebuilds and refresh the
        /// tooltip layout each time.
        /// </summary>
        public void SetLayoutHorizontal()
        {
            LayoutGroupHelper.RefreshLayout(_tooltipParentLayoutView);
        }

        public void SetLayoutVertical()
        {
            LayoutGroupHelper.RefreshLayout(_tooltipParentLayoutView);
        }
        #endregion
    }
}
