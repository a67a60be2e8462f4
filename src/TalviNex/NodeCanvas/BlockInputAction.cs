/*
 * A NodeCanvas action that hands its input action references to
 * GameInputManager.BlockInputActionMap and finishes in the same call. The node's info text lists
 * those references, one per line, as the inputs left unblocked.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine.InputSystem;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Input")]
    [Description("특정 입력을 제외한 입력을 제한합니다.")]
    public class BlockInputAction : ActionTask
    {
        public InputActionReference[] BlockingInputActions;
        protected override string info
        {
            get
            {
                var strings = InputBlockingTaskUtility.ToInputActionExceptionStrings(BlockingInputActions, "\n");
                // A null result from the utility selects the text for the case with no listed
                // references.
                return strings == null ? "모든 입력을 제외합니다." : "<b>" + strings + "</b>" + "를 제외한 입력을 제한합니다.";
            }
        }

        protected override void OnExecute()
        {
            GameInputManager.BlockInputActionMap(BlockingInputActions);
            EndAction();
        }
    }
}
