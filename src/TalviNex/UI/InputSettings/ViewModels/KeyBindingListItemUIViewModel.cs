/*
 * Renders one row of the key-binding list: a name label, plus a key icon, a reset checkbox or an
 * input preset name, depending on the row's type. UpdateFromModel takes the binding and a flag
 * saying whether the row is waiting for input. It picks one of three colour styles, fills the
 * content views, and starts or stops a looping fade on the key icon. Draft, pending and conflict
 * state all come from InputSettingsSetter. A pending rebind hides the icon and lights the pending
 * indicator. The selection cursor stays hidden while the row is listening.
 */
using System.Linq;
using DG.Tweening;
using NaughtyAttributes;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.Input.KeyBinding;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using TalviNex.UI.Core.UVMP.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TalviNex.UI.InputSettings.ViewModels
{
    public class KeyBindingListItemUIViewModel : FancyScrollItemUIViewModel<IKeyBindingListPresenter>, IKeyBindingListItemPresenter
    {
        /// <summary>
        /// Groups the three style fields under one inspector foldout.
        /// </summary>
        private const string FOLDOUT_STYLE = "스타일";
        
        /// <summary>
        /// Four colours that ApplyStyle assigns together to the name label, the name background,
        /// the key icon and the icon background.
        /// </summary>
        [System.Serializable]
        private sealed class ItemStyle
        {
            [SerializeField] [AllowNesting] [Label("이름 라벨 컬러")] private Color _nameLabelColor;
            [SerializeField] [AllowNesting] [Label("이름 배경 컬러")] private Color _nameBackgroundColor;
            [SerializeField] [AllowNesting] [Label("아이콘 컬러")] private Color _keyIconColor;
            [SerializeField] [AllowNesting] [Label("아이콘 배경 컬러")] [FormerlySerializedAs("_keyBackgroundColor")] [FormerlySerializedAs("_valueBackgroundColor")] private Color _keyIconBackgroundColor;

            public Color NameLabelColor => _nameLabelColor;
            public Color NameBackgroundColor => _nameBackgroundColor;
            public Color KeyIconColor => _keyIconColor;
            public Color KeyIconBackgroundColor => _keyIconBackgroundColor;
        }
        
        /// <summary>
        /// Starts at -1, which is outside every valid list index, until it is assigned.
        /// </summary>
        public int DataIndex { get; set; } = -1;

        [Foldout(FOLDOUT_STYLE)]
        [Label("기본 스타일")]
        [SerializeField] private ItemStyle _defaultStyle;
        
        [FormerlySerializedAs("_selectedStyle")]
        [Foldout(FOLDOUT_STYLE)]
        [Label("입력 대기 스타일")]
        [SerializeField] private ItemStyle _listeningInputStyle;
        
        [FormerlySerializedAs("_readOnlyDefaultSStyle")]
        [Foldout(FOLDOUT_STYLE)]
        [Label("읽기 전용 스타일")]
        [SerializeField] private ItemStyle _readOnlyDefaultStyle;
        
        private bool _isReadOnly;
        /// <summary>
        /// Set in UpdateFromModel and read by OnSelect to decide whether the cursor may appear.
        /// </summary>
        private bool _isListeningForInput;
        /// <summary>
        /// Holds the looping fade so it can be killed before a restart or when listening stops.
        /// </summary>
        private Tween _keyIconBlinkTween;
        
        [Label("깜빡임 최소 투명도")]
        [SerializeField] private float _blinkMinAlpha = 0.2f;

        [Label("깜빡임 최대 투명도")]
        [SerializeField] private float _blinkMaxAlpha = 0.8f;

        [Label("깜빡임 시간")]
        [SerializeField] private float _blinkDuration = 2.0f;

        [Label("깜빡임 애니메이션 Ease")]
        [SerializeField] private Ease _blinkEase = Ease.InOutSine;
        
        [SerializeField] private Image _cursorView;
        [SerializeField] private TextMeshProUGUI _nameLabelView;
        [SerializeField] private Image _nameBackgroundView;
        [FormerlySerializedAs("_valueIconView")]
        [SerializeField] private Image _keyIconView;
        [FormerlySerializedAs("_keyBackgroundView")]
        [FormerlySerializedAs("_valueBackgroundView")]
        [SerializeField] private Image _keyIconBackgroundView;
        [SerializeField] private Image _pendingIndicatorView;
        [FormerlySerializedAs("_listeningForInputLabelView")]
        [SerializeField] private TextMeshProUGUI _listeningLabelView;
        [FormerlySerializedAs("_checkboxContainerView")]
        [SerializeField] private GameObject _resetCheckboxContainerView;
        [FormerlySerializedAs("_checkboxCheckmarkView")]
        [SerializeField] private Image _resetCheckboxCheckmarkView;
        [SerializeField] private TextMeshProUGUI _resetLabelView;
        [SerializeField] private GameObject _inputPresetContainerView;
        [SerializeField] private LocalizeStringEvent _inputPresetNameText;

        protected override void OnUpdateContent()
        {
            // Hands the filling of this row to the parent list's OnCellUpdate.
            ParentPresenter.OnCellUpdate(this);
        }

        public override void ClearContent()
        {
        }

        protected override void OnSelect()
        {
            // While the row is listening for input, selection does not show the cursor.
            _cursorView.gameObject.SetActive(_isListeningForInput == false);
        }

        protected override void OnDeselect()
        {
            _cursorView.gameObject.SetActive(false);
        }

        public void UpdateFromModel(KeyBindingInfo keyBindingInfo, bool isListeningForInput)
        {
            UpdateName(keyBindingInfo);
            
            _isReadOnly = keyBindingInfo.Type == KeyBindingInfo.InfoType.ReadOnly;
            _isListeningForInput = isListeningForInput;

            // Read-only beats listening, and listening beats default. A read-only row passed
            // isListeningForInput true still gets read-only colours, but it still shows the
            // listening label and blinks below.
            ItemStyle style = _isReadOnly ? _readOnlyDefaultStyle : (isListeningForInput ? _listeningInputStyle : _defaultStyle);
            ApplyStyle(style);
            ApplyContent(keyBindingInfo);
            
            _listeningLabelView.gameObject.SetActive(isListeningForInput);
            
            if (isListeningForInput)
            {
                StartKeyIconBlink();
            }
            else
            {
                // Also resets the icon alpha to 1. This overrides any alpha that ApplyStyle took
                // from the style's KeyIconColor.
                StopKeyIconBlink();
            }
        }

        private void UpdateName(KeyBindingInfo keyBindingInfo)
        {
            _nameLabelView.text = keyBindingInfo.DisplayName.GetLocalizedStringSafe();
            
            // A rebind row with an override change gets " *" after its localized name. For
            // example, "Jump" becomes "Jump *".
            if (keyBindingInfo.Type == KeyBindingInfo.InfoType.Rebind && InputSettingsSetter.HasOverrideChange(keyBindingInfo.InputControlInfo.ID))
            {
                _nameLabelView.text += " *";
            }
        }

        private void ApplyContent(KeyBindingInfo keyBindingInfo)
        {
            // Hides every content view first, so a row filled again with a different type does not
            // keep the old type's views. The switch then enables only one group of views.
            HideAllKeyViews();
            
            switch (keyBindingInfo.Type)
            {
                case KeyBindingInfo.InfoType.Reset:
                    ApplyResetView();
                    break;
                case KeyBindingInfo.InfoType.InputPreset:
                    ApplyInputPresetView();
                    break;
                // Covers Rebind, ReadOnly and any other type.
                default:
                    ApplyKeyBindingView(keyBindingInfo);
                    break;
            }
            
            // IsPending and IsLoadConflictCandidate both return false for non-Rebind types, so
            // reset, preset and read-only rows never show the indicator.
            _pendingIndicatorView.enabled = IsPending(keyBindingInfo) || IsLoadConflictCandidate(keyBindingInfo);
        }
        
        private void ApplyResetView()
        {
            _resetLabelView.gameObject.SetActive(true);
            _resetCheckboxContainerView.SetActive(true);
            // The checkmark is shown only when no draft overrides exist.
            _resetCheckboxCheckmarkView.gameObject.SetActive(!InputSettingsSetter.HasDraftOverrides);
        }

        private void ApplyInputPresetView()
        {
            _inputPresetContainerView.SetActive(true);
            
            // The preset name is looked up by position in the preset table, using the index of the
            // currently selected preset.
            var index = InputSettingsSetter.SelectedInputPresetIndex;
            _inputPresetNameText.StringReference = InputPresetTableAsset.Table.InputPresets.ElementAt(index).DisplayName;
        }

        private void ApplyKeyBindingView(KeyBindingInfo keyBindingInfo)
        {
            _keyIconView.gameObject.SetActive(true);

            var inputControlBinding = keyBindingInfo.InputControlInfo;
            var id = inputControlBinding.ID;
            
            // A pending rebind hides the icon it just enabled and returns early. The pending
            // indicator then marks the row.
            if (IsPending(keyBindingInfo))
            {
                _keyIconView.gameObject.SetActive(false);
                return;
            }

            // A draft entry for this binding ID takes precedence over the binding's stored control
            // path.
            string overridePath = inputControlBinding.InputControl;

            if (InputSettingsSetter.TryGetDraft(id, out var entry))
            {
                overridePath = entry.OverridePath;
            }

            // The path is resolved only against the current keyboard device.
            var inputControl = InputControlPath.TryFindControl(Keyboard.current, overridePath);

            if (inputControl is null)
            {
                Debug.LogError($"[KeyBindingListItemUIViewModel] 키보드에서 {overridePath}에 해당하는 컨트롤을 찾지 못 했습니다.", this);
                return;
            }

            var controlScheme = KeyIconData.GetControlScheme(Keyboard.current);

            // Strips the keyboard's own path and the slash after it. For example,
            // "/Keyboard/space" minus "/Keyboard" and "/" leaves "space", which is matched against
            // KeyIconPairs.
            string key = inputControl.path[(Keyboard.current.path.Length + 1)..];

            // If no icon set exists for this control scheme, or the set has no entry for this
            // key, the sprite becomes null.
            _keyIconView.sprite = KeyIconData.Instance.KeyDataList.Find(keyData => keyData.ControlScheme == controlScheme)
                ?.KeyIconPairs.Find(keyIconPair => keyIconPair.Key == key)?.Icon;
            
            _keyIconView.SetPixelNativeSize(16);
        }
        
        private void HideAllKeyViews()
        {
            _resetLabelView.gameObject.SetActive(false);
            _resetCheckboxContainerView.SetActive(false);
            _keyIconView.gameObject.SetActive(false);
            _inputPresetContainerView.SetActive(false);
        }
        
        private void StartKeyIconBlink()
        {
            // Killing any running fade first stops two tweens from driving the alpha when a row
            // that is already listening is updated again.
            _keyIconBlinkTween?.Kill();

            // Fades the alpha from 0.8 down to 0.2 over 2 seconds. It loops without end (-1),
            // reversing direction on each loop.
            _keyIconBlinkTween = _keyIconView.DOFade(0.2f, 2f)
                .SetLoops(-1, LoopType.Yoyo)
                .From(0.8f)
                .SetEase(Ease.InOutSine);
        }

        private void StopKeyIconBlink()
        {
            _keyIconBlinkTween?.Kill();
            // Drops the reference so a later kill has nothing stale to act on.
            _keyIconBlinkTween = null;
            var color = _keyIconView.color;
            color.a = 1f;
            _keyIconView.color = color;
        }

        private bool IsPending(KeyBindingInfo keyBindingInfo)
        {
            if (keyBindingInfo.Type != KeyBindingInfo.InfoType.Rebind)
                return false;

            var inputControlBinding = keyBindingInfo.InputControlInfo;

            // Relies on the type's implicit conversion to bool. When that conversion is false, the
            // row counts as not pending.
            if (inputControlBinding == false)
                return false;

            return InputSettingsSetter.IsPendingRebind(inputControlBinding.ID);
        }

        /// <summary>
        /// Uses the same Rebind-only and reference guards as IsPending, but asks
        /// InputSettingsSetter about load conflicts instead.
        /// </summary>
        private bool IsLoadConflictCandidate(KeyBindingInfo keyBindingInfo)
        {
            if (keyBindingInfo.Type != KeyBindingInfo.InfoType.Rebind)
                return false;

            var inputControlBinding = keyBindingInfo.InputControlInfo;

            if (inputControlBinding == false)
                return false;

            return InputSettingsSetter.IsLoadConflictCandidate(inputControlBinding.ID);
        }

        /// <summary>
        /// Replaces the whole icon colour, alpha included. For this reason the blink start or stop
        /// in UpdateFromModel runs after this and decides the final alpha.
        /// </summary>
        private void ApplyStyle(ItemStyle style)
        {
            _nameLabelView.color = style.NameLabelColor;
            _nameBackgroundView.color = style.NameBackgroundColor;
            _keyIconView.color = style.KeyIconColor;
            _keyIconBackgroundView.color = style.KeyIconBackgroundColor;
        }
    }
}
