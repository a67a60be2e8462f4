/*
 * Opens the grid catalog crafting UI from a dialogue, giving it the player's
 * PropDataInventoryOwner, and hides the dialogue panel while it is open. The exit and success
 * callbacks both block player input and start DelayedExit. DelayedExit waits one frame and, on
 * success only, sends a Craft_ message naming the crafted item. It then stops the command,
 * continues the conversation, shows the panel and re-enables input.
 */
using System.Collections;
using GameplayIngredients;
using PixelCrushers.DialogueSystem.SequencerCommands;
using PixelCrushers.DialogueSystem;
using TalviNex.UI.CollectiblesCraftingUI;
using TalviNex.UI.Core;
using TalviNex.GridBuildingSystem;
using UnityEngine;

namespace TalviNex
{
    public class SequencerCommandOpenCollectiblesCraftingUI : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        // 상수
        //---------------------------------------------------------------------------------------
        private const string MESSAGE_PREFIX_CRAFT_SUCCEED = "Craft_";

        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            DialoguePanelController.SetDialoguePanel(false);

            UIManager.GetRootUI("DefaultUI").Open("GridCatalogUI",
                new CollectiblesCraftingUIData()
                {
                    PropDataInventoryOwner = PlayerCharacterFinder.GameObject.GetComponentInChildren<PropDataInventoryOwner>(),
                    ExitCallback = () =>
                    {
                        GameInputManager.DeactivatePlayerInput(); // 키 이벤트 마무리를 위해 플레이어 입력 막음
                        StartCoroutine(DelayedExit());
                    },
                    SuccessCallback = (outputItemName) =>
                    {
                        GameInputManager.DeactivatePlayerInput(); // 키 이벤트 마무리를 위해 플레이어 입력 막음
                        StartCoroutine(DelayedExit(MESSAGE_PREFIX_CRAFT_SUCCEED + outputItemName));
                    },
                });
        }

        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private IEnumerator DelayedExit(string message = null)
        {
            // Player input stays blocked during this one-frame wait, which comes before the
            // conversation is advanced.
            yield return null;

            // The exit callback passes no message, so only a successful craft sends one.
            if (message != null)
            {
                Messager.Send(message, null);
            }

            Stop();

            DialogueManager.Instance.standardDialogueUI.OnContinue();
            DialoguePanelController.SetDialoguePanel(true);

            GameInputManager.ActivatePlayerInput(); // 입력 허용
        }
    }
}
