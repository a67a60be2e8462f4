/// <summary>
/// 자동 생성된 코드
/// 대상: Opsive.Shared.Events.EventHandler.ExecuteEvent
/// </summary>
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
    /// <summary>
    /// Fires a global Opsive event by name through the static EventHandler.ExecuteEvent overload
    /// that takes only a string, so no object target is involved. The name comes from the
    /// blackboard and the task needs no agent. The node ends in the same execution, failing with a
    /// logged error only when the call throws.
    /// </summary>
    [Category("✫ TalviNex/Opsive/Shared/Events/EventHandler")]
    [Name("[GEF] ExecuteEvent($string) (EventHandler)")]
    [Description("[자동 생성됨] EventHandler의 메서드 ExecuteEvent을(를) 호출합니다.\n(Opsive.Shared.Events.EventHandler)")]
    public class GEF_Opsive_Shared_Events_EventHandler_ExecuteEvent_string : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) eventName")]
        [Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<string> Arg_eventName;

        protected override string info => $"EventHandler.ExecuteEvent({Arg_eventName})";

        protected override void OnExecute()
        {
            try
            {
                // The name is read on every execution, so changing the blackboard variable changes
                // which event fires without editing the graph.
                var p0 = Arg_eventName.value;
                global::Opsive.Shared.Events.EventHandler.ExecuteEvent(p0);
                EndAction(true);
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : ExecuteEvent($string)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
