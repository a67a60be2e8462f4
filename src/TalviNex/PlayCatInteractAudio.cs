/*
 * Has the agent cat's audio controller play its interaction sound, then ends the task.
 */
using ParadoxNotion.Design;

using TalviNex.Cat;

namespace TalviNex
{

    [Category("✫ TalviNex/Audio")]
    [Description("고양이가 상호작용할 때 내는 소리를 출력합니다.")]
    public class PlayCatInteractAudio : global::NodeCanvas.Framework.ActionTask<CatController>
    {
        protected override void OnExecute()
        {
            agent.CatAudioController.PlayInteractAudio();
            EndAction();
        }
    }
}
