/*
 * Stacks RectTransform children vertically under a pivot, newest first, and animates the older
 * ones to their new slots. Initialize must run before Push, which hands its travel time and curve
 * to each pushed TweenableUIElement. Push places the new element at slot 0 and routes every other
 * child from its current position to its index times the height offset.
 */
using System;
using UnityEngine;

namespace TalviNex
{
    public class TweeningChildren : MonoBehaviour
    {
        [SerializeField] private RectTransform _pivot;

        /// <summary>
        /// Vertical distance between slots; slot i sits at y equal to i times this offset.
        /// </summary>
        private float _heightOffset;
        private float _travelTime;
        private AnimationCurve _curve;

        public Transform Pivot => _pivot;

        public int Count => _pivot.childCount;

        public void Initialize(float travelTime, float heightOffset, AnimationCurve curve)
        {
            _travelTime = travelTime;
            _heightOffset = heightOffset;
            _curve = curve;
        }

        public void ForEach<T>(Action<T, int> action)
        {
            for (int i = 0; i < _pivot.childCount; ++i)
            {
                var component = _pivot.GetChild(i).GetComponent<T>();
                if (component != null && action != null)
                {
                    action.Invoke(component, i);
                }
            }
        }

        public void Push(RectTransform transform)
        {
            if (transform == null)
            {
                return;
            }

            //Register
            TweenableUIElement tweenable = transform.GetComponent<TweenableUIElement>();
            // The pushed element is expected to carry a TweenableUIElement; its tween is turned
            // off so it stays fixed at slot 0 while the others move.
            tweenable.EnableTween(false);
            tweenable.SetUp(_travelTime, _curve);

            // Set parent to this
            transform.SetParent(_pivot);
            transform.SetAsFirstSibling();


            // Set position as 0 for default;
            transform.anchoredPosition = GetIndexDesirePosition(0);

            // Reset childrens;
            for (int i = 1; i < _pivot.childCount; ++i)
            {
                TweenableUIElement childTransform = _pivot.GetChild(i).GetComponent<TweenableUIElement>();
                if (childTransform != null)
                {
                    // Determine target position;
                    Vector2 currentPosition = childTransform.RectTransfrom.anchoredPosition;
                    // Example with an offset of 40: after a push, the children at indexes 1 and 2
                    // move from wherever they are to y 40 and y 80, with their time restarted.
                    Vector2 reorderedPosition = GetIndexDesirePosition(i);

                    //Set Description
                    childTransform.SetRoute(currentPosition, reorderedPosition, true);
                    childTransform.EnableTween(true);
                }
            }
        }
        /// <summary>
        /// Returns the bottom-most child that has T, or null when no child has it.
        /// </summary>
        public T GetLast<T>() where T : Component
        {
            for (int i = _pivot.childCount - 1; i >= 0; --i)
            {
                T component = _pivot.GetChild(i).GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return default;
        }

        private Vector2 GetIndexDesirePosition(int index) => new Vector2(0f, _heightOffset * index);
    }
}
