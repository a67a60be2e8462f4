/*
 * Displays one repair efficiency entry: an optional type icon and a localized text built from a
 * colour and an efficiency number. Inspector-set events are raised whenever the object is enabled
 * or disabled.
 */
using TalviNex.UI.Core.UVMP;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Localization;

namespace TalviNex.UI.NewDelivery.Views
{
    public class RepairEfficiencyUIView : UIView
    {
        [SerializeField] private Image _typeIconView = null;
        [SerializeField] private TextMeshProUGUI _efficiencyTextView = null;
        [SerializeField] private LocalizedString _repairEfficiencyLocalizedString = null;

        /// <summary>
        /// Invoked from OnEnable and OnDisable, so reactions set in the inspector follow the
        /// object's active state.
        /// </summary>
        [SerializeField] private UnityEvent _onEnable = new UnityEvent();
        [SerializeField] private UnityEvent _onDisable = new UnityEvent();

        private void OnEnable()
        {
            _onEnable?.Invoke();
        }

        private void OnDisable()
        {
            _onDisable?.Invoke();
        }

        public void SetContent(Sprite typeIcon, int efficiency, Color color)
        {
            // A null icon hides the icon object instead of showing an empty image.
            if (typeIcon == null)
            {
                _typeIconView.gameObject.SetActive(false);
            }
            else
            {
                _typeIconView.sprite = typeIcon;
                _typeIconView.gameObject.SetActive(true);
            }

            // The colour becomes a six-digit hex string without '#' or alpha (red gives "FF0000");
            // it is format argument 0 of the localized string and efficiency is argument 1.
            string colorCode = ColorUtility.ToHtmlStringRGB(color);
            string resultText = _repairEfficiencyLocalizedString.GetLocalizedString(colorCode, efficiency);

            _efficiencyTextView.text = resultText;
        }
    }
}
