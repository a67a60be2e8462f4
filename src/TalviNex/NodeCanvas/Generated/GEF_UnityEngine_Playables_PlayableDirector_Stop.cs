/*
 * Stops the PlayableDirector agent from a NodeCanvas action, and the task ends with success as
 * soon as Stop returns. If anything throws, the exception is logged and the task fails.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/UnityEngine/Playables/PlayableDirector")]
    [Name("[GEF] Stop() (PlayableDirector)")]
    [Description("[자동 생성됨] PlayableDirector의 메서드 Stop을(를) 호출합니다.\n(UnityEngine.Playables.PlayableDirector)")]
    public class GEF_UnityEngine_Playables_PlayableDirector_Stop : ActionTask<UnityEngine.Playables.PlayableDirector>
    {
        protected override string info
        {
            get
            {
                return base.agentInfo + " → Stop()";
            }
        }

        // 노드 실행 시 호출되는 메서드
        protected override void OnExecute()
        {
            try
            {
                // Stop ends playback and destroys the director's playable graph.
                agent.Stop();
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError($"[GEF : Stop()] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
