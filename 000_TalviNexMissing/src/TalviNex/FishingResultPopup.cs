using TMPro;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The fishing result popup (FishingResultEffect's result popup prefab): shows the caught fish; submit or cancel
    /// closes it.
    /// </summary>
    public class FishingResultPopup : AnimatedPopup
    {
        [SerializeField] private TextMeshProUGUI _fishText;
        [SerializeField] private SelectableUiElement _button;

        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            base.Initialized(navigationalUIStack, args);
            _fishText.text = (args[0] as Fish)?.ToString();
            _button.SubmitEvent.AddListener(() => CloseWithCallback(null));
            _button.CancelEvent.AddListener(() => CloseWithCallback(null));
        }
    }
}
