using TMPro;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The fishing result popup (FishingResultEffect's result popup prefab): shows the caught fish; submit or cancel
    /// closes it, and once it is closed the catch's fishing ends (the player's FishingFlowController raises its end).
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
            AddCompletelyCloseCallback(() => PlayerCharacterFinder.GetComponentOfPC<FishingFlowController>()?.InvokeFishingEndEvent());
        }
    }
}
