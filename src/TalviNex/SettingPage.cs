/*
 * Runs one settings page inside a scroll view. Initialize collects the active selectable children
 * of the scroll content and wires their select, move, cancel and target events to auto-scrolling
 * and to the caller's callbacks. It then configures vertical navigation and hides the page. Show
 * reactivates the page and selects the first active element at the end of the frame, using one
 * tracked coroutine that a new request or OnDisable cancels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalviNex
{
    public class SettingPage : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private ScrollRectEnsureVisible _autoScroll;
        [SerializeField]
        private VerticalNavigationAutoConfigure _autoConfigure;
        /// <summary>
        /// Holds only children that were active when Initialize ran, in sibling order; that order
        /// decides which element gets focus.
        /// </summary>
        private List<SelectableUiElementWithMove> _selectables = new List<SelectableUiElementWithMove>();
        /// <summary>
        /// Pending selection coroutine, or null when none is running.
        /// </summary>
        private Coroutine _previousCoroutine;

        private void OnDisable()
        {
            if (_previousCoroutine != null)
            {
                StopCoroutine(_previousCoroutine);
                _previousCoroutine = null;
            }
        }

        public void Initialize(UnityEngine.Events.UnityAction<AxisEventData> onMoveCallback, UnityEngine.Events.UnityAction onCancelCallback, Action<bool> targetEventCallback)
        {
            for (int i = 0; i < _scrollRect.content.childCount; i++)
            {
                var child = _scrollRect.content.GetChild(i);
                if (child.gameObject.activeSelf && child.TryGetComponent(out SelectableUiElementWithMove selectable))
                {
                    _selectables.Add(selectable);
                }
            }

            foreach (var selectable in _selectables)
            {
                // Each foreach iteration captures its own element, so selecting an element centers
                // that same element in the view.
                selectable.SelectEvent.AddListener(() =>
                {
                    _autoScroll.CenterOnItem(selectable.transform as RectTransform);
                });
                selectable.MoveEvent.AddListener(onMoveCallback);
                selectable.CancelEvent.AddListener(onCancelCallback);

                if (selectable.TryGetComponent(out SettingMenuBase setting))
                {
                    setting.TargetEvent += targetEventCallback;
                }
            }
            // Rebuilds layouts first so navigation is configured against current positions.
            Canvas.ForceUpdateCanvases();
            _autoConfigure.AutoConfigure();

            Hide();
        }

        public void Show()
        {
            gameObject.SetActive(true);
            DelaySelectFirstSelectable();
        }

        public void DelaySelectFirstSelectable()
        {
            // Avoid starting dead coroutine
            if (!gameObject.activeSelf || !gameObject.activeInHierarchy)
            {
                return;
            }

            if (_previousCoroutine != null)
            {
                StopCoroutine(_previousCoroutine);
            }
            _previousCoroutine = StartCoroutine(DelaySelectObject());
        }

        private IEnumerator DelaySelectObject()
        {
            yield return new WaitForEndOfFrame();
            // Takes the first collected element still active; if the first setting was later
            // hidden, the second one gets focus.
            EventSystem.current.SetSelectedGameObject(_selectables.First(x => x.gameObject.activeSelf).gameObject);
            _previousCoroutine = null;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void ForceDeselect()
        {
            // Sends only a deselect event; the EventSystem's current selection is left unchanged.
            ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, new BaseEventData(EventSystem.current), ExecuteEvents.deselectHandler);
        }
    }
}
