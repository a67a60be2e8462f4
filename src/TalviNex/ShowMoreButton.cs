/*
 * Sets up the button shown after the save slots. Setup replaces the button's submit and cancel
 * listeners with the given actions and adds the select callback. Selecting the button passes its
 * RectTransform to that callback and shows the highlight image; deselecting hides the image.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalviNex
{
    public class ShowMoreButton : MonoBehaviour
    {
        // SelectableUiElement는 SaveFileSlot에서도 사용하므로 필요 참조에 SelectableUiElementWithMove 형식으로 연결해주세요.
        [SerializeField] private SelectableUiElementWithMove _selectable;
        [SerializeField] private Image _image;
        private event Action<RectTransform> OnSelected;

        public void Setup(Action<RectTransform> selectCallback, UnityAction submitCallback, UnityAction cancelCallback)
        {
            // Uses +=, so each Setup call adds another handler, while the submit and cancel lists
            // are cleared first.
            OnSelected += selectCallback;

            _selectable.SubmitEvent.RemoveAllListeners();
            _selectable.SubmitEvent.AddListener(submitCallback);

            _selectable.CancelEvent.RemoveAllListeners();
            _selectable.CancelEvent.AddListener(cancelCallback);
        }

        public void OnSelect()
        {
            OnSelected?.Invoke(transform as RectTransform);
            _image.enabled = true;
        }

        public void OnDeselect()
        {
            _image.enabled = false;
        }
    }
}
