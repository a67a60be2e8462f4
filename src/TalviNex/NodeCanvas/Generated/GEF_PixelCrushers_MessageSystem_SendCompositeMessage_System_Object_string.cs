/*
 * Sends a composite message through the static MessageSystem.SendCompositeMessage call as a
 * NodeCanvas action, with the sender and the message text both taken from blackboard parameters.
 * Nothing is returned; the action ends with success when the call returns and with failure when it
 * throws.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/PixelCrushers/MessageSystem")]
    [Name("[GEF] SendCompositeMessage($global::System.Object, $string) (MessageSystem)")]
    [Description("[자동 생성됨] MessageSystem의 메서드 SendCompositeMessage을(를) 호출합니다.\n(PixelCrushers.MessageSystem)")]
    public class GEF_PixelCrushers_MessageSystem_SendCompositeMessage_System_Object_string : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) sender")]
        [Tooltip("'Object' 타입의 인자입니다.")]
        public BBParameter<global::System.Object> Arg_sender;

        [Name("(▼) message")]
        [Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<string> Arg_message;

        protected override string info
        {
            get { return "MessageSystem.SendCompositeMessage(" + Arg_sender + ", " + Arg_message + ")"; }
        }

        protected override void OnExecute()
        {
            try
            {
                // Both arguments are read once, sender first, at the moment the action executes,
                // so later blackboard changes do not affect this send.
                var _sender = Arg_sender.value;
                var _message = Arg_message.value;
                global::PixelCrushers.MessageSystem.SendCompositeMessage(_sender, _message);
                EndAction(true);
            }
            catch (Exception e)
            {
                Debug.LogError("[GEF : SendCompositeMessage($global::System.Object, $string)] " + (agent != null ? agent.name : "null") + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
