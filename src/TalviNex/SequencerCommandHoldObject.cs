/*
 * Forwards parameters 0 and 1 to ObjectGrabberLuaCommands.HoldObject and finishes in the same
 * call. It logs a warning every time it runs.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;
using TalviNex.Grabbing.DialogueSystem;
using UnityEngine;

namespace TalviNex
{
    // 오브젝트 잡기 커맨드
    // ObjectGrabberLuaCommands
    public class SequencerCommandHoldObject : SequencerCommand
    {
        public void Awake()
        {
            Debug.LogWarning($"[{nameof(SequencerCommandHoldObject)}] 이 기능은 {nameof(TalviNex)}.{nameof(Grabbing)}.{nameof(Grabbing.DialogueSystem)}으로 이전되어야 합니다.");
            ObjectGrabberLuaCommands.HoldObject(GetParameter(0), GetParameter(1));
            Stop();
        }
    }
}
