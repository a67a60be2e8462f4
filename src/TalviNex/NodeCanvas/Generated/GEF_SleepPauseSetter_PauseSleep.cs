/*
 * Calls PauseSleep on the SleepPauseSetter component bound as the task's agent and ends at once
 * with success, or with failure after logging the exception with the agent's name and stack trace.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/SleepPauseSetter")]
    [Name("[GEF] PauseSleep() (SleepPauseSetter)")]
    [Description("[자동 생성됨] SleepPauseSetter의 메서드 PauseSleep을(를) 호출합니다.\n(SleepPauseSetter)")]
    public class GEF_SleepPauseSetter_PauseSleep : ActionTask<global::SleepPauseSetter>
    {
        protected override string info
        {
            get { return base.agentInfo + " → PauseSleep()"; }
        }

        protected override void OnExecute()
        {
            try
            {
                agent.PauseSleep();
                EndAction(true);
            }
            catch (Exception e)
            {
                // The exception is logged as an error and not rethrown, so the graph continues
                // with the failure result instead of halting.
                Debug.LogError("[GEF : PauseSleep()] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
