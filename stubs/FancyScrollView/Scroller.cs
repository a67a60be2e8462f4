// Stand-in for FancyScrollView.Scroller (FancyScrollView): the scroll position, moved at once or eased over unscaled time, reporting position and selection.
using System;
using EasingCore;
using UnityEngine;
using UnityEngine.EventSystems;

namespace FancyScrollView
{
    public class Scroller : UIBehaviour
    {
        [SerializeField] RectTransform viewport = default;
        [SerializeField] ScrollDirection scrollDirection = ScrollDirection.Vertical;
        [SerializeField] MovementType movementType = MovementType.Elastic;
        [SerializeField] float elasticity = 0.1f;
        [SerializeField] float scrollSensitivity = 1f;
        [SerializeField] bool inertia = true;
        [SerializeField] float decelerationRate = 0.03f;
        [SerializeField] bool draggable = true;

        float currentPosition;
        int totalCount;
        Action<float> onValueChanged;
        Action<int> onSelectionChanged;

        bool autoScrolling;
        float autoDuration, autoElapsed, autoStart, autoEnd;
        EasingFunction autoEasing;
        Action autoComplete;

        public float ViewportSize => viewport == null ? 0 : scrollDirection == ScrollDirection.Horizontal ? viewport.rect.width : viewport.rect.height;
        public ScrollDirection ScrollDirection => scrollDirection;
        public MovementType MovementType { get => movementType; set => movementType = value; }
        public float Elasticity { get => elasticity; set => elasticity = value; }
        public float ScrollSensitivity { get => scrollSensitivity; set => scrollSensitivity = value; }
        public bool Inertia { get => inertia; set => inertia = value; }
        public float DecelerationRate { get => decelerationRate; set => decelerationRate = value; }
        public bool Draggable { get => draggable; set => draggable = value; }

        public float Position
        {
            get => currentPosition;
            set
            {
                autoScrolling = false;
                UpdatePosition(value);
            }
        }

        public void OnValueChanged(Action<float> callback) => onValueChanged = callback;
        public void OnSelectionChanged(Action<int> callback) => onSelectionChanged = callback;
        public void SetTotalCount(int totalCount) => this.totalCount = totalCount;

        public void ScrollTo(float position, float duration, Action onComplete = null) => ScrollTo(position, duration, Ease.OutCubic, onComplete);
        public void ScrollTo(float position, float duration, Ease easing, Action onComplete = null) => ScrollTo(position, duration, Easing.Get(easing), onComplete);

        public void ScrollTo(float position, float duration, EasingFunction easingFunction, Action onComplete = null)
        {
            if (duration <= 0f)
            {
                JumpTo(CircularPosition(position, totalCount));
                onComplete?.Invoke();
                return;
            }
            autoScrolling = true;
            autoDuration = duration;
            autoElapsed = 0;
            autoStart = currentPosition;
            autoEnd = CalculateDestination(position);
            autoEasing = easingFunction ?? Easing.Get(Ease.OutCubic);
            autoComplete = onComplete;
            UpdateSelection(Mathf.RoundToInt(CircularPosition(autoEnd, totalCount)));
        }

        public void JumpTo(float position)
        {
            autoScrolling = false;
            UpdateSelection(Mathf.RoundToInt(CircularPosition(position, totalCount)));
            UpdatePosition(position);
        }

        float CalculateDestination(float index)
        {
            if (movementType != MovementType.Unrestricted || totalCount <= 0) return index;
            var d = CircularPosition(index, totalCount) - CircularPosition(currentPosition, totalCount);
            if (Mathf.Abs(d) > totalCount * 0.5f) d = Mathf.Sign(-d) * (totalCount - Mathf.Abs(d));
            return currentPosition + d;
        }

        void UpdatePosition(float position)
        {
            currentPosition = position;
            onValueChanged?.Invoke(currentPosition);
        }

        void UpdateSelection(int index) => onSelectionChanged?.Invoke(index);

        /// <summary>
        /// Only a ScrollTo in progress moves the position here: unlike the library's Scroller, this
        /// stub takes no drag or wheel input and applies no elasticity, inertia or clamping, so
        /// MovementType matters only in CalculateDestination and the other settings are only
        /// stored.
        /// </summary>
        protected virtual void Update()
        {
            if (!autoScrolling) return;
            autoElapsed += Time.unscaledDeltaTime;
            var alpha = Mathf.Clamp01(autoElapsed / autoDuration);
            UpdatePosition(Mathf.LerpUnclamped(autoStart, autoEnd, autoEasing(alpha)));
            if (alpha >= 1f)
            {
                autoScrolling = false;
                autoComplete?.Invoke();
            }
        }

        static float CircularPosition(float p, int size) => size < 1 ? 0 : p < 0 ? size - 1 + (p + 1) % size : p % size;
    }
}
