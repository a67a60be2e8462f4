/*
 * Calls Evaluate on the PlayableDirector agent of a NodeCanvas action, then ends the task with
 * success at once. If anything throws, the exception is logged and the task fails.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/UnityEngine/Playables/PlayableDirector")]
    [Name("[GEF] Evaluate() (PlayableDirector)")]
    [Description("[자동 생성됨] PlayableDirector의 메서드 Evaluate을(를) 호출합니다.\n(UnityEngine.Playables.PlayableDirector)")]
    public class GEF_UnityEngine_Playables_PlayableDirector_Evaluate : ActionTask<UnityEngine.Playables.PlayableDirector>
    {
        protected override string info
        {
            get
            {
                return base.agentInfo + " → Evaluate()";
            }
        }

        // 노드 실행 시 호출되는 메서드
        protected override void OnExecute()
        {
            try
            {
                // Evaluate samples the timeline at the director's current time without advancing
                // it, so that frame's state is applied even while playback is paused.
                agent.Evaluate();
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError($"[GEF : Evaluate()] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
