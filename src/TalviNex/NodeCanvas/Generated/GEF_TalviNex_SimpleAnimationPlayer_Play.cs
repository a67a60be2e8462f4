/*
 * Exposes SimpleAnimationPlayer.Play as a NodeCanvas action without arguments. It starts playback
 * on the bound agent and ends the action in the same call, with success if Play returns. The node
 * does not wait for any animation to finish.
 */
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [ParadoxNotion.Design.Category("✫ TalviNex/TalviNex/SimpleAnimationPlayer")]
    [ParadoxNotion.Design.Name("[GEF] Play() (SimpleAnimationPlayer)", 0)]
    [ParadoxNotion.Design.Description("[자동 생성됨] SimpleAnimationPlayer의 메서드 Play을(를) 호출합니다.\n(TalviNex.SimpleAnimationPlayer)")]
    public class GEF_TalviNex_SimpleAnimationPlayer_Play : global::NodeCanvas.Framework.ActionTask<TalviNex.SimpleAnimationPlayer>
    {
        protected override string info
        {
            get { return agentInfo + " → Play()"; }
        }

        protected override void OnExecute()
        {
            try
            {
                agent.Play();
                EndAction(true);
            }
            catch (System.Exception e)
            {
                // Before ending with failure, the log line names the method, the agent and the
                // exception's message and stack trace.
                UnityEngine.Debug.LogError("[GEF : " + "Play()" + "] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
