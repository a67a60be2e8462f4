/*
 * Passes a string to the static Sequencer.Message call as a NodeCanvas action with no return
 * value. The action succeeds as soon as the call returns and fails, after logging, if it throws.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/PixelCrushers/DialogueSystem/Sequencer")]
    [Name("[GEF] Message($string) (Sequencer)")]
    [Description("[자동 생성됨] Sequencer의 메서드 Message을(를) 호출합니다.\n(PixelCrushers.DialogueSystem.Sequencer)")]
    public class GEF_PixelCrushers_DialogueSystem_Sequencer_Message_string : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) message")]
        [Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<string> Arg_message;

        protected override string info
        {
            get { return "Sequencer.Message(" + Arg_message + ")"; }
        }

        protected override void OnExecute()
        {
            try
            {
                global::PixelCrushers.DialogueSystem.Sequencer.Message(Arg_message.value);
                EndAction(true);
            }
            catch (Exception e)
            {
                // The task has no typed agent, so agent may be null here; the check keeps the log
                // line itself from throwing inside the catch block.
                Debug.LogError("[GEF : Message($string)] " + (agent != null ? agent.name : "null") + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
