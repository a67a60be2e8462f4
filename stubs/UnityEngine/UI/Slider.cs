// Stand-in for UnityEngine.UI.Slider (uGUI): a clamped value with onValueChanged; left/right (or up/down) moves it by a step.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's Slider, this stub has no pointer dragging; Unity's also takes pointer-down
    /// and drag input.
    /// </summary>
    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private RectTransform m_FillRect;
        [SerializeField] private RectTransform m_HandleRect;
        [SerializeField] private Direction m_Direction = Direction.LeftToRight;
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform fillRect { get => m_FillRect; set => m_FillRect = value; }
        public RectTransform handleRect { get => m_HandleRect; set => m_HandleRect = value; }
        public Direction direction { get => m_Direction; set => m_Direction = value; }
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value); } }
        public virtual float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value); }
        public float normalizedValue
        {
            get => Mathf.Approximately(minValue, maxValue) ? 0 : Mathf.InverseLerp(minValue, maxValue, value);
            set => this.value = Mathf.Lerp(minValue, maxValue, value);
        }
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        private float stepSize => m_WholeNumbers ? 1 : (maxValue - minValue) * 0.1f;

        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        /// <summary>
        /// Unity's Set also moves fillRect and handleRect to match the new value, but this stub
        /// only stores the value and fires the event.
        /// </summary>
        protected virtual void Set(float input, bool sendCallback = true)
        {
            var newValue = Mathf.Clamp(input, minValue, maxValue);
            if (m_WholeNumbers) newValue = Mathf.Round(newValue);
            if (m_Value == newValue) return;
            m_Value = newValue;
            if (sendCallback) m_OnValueChanged.Invoke(newValue);
        }

        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) { base.OnMove(eventData); return; }
            var horizontal = m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft;
            var reverse = m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;
            var dir = eventData.moveDir;
            Selectable next = dir == MoveDirection.Left ? FindSelectableOnLeft() : dir == MoveDirection.Right ? FindSelectableOnRight() : dir == MoveDirection.Up ? FindSelectableOnUp() : FindSelectableOnDown();
            var along = horizontal ? (dir == MoveDirection.Left || dir == MoveDirection.Right) : (dir == MoveDirection.Up || dir == MoveDirection.Down);
            if (!along || next != null) { base.OnMove(eventData); return; }
            var increase = dir == MoveDirection.Right || dir == MoveDirection.Up;
            if (reverse) increase = !increase;
            Set(value + (increase ? stepSize : -stepSize));
        }
    }
}
