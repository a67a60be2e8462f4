/*
 * Sets a graph variable on another FSMOwner, which is passed in as the agent. OnExecute hands the
 * owner, VariableName and Value to NodeCanvasExtension.ChangeGraphVariableRecursively, then ends
 * with success in the same frame without checking whether any variable was changed.
 */
using DG.Tweening;
using ParadoxNotion;
using ParadoxNotion.Design;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;
using Variable = PixelCrushers.DialogueSystem.Variable;

namespace TalviNex.NodeCanvas
{
    [ParadoxNotion.Design.Category("✫ TalviNex/Setter")]
    [ParadoxNotion.Design.Description("다른 FSMOwner의 그래프 변수를 설정합니다. 아주 느리고 비쌉니다.")]
    public class SetOtherGraphVariable : global::NodeCanvas.Framework.ActionTask<global::NodeCanvas.StateMachines.FSMOwner>
    {
        public global::NodeCanvas.Framework.BBParameter<string> VariableName;
        public global::NodeCanvas.Framework.Internal.BBObjectParameter Value;

        /// <summary>
        /// Editor label naming the target owner, the variable and the new value.
        /// </summary>
        protected override string info => $"{agent}에서 {VariableName.ShowMostUsefulBBParameterInfo()}에 해당하는 변수를 찾아 값을 {Value.ShowMostUsefulBBParameterInfo()}로 바꿉니다.";

        #region NodeMethod
        protected override void OnExecute()
        {
            NodeCanvasExtension.ChangeGraphVariableRecursively(agent, VariableName.value, Value.value);
            EndAction(true);
        }
        #endregion
    }
}
