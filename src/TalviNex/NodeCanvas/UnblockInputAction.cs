/*
 * Removes all input blocking through GameInputManager.UnblockInputActionMap and ends the action in
 * the same call.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine.InputSystem;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Input")]
    [Description("입력을 제한을 해제합니다.")]
    public class UnblockInputAction : ActionTask {
        protected override string info {
            get {
                return "모든 입력 제한을 해제합니다.";
            }
        }

        protected override void OnExecute() {
            GameInputManager.UnblockInputActionMap();
            EndAction();
        }
    }
}
