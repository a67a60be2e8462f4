/*
 * Drives a counter widget's visuals from values pushed in by its setters. The counter type picks
 * the background sprite and which of the top and bottom rows show. Numbers are written into the
 * labels clamped to 0–999. A qualified flag tints the bottom amount label, and a short nudge plays
 * on the decrease or increase arrow. Set the type before IsQualified, because the color choice
 * reads the current type. Changing Type or editing in the inspector reruns the layout, and
 * disabling the object or clearing focus stops any running arrow tween.
 */
using UnityEngine.Scripting.APIUpdating;
using DG.Tweening;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TalviNex.UI.Core.UVMP.Shared;

namespace TalviNex.UI.Core.UVMP.Components
{
    [MovedFrom(true, "TalviNex.UI.Core.UVMP.Components.UGUI")]
    public class AdjustCounterUIView : UIView
    {
        const int MAX_DISPLAY_VALUE = 999;

        [SerializeField] LayoutGroup _layoutGroupView;
        [SerializeField] Image _backgroundView;
        [SerializeField] GameObject _adjustableIndicatorView;
        [SerializeField] RectTransform _decreaseIndicatorView;
        [SerializeField] RectTransform _increaseIndicatorView;
        [SerializeField] GameObject _topLayoutView;
        [SerializeField] GameObject _bottomLayoutView;
        [SerializeField] TextMeshProUGUI _topAmountLabelView;
        [SerializeField] TextMeshProUGUI _bottomAmountLabelView;
        [SerializeField] TextMeshProUGUI _bottomTotalLabelView;
        [SerializeField] AdjustCounterType _type;
        [SerializeField] bool _isFocused;
        [SerializeField] Sprite[] _backgroundSprites;
        [SerializeField] Color _disqualifiedColor = Color.white;
        [SerializeField] Color _qualifiedColor = Color.white;

        /// <summary>
        /// Not serialized, so it starts false on each load until the setter runs.
        /// </summary>
        bool _isQualified;

        [LabelAttribute("감소했을 때")]
        [SerializeField] UnityEvent _onDecrease;
        [LabelAttribute("증가했을 때")]
        [SerializeField] UnityEvent _onIncrease;
        
        public AdjustCounterType Type
        {
            get => _type;
            set
            {
                _type = value;
                // The layout depends only on the type, so it is rebuilt on every assignment, even
                // when the value is unchanged.
                UpdateLayout();
            }
        }

        public bool IsFocused
        {
            get => _isFocused;
            set
            {
                _isFocused = value;
                _adjustableIndicatorView.SetActive(value);

                // Hiding the arrows alone would leave a tween mid-move, so stopping also returns
                // them to their rest positions and the next focus starts clean.
                if (!_isFocused)
                {
                    StopAdjustIndicatorAnimation();
                }
            }
        }

        public bool IsQualified
        {
            get => _isQualified;
            set
            {
                _isQualified = value;
                var color = _isQualified ? _disqualifiedColor : _qualifiedColor;

                // Only the bottom amount label is tinted. Pleasure always gets the qualified color
                // whatever the flag, and a type without a case leaves the label color untouched.
                switch (Type)
                {
                    case AdjustCounterType.Division:
                        _bottomAmountLabelView.color = color;
                        break;
                    case AdjustCounterType.Lumpsum:
                        _bottomAmountLabelView.color = color;
                        break;
                    case AdjustCounterType.Pleasure:
                        _bottomAmountLabelView.color = _qualifiedColor;
                        break;
                }
            }
        }

        public Color TopAmountLabelColor
        {
            get => _topAmountLabelView.color;
            set => _topAmountLabelView.color = value;
        }

        public Color BottomAmountLabelColor
        {
            get => _bottomAmountLabelView.color;
            set => _bottomAmountLabelView.color = value;
        }

        public Color BottomTotalLabelColor
        {
            get => _bottomTotalLabelView.color;
            set => _bottomTotalLabelView.color = value;
        }

