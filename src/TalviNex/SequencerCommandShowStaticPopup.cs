/*
 * Loads a popup prefab synchronously from Addressables by the path in the first parameter and
 * shows its StaticPopup component. Stop is passed as the callback, so the command lasts until the
 * popup invokes it. If the asset is null or has no StaticPopup, the command stops at once.
 */
using UnityEngine.AddressableAssets;
using PixelCrushers.DialogueSystem.SequencerCommands;

namespace TalviNex
{
    public class SequencerCommandShowStaticPopup : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            string staticPopupPath = GetParameter(0);

            var popupObject = Addressables.LoadAssetAsync<UnityEngine.GameObject>(staticPopupPath).WaitForCompletion();
            if (popupObject == null || !popupObject.TryGetComponent(out StaticPopup popup))
            {
                Stop();
                return;
            }
 
            StaticPopup.Show(popup, true, Stop);
        }
    }
}
