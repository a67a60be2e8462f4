/*
 * Serializable helper that sets the bound Animator's speed and then plays the named state on layer
 * 0, restarting it from the start; it only logs a warning when no Animator is bound.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Serialization.FullSerializer;
using UnityEngine;

namespace TalviNex.NodeCanvas {
    [System.Serializable]
    public class AnimatorPlayerWithStateName {
        public BBParameter<Animator> Animator = new BBParameter<Animator>();
        
        public BBParameter<string> StateName;
        public void Play(float speed) {
            if (Animator.value == null) {
                Debug.LogWarning("[AnimatorPlayerWithStateName] Animator가 존재하지 않아 애니메이션을 실행할 수 없습니다.");
                return;
            }
            
            Animator.value.speed = speed;
            Animator.value.Play(StateName.value, 0);
        }
    }
}
