/*
 * A dropdown that, when selected, passes selection to its nearest parent
 * SelectableUiElementWithMove at the end of that frame.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex
{
    public class TMP_DropdownWithNoCancel : TMP_Dropdown
    {
        SelectableUiElementWithMove _parentSelectable;

        protected override void Awake()
        {
            base.Awake();
            _parentSelectable = GetComponentInParent<SelectableUiElementWithMove>();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            // The base OnSelect is not called; the parent is selected one frame step later
            // instead.
            StartCoroutine(SelectParentSelectableAfterDelay());
        }
        IEnumerator SelectParentSelectableAfterDelay()
        {
            yield return new WaitForEndOfFrame();
            _parentSelectable.Select();
        }
    }
}
