using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex
{
    /// <summary>
    /// The player's input during conversations: the continue action advances the shown line. With the debug skip
    /// on (cheat "debug-skip"), every line is continued as soon as it shows, so conversations run through.
    /// </summary>
    public class DialogueInputController : MonoBehaviour
    {
        [SerializeField] private InputActionReference _continueAction;

        public bool DebugConversationSkippable { get; set; }

        private void OnEnable()
        {
            if (_continueAction != null && _continueAction.action != null)
                _continueAction.action.performed += OnContinuePerformed;
        }

        private void OnDisable()
        {
            if (_continueAction != null && _continueAction.action != null)
                _continueAction.action.performed -= OnContinuePerformed;
        }

        private void Update()
        {
            if (DebugConversationSkippable && DialogueManager.isConversationActive)
                Continue();
        }

        private void OnContinuePerformed(InputAction.CallbackContext context)
        {
            if (DialogueManager.isConversationActive)
                Continue();
        }

        private static void Continue()
        {
            var dialogueUI = DialogueManager.standardDialogueUI;
            if (dialogueUI != null)
                dialogueUI.OnContinue();
        }
    }
}
