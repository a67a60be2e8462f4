/*
 * Has the agent cat's audio controller play its flee sound, then ends the task.
 */
using ParadoxNotion.Design;

using TalviNex.Cat;

namespace TalviNex
{

    [Category("✫ TalviNex/Audio")]
    [Description("절반의 확률로 고양이가 도망칠 때 내는 소리를 출력합니다.")]
    public class PlayCatFleeAudio : global::NodeCanvas.Framework.ActionTask<CatController>
    {
        protected override void OnExecute()
        {
            agent.CatAudioController.PlayFleeAudio();
            EndAction();
        }
    }
}
