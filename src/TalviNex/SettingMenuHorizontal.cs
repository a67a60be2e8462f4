using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace TalviNex
{
    /// <summary>
    /// A settings row choosing one of its options with left and right while targeted; the choice is shown on its
    /// label and by the content views under it, and reported by its event.
    /// </summary>
    public class SettingMenuHorizontal : SettingMenuBase, IMoveHandler
    {
        [SerializeField] private string[] _options = new string[0];
        [SerializeField] private TextMeshProUGUI _label;
        [SerializeField] private UnityEvent<int> _onValueChanged = new UnityEvent<int>();

        public int CurrentIndex { get; set; }

        protected override bool IsTargetable => true;

        public void UpdateView()
        {
            if (_label && CurrentIndex >= 0 && CurrentIndex < _options.Length)
            {
                _label.text = _options[CurrentIndex];
            }

            foreach (var contentView in GetComponentsInChildren<ISettingMenuContentView>(true))
            {
                contentView.UpdateView(CurrentIndex);
            }
        }

        public void OnMove(AxisEventData eventData)
        {
            if (!IsTargeted) return;
            var count = Mathf.Max(_options.Length, 1);
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    CurrentIndex = (CurrentIndex - 1 + count) % count;
                    break;
                case MoveDirection.Right:
                    CurrentIndex = (CurrentIndex + 1) % count;
                    break;
                default:
                    return;
            }

            UpdateView();
            _onValueChanged.Invoke(CurrentIndex);
        }
    }
}
