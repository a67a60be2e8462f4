using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalviNex
{
    /// <summary>
    /// A settings row with a slider: targeted, left and right move the slider by its step; its label shows the value.
    /// SettingValue is the value the row resets to.
    /// </summary>
    public class SettingMenuSlider : SettingMenuBase, IMoveHandler
    {
        [SerializeField] private float _settingValue = 100f;
        [SerializeField] private Slider _slider;
        [SerializeField] private TextMeshProUGUI _label;

        public float SettingValue => _settingValue;

        protected override bool IsTargetable => _slider;

        protected override void Awake()
        {
            base.Awake();
            if (_slider) _slider.onValueChanged.AddListener(UpdateView);
        }

        private void OnEnable()
        {
            if (_slider) UpdateView(_slider.value);
        }

        private void UpdateView(float value)
        {
            if (_label) _label.text = Mathf.RoundToInt(value).ToString();
        }

        public void OnMove(AxisEventData eventData)
        {
            if (IsTargeted && (eventData.moveDir == MoveDirection.Left || eventData.moveDir == MoveDirection.Right)) _slider.OnMove(eventData);
        }
    }
}
