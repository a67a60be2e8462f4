using TalviNex.Manufacture.Module.Progression;
using UnityEngine;

namespace TalviNex.Manufacture.Module
{
    // Drives the machine's animator: one animator state per progression state (Idle, Working,
    // Finished), a progress parameter, and the cutscene body that stands in for the player while
    // a machine like the juicer plays its working clip.
    public class ManufactureAnimatorModule : ManufactureMachineModule
    {
        private static readonly int ProgressParameter = Animator.StringToHash("Progress");

        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private GameObject _cutscenePlayer;

        public Transform PlayerTransform => PlayerCharacterFinder.GameObject ? PlayerCharacterFinder.GameObject.transform : null;

        public override void OnMachineInitialized()
        {
            if (!_animator)
            {
                _animator = GetComponentInChildren<Animator>(true);
            }
        }

        public void SetState(ManufactureProgressionState state)
        {
            if (_animator)
            {
                _animator.Play(state.ToString(), 0);
            }
        }

        public void SetProgress(float normalizedProgress) => SetFloat(ProgressParameter, normalizedProgress);

        public void SetFloat(int parameter, float value)
        {
            if (_animator)
            {
                _animator.SetFloat(parameter, value);
            }
        }

        public void SetTrigger(int parameter)
        {
            if (_animator)
            {
                _animator.SetTrigger(parameter);
            }
        }

        public void ResetTrigger(int parameter)
        {
            if (_animator)
            {
                _animator.ResetTrigger(parameter);
            }
        }

        public void SetAnimatorSpeed(float speed)
        {
            if (_animator)
            {
                _animator.speed = speed;
            }
        }

        // Normalized time of the current state's clip; 1 once it has played through.
        public float GetNormalizedTime() => _animator ? _animator.GetCurrentAnimatorStateInfo(0).normalizedTime : 1f;

        public void SetPlayerActive(bool active)
        {
            var player = PlayerCharacterFinder.GameObject;
            if (player)
            {
                player.SetActive(active);
            }
        }

        public void SetCutscenePlayerActive(bool active)
        {
            if (_cutscenePlayer)
            {
                _cutscenePlayer.SetActive(active);
            }
        }
    }
}
