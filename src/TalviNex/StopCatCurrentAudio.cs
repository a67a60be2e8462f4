/*
 * Has the agent cat's audio controller stop the sound it is currently playing, then ends the task.
 */
using ParadoxNotion.Design;
using TalviNex.Cat;
using UnityEngine;

namespace TalviNex
{
    [Category("✫ TalviNex/Audio")]

    [Description("고양이가 내고 있는 소리를 멈춥니다.")]
    public class StopCatCurrentAudio : global::NodeCanvas.Framework.ActionTask<CatController>
    {
        protected override void OnExecute()
        {
            agent.CatAudioController.StopCurrentAudio();
            EndAction();
        }
    }
}
