/// <summary>
/// 자동 생성된 코드
/// 대상: DebugPrinter.PrintLog
/// </summary>
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
    /// <summary>
    /// Forwards a blackboard string to the static DebugPrinter.PrintLog as a graph action and ends
    /// successfully once the call returns. Any exception is caught, logged with the agent name or
    /// "null", and turns the result into failure.
    /// </summary>
    [Category("✫ TalviNex/DebugPrinter")]
    [Name("[GEF] PrintLog($string) (DebugPrinter)")]
    [Description("[자동 생성됨] DebugPrinter의 메서드 PrintLog을(를) 호출합니다.\n(DebugPrinter)")]
    public class GEF_DebugPrinter_PrintLog_string : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) message")]
        [Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<string> Arg_message;

        protected override string info => $"DebugPrinter.PrintLog({Arg_message})";

        protected override void OnExecute()
        {
            try
            {
                // The value is passed straight through, so a null or empty string reaches PrintLog
                // unchanged.
                global::DebugPrinter.PrintLog(Arg_message.value);
                EndAction(true);
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : PrintLog($string)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
