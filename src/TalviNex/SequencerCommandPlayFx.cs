using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace TalviNex
{
    // 이펙트 재생
    public class SequencerCommandPlayFx : SequencerCommand
    {
        public void Awake()
        {
            // Plays the named state on the PlayerFx Animator.
            var animationName = GetParameterAs<string>(0, "");
            Component playerfx = GetSubject("PlayerFx");
            // The command finishes right after starting the animation.
            playerfx.GetComponent<Animator>().Play(animationName);
            Stop();
        }
    }
}
