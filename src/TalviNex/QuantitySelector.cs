/*
 * Holds an integer quantity inside a half-open range [min, max + 1) and steps it from directional
 * input, optionally wrapping past either end. SetQuantityAlongAxisMove maps the configured axis to
 * Increment or Decrement, raises the change or failure event, then refreshes the view. Every
 * setter also calls RefreshView, which writes the text and swaps the arrow sprites so that a
 * non-cycling selector shows its limits.
 */
using System;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalviNex
{
    public class QuantitySelector : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent<int> _onChangeQuantity = new UnityEvent<int>();

        [SerializeField]
        private UnityEvent _onChangeQuantityFailed = new UnityEvent();

        [SerializeField]
        private Direction _direction;

        [Header("Min/Max 값을 순환할 수 있도록 허용합니다.")]
        [SerializeField] private bool _allowCycle;
        [SerializeField] private TextMeshProUGUI _quantityText;
        [SerializeField] private Image _decreaseButtonImage;
        [SerializeField] private Image _increaseButtonImage;

        [Header("최소/최대 상태에 따라 화살표의 모습을 바꿉니다.")]
        [SerializeField] private Sprite _normalButtonSprite;
        [SerializeField] private Sprite _disableButtonSprite;

        private int _quantity;

        // [포함하는 범위값, 포함하지 않는 범위값]
        private int _includeMin = 1;
        /// <summary>
        /// The upper bound is exclusive: SetRange(3, 5) stores 6, and GetMaxQuantity returns this
        /// stored value rather than the largest allowed quantity.
        /// </summary>
        private int _excludedMax = 2;

        public int Quantity
        {
            get => _quantity;
            // The setter does not clamp to the range; only SetRange clamps the current value.
            set
            {
                _quantity = value;
                RefreshView();
            }
        }

        public Func<int, string> QuantityTextSetter { private get; set; }

        public void SetRange(int max)
        {
            SetRange(1, max);
        }

        public void SetRange(int min, int max)
        {
            _includeMin = min;
            _excludedMax = max + 1;
            _quantity = Mathf.Clamp(_quantity, min, max);
            RefreshView();
        }

        public void SetMaxQuantity()
        {
            // Takes the largest allowed value, which is the exclusive bound minus one, and never
            // goes below zero.
            _quantity = Mathf.Max(0, _excludedMax - 1);
            RefreshView();
        }

        public void SetMinQuantity()
        {
            _quantity = Mathf.Max(0, _includeMin);
            RefreshView();
        }

        public int GetMinQuantity() => _includeMin;

        public int GetMaxQuantity() => _excludedMax;

        public void SetQuantityAlongAxisMove(AxisEventData axis)
        {
            MoveDirection IncreaseDirection() => _direction == Direction.Horizontal ? MoveDirection.Right : MoveDirection.Up;
            MoveDirection DecreaseDirection() => _direction == Direction.Horizontal ? MoveDirection.Left : MoveDirection.Down;

            if (axis.moveDir == IncreaseDirection())
            {
                if (Increment()) _onChangeQuantity.Invoke(_quantity);
                else _onChangeQuantityFailed?.Invoke();
            }
            else if (axis.moveDir == DecreaseDirection())
            {
                if (Decrement()) _onChangeQuantity.Invoke(_quantity);
                else _onChangeQuantityFailed?.Invoke();
            }

            // A move along the other axis raises no event, but the view is still refreshed.
            RefreshView();
        }

        public bool Increment()
        {
            if (_allowCycle)
            {
                _quantity = CycleValue(1);
                return true;
            }

            // Without cycling, stepping stops at the limit and returns false, which
            // SetQuantityAlongAxisMove turns into the failure event.
            if (!IsMax(_quantity))
            {
                _quantity = CycleValue(1);
                return true;
            }

            return false;
        }

        public bool Decrement()
        {
            if (_allowCycle)
            {
                _quantity = CycleValue(-1);
                return true;
            }

            if (!IsMin(_quantity))
            {
                _quantity = CycleValue(-1);
                return true;
            }

            return false;
        }

        private int CycleValue(int delta)
        {
            var valueRange = _excludedMax - _includeMin;
            // An empty or inverted range leaves the quantity unchanged.
            if (valueRange <= 0) return _quantity;
            var requestedValue = _quantity + delta - _includeMin;
            // The C# remainder keeps the sign of the dividend, so a negative offset is shifted up
            // by the range. With range 3..5 (valueRange 3), stepping 5 up gives offset 3,
            // remainder 0, result 3; stepping 3 down gives offset -1, remainder -1, plus 3 is 2,
            // result 5.
            var wrappedValue = requestedValue % valueRange;
            return (wrappedValue < 0 ? wrappedValue + valueRange : wrappedValue) + _includeMin;
        }

        private bool IsMin(int value) => value <= _includeMin;
        private bool IsMax(int value) => value >= _excludedMax - 1;

        private void RefreshView()
        {
            _quantityText.text = QuantityTextSetter != null ? QuantityTextSetter.Invoke(_quantity) : _quantity.ToString();
            ChangeButtonState();

            void ChangeButtonState()
            {
                // The ends are matched by exact equality. With cycling enabled, both arrows always
                // show the normal sprite.
                var isMin = _quantity == _includeMin;
                var isMax = _quantity == _excludedMax - 1;

                if (!_allowCycle)
                {
                    _decreaseButtonImage.sprite = isMin ? _disableButtonSprite : _normalButtonSprite;
                    _increaseButtonImage.sprite = isMax ? _disableButtonSprite : _normalButtonSprite;
                }
                else
                {
                    _decreaseButtonImage.sprite = _normalButtonSprite;
                    _increaseButtonImage.sprite = _normalButtonSprite;
                }
            }
        }

        public enum Direction
        {
            Horizontal, Vertical
        }
    }
}
