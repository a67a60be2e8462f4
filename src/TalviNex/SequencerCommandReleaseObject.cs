/*
 * Forwards parameter 0 to ObjectGrabberLuaCommands.ReleaseObject and finishes in the same call. It
 * logs a warning every time it runs.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;
using TalviNex.Grabbing.DialogueSystem;
using UnityEngine;

namespace TalviNex
{
    // 오브젝트 놓기 커맨드
    // ObjectGrabberLuaCommands
    public class SequencerCommandReleaseObject : SequencerCommand
    {
        public void Awake()
        {
            Debug.LogWarning($"[{nameof(SequencerCommandReleaseObject)}] 이 기능은 {nameof(TalviNex)}.{nameof(Grabbing)}.{nameof(Grabbing.DialogueSystem)}으로 이전되어야 합니다.");
            ObjectGrabberLuaCommands.ReleaseObject(GetParameter(0));
            Stop();
        }
    }
}
