// Stand-in for UnityEngine.UI.Scrollbar (uGUI): a 0..1 value with size and steps, onValueChanged; moves by a step with the arrow direction.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] private RectTransform m_HandleRect;
        [SerializeField] private Direction m_Direction = Direction.LeftToRight;
        [SerializeField] private float m_Value;
        [SerializeField] private float m_Size = 0.2f;
        [SerializeField] private int m_NumberOfSteps;
        [SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public RectTransform handleRect { get => m_HandleRect; set => m_HandleRect = value; }
        public Direction direction { get => m_Direction; set => m_Direction = value; }
        public float value
        {
            get { var v = m_Value; if (m_NumberOfSteps > 1) v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1); return v; }
            set => Set(value);
        }
        public float size { get => m_Size; set => m_Size = Mathf.Clamp01(value); }
        public int numberOfSteps { get => m_NumberOfSteps; set => m_NumberOfSteps = value; }
        public ScrollEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        private float stepSize => m_NumberOfSteps > 1 ? 1f / (m_NumberOfSteps - 1) : 0.1f;

        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        protected virtual void Set(float input, bool sendCallback = true)
        {
            var current = m_Value;
            m_Value = Mathf.Clamp01(input);
            // The handle rect is never moved here, where uGUI updates its anchors from value and
            // size on each change.
            if (current == value) return;
            if (sendCallback) m_OnValueChanged.Invoke(value);
        }

        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) { base.OnMove(eventData); return; }
            var horizontal = m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft;
            var reverse = m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;
            var dir = eventData.moveDir;
            Selectable next = dir == MoveDirection.Left ? FindSelectableOnLeft() : dir == MoveDirection.Right ? FindSelectableOnRight() : dir == MoveDirection.Up ? FindSelectableOnUp() : FindSelectableOnDown();
            var along = horizontal ? (dir == MoveDirection.Left || dir == MoveDirection.Right) : (dir == MoveDirection.Up || dir == MoveDirection.Down);
            // With no FindSelectableOn overrides here, a neighbour along the bar's axis under
            // Automatic navigation takes the move; uGUI's Scrollbar reports no neighbour on its
            // own axis then, so arrows change the value.
            if (!along || next != null) { base.OnMove(eventData); return; }
            var increase = dir == MoveDirection.Right || dir == MoveDirection.Up;
            if (reverse) increase = !increase;
            Set(m_Value + (increase ? stepSize : -stepSize));
        }
    }
}
