/*
 * Clears every input block through GameInputManager, then blocks input again, keeping the listed
 * references as exceptions. It finishes in the same call.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine.InputSystem;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Input")]
    [Description("모든 입력 제한을 해제한 뒤 입력을 제한합니다.")]
    public class UnblockAndBlockInputAction : ActionTask
    {
        public InputActionReference[] Exceptions;
        protected override string info
        {
            get
            {
                var strings = InputBlockingTaskUtility.ToInputActionExceptionStrings(Exceptions, "\n");
                // A null or empty result from the utility switches the text to blocking all input.
                return "모든 입력 제한을 해제합니다.\n그리고" + (!string.IsNullOrEmpty(strings) ? "<b>" + strings + "</b>" + "를 제외한 " : "모든 ") + "입력을 제한합니다.";
            }
        }

        protected override void OnExecute()
        {
            // Unblocking first means earlier blocks are cleared before the new exception list is
            // applied.
            GameInputManager.UnblockInputActionMap();
            // The references are turned into the exception form BlockInputActionMap takes here,
            // unlike BlockInputAction, which passes the array directly.
            var exceptions = InputBlockingTaskUtility.ToInputActionExceptions(Exceptions);
            GameInputManager.BlockInputActionMap(exceptions);
            EndAction();
        }
    }
}
