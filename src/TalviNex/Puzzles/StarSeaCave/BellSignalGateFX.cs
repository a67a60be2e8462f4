/*
 * Plays the bell gate's effect animation through the Play trigger. It plays the effect audio at
 * this object's position each time AnimationEvent_PlayEffectWhenBellRing is called. After
 * StopAudio, those calls play no sound, and nothing in this class turns the sound back on.
 */
using TalviNex.AudioControl;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class BellSignalGateFX : MonoBehaviour
    {
        // Field - Audio
        [FormerlySerializedAs("_fxAudioId"), SerializeField, NaughtyAttributes.Label("효과 오디오 Id")]
        private string _fxAudioID;

        // Field - Component
        [SerializeField, NaughtyAttributes.Label("애니메이터")]
        private Animator _animator;
        [SerializeField, NaughtyAttributes.Label("오디오 플레이어")]
        private LocationalAudioPlayer _locationalAudioPlayer;

        // Property
        private readonly int _playHash = Animator.StringToHash("Play");

        // RuntimeValue
        private bool _isStoppedAudio;


        public void PlayFX()
        {
            _animator.SetTrigger(_playHash);
        }

        public void AnimationEvent_PlayEffectWhenBellRing()
        {
            if (_isStoppedAudio)
            {
                return;
            }

            _locationalAudioPlayer.PlayAtPositionOfSelf(_fxAudioID);
        }

        public void StopAudio()
        {
            _isStoppedAudio = true;
        }
    }
}
