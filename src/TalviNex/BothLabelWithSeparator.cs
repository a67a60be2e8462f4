/*
 * Drives three TextMeshPro labels shown as a left value, a separator and a right value, such as
 * "3/10"; callers set the parts one at a time or all at once through SetBoth, and SetVisibility
 * shows or hides the three label objects together.
 */
using TMPro;
using UnityEngine;

namespace TalviNex
{
    public class BothLabelWithSeparator : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _leftTextComponent;
        [SerializeField] private TextMeshProUGUI _rightTextComponent;
        [SerializeField] private TextMeshProUGUI _separatorTextComponent;

        public void SetBoth(string left, string right, string separator = "/")
        {
            SetLeftSide(left);
            SetRightSide(right);
            SetSeparator(separator);
        }

        public void SetSeparator(string separator = "/")
        {
            // The separator is reassigned only when its text differs, so repeated SetBoth calls
            // with the same separator leave that label untouched.
            if (!_separatorTextComponent.text.Equals(separator))
            {
                _separatorTextComponent.text = separator;
            }
        }

        public void SetLeftSide(string value)
        {
            _leftTextComponent.text = value;
        }

        public void SetRightSide(string value)
        {
            _rightTextComponent.text = value;
        }

        public void SetVisibility(bool visible)
        {
            _leftTextComponent.gameObject.SetActive(visible);
            _rightTextComponent.gameObject.SetActive(visible);
            _separatorTextComponent.gameObject.SetActive(visible);
        }
    }
}