        void OnDisable()
        {
            StopAdjustIndicatorAnimation();
        }

        /// <summary>
        /// Clamps before formatting, e.g. 1234 shows as "999" and -4 as "0".
        /// </summary>
        string ToClampedString(int value)
        {
            return Mathf.Clamp(value, 0, MAX_DISPLAY_VALUE).ToString();
        }
        
        void OnValidate()
        {
            // Editor-only preview: while not playing, inspector edits to focus or type show at
            // once without going through the setters.
            if (!Application.isPlaying)
            {
                _adjustableIndicatorView.SetActive(IsFocused);
                UpdateLayout();
            }
        }

        public void StopAdjustIndicatorAnimation()
        {
            _decreaseIndicatorView.DOKill();
            _increaseIndicatorView.DOKill();

            // The rest positions are 3 units out from the center. The play animation starts 2
            // units further out and returns here.
            _decreaseIndicatorView.anchoredPosition = Vector2.left * 3f;
            _increaseIndicatorView.anchoredPosition = Vector2.right * 3f;
        }

        public void PlayAdjustIndicatorAnimation(int adjustDirection)
        {
            // activeSelf checks only this object's own flag, so a view hidden by an inactive
            // parent still starts tweens and raises events.
            if (!gameObject.activeSelf) return;

            // Resets both arrows first, so a quick second adjustment restarts from the rest state
            // instead of stacking tweens.
            StopAdjustIndicatorAnimation();

            // Only the sign matters. Negative nudges the decrease arrow and raises _onDecrease,
            // positive does the same for the increase side, and zero just resets both arrows and
            // raises no event.
            if (adjustDirection < 0)
            {
                _decreaseIndicatorView.anchoredPosition = Vector2.left * 5f;
                // Moves from -5 back to -3 over 0.4 s with pixel snapping. SetUpdate(true) runs
                // the tween on unscaled time, so it still plays when the time scale is zero.
                _decreaseIndicatorView
                    .DOAnchorPosX(-3f, 0.4f, true)
                    .SetEase(Ease.OutQuart)
                    .SetUpdate(true);
                _onDecrease?.Invoke();
            }
            else if (adjustDirection > 0)
            {
                _increaseIndicatorView.anchoredPosition = Vector2.right * 5f;
                _increaseIndicatorView
                    .DOAnchorPosX(3f, 0.4f, true)
                    .SetEase(Ease.OutQuart)
                    .SetUpdate(true);
                _onIncrease?.Invoke();
            }
        }

        public void UpdateLayout()
        {
            // The enum value doubles as an index into _backgroundSprites. A type with no sprite at
            // that index hides the background instead of throwing, e.g. value 2 with a two-element
            // array.
            int typeId = (int)Type;
            if (typeId >= 0 && typeId < _backgroundSprites.Length)
            {
                _backgroundView.sprite = _backgroundSprites[typeId];
                _backgroundView.enabled = true;
            }
            else
            {
                _backgroundView.sprite = null;
                _backgroundView.enabled = false;
            }

            // Division shows both rows, Pleasure only the top row, and Lumpsum only the bottom
            // row.
            _topLayoutView.SetActive(Type == AdjustCounterType.Division ||
                                        Type == AdjustCounterType.Pleasure);
            _bottomLayoutView.SetActive(Type == AdjustCounterType.Division ||
                                        Type == AdjustCounterType.Lumpsum);

            // Only the bottom padding varies: it is 1 for every type except Pleasure, which has no
            // bottom row.
            _layoutGroupView.padding = new RectOffset(0, 0, 0, Type == AdjustCounterType.Pleasure ? 0 : 1);
        }

        public void SetTopAmount(int amount)
        {
            _topAmountLabelView.text = ToClampedString(amount);
        }

        public void SetBottomAmount(int amount)
        {
            _bottomAmountLabelView.text = ToClampedString(amount);
        }

        public void SetBottomTotal(int total)
        {
            _bottomTotalLabelView.text = ToClampedString(total);
        }
    }
}
