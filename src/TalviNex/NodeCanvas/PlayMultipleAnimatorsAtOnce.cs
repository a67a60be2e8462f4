/*
 * Action that starts several Animators together, each on its own state at a shared speed. It can
 * end immediately or wait for animations to finish. Waiting uses the task's elapsedTime against
 * each Animator's layer-0 state length divided by its speed. It waits either for all players, or
 * by a single state length.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Animation")]
    public class PlayMultipleAnimatorsAtOnce : ActionTask
    {
        public BBParameter<float> Speed = 1.0f;
        /// <summary>
        /// Each entry pairs an Animator parameter with a state name and does its own playing.
        /// </summary>
        public AnimatorPlayerWithStateName[] AnimatorPlayers;
        public bool WaitActionFinish = true;
        public bool WaitAllAnimation;

        protected override string info
        {
            get
            {
                string infoTxt = "다수의 애니메이터를 동시에 재생시켜주는 태스크로써,\n 각 애니메이터마다 별도로 입력받은 애니메이션 스테이트를 재생합니다.";

                if (AnimatorPlayers != null && AnimatorPlayers.Length > 0)
                {
                    infoTxt = "";
                    foreach (AnimatorPlayerWithStateName animatorPlayer in AnimatorPlayers)
                    {
                        if (animatorPlayer == null || animatorPlayer.Animator == null ||
                            animatorPlayer.StateName == null)
                            continue;

                        string animationName = animatorPlayer.StateName.value ?? animatorPlayer.StateName.name;

                        infoTxt += $"{animatorPlayer.Animator.name}의 {animationName} 애니메이션\n";
                    }

                    if (!infoTxt.Equals(string.Empty))
                    {
                        infoTxt += "을 동시 재생";
                    }
                }

                return infoTxt;
            }
        }

        /// <summary>
        /// Every player is started in the same frame with the same speed value.
        /// </summary>
        protected override void OnExecute()
        {
            foreach (AnimatorPlayerWithStateName player in AnimatorPlayers)
            {
                player.Play(Speed.value);
            }

            // Without WaitActionFinish the action succeeds here, and OnUpdate returns early from
            // then on.
            if (!WaitActionFinish)
            {
                EndAction(true);
            }
        }

        // ReSharper disable once MethodTooLong
        protected override void OnUpdate()
        {
            // Matches the early success in OnExecute.
            if (!WaitActionFinish)
            {
                return;
            }

            if (WaitAllAnimation)
            {
                if (IsAllAnimationFinished())
                {
                    EndAction();
                }

                return;
            }

            // The loop keeps overwriting these, so the values that stay come from the last player
            // whose Animator is set.
            AnimatorStateInfo animatorStateInfo = default;
            float animationSpeed = 0f;

            foreach (AnimatorPlayerWithStateName player in AnimatorPlayers)
            {
                if (player.Animator != null && player.Animator.value != null)
                {
                    animatorStateInfo = player.Animator.value.GetCurrentAnimatorStateInfo(0);
                    animationSpeed = player.Animator.value.speed;
                }
            }

            // Speed 0 would never finish by time, so the action ends here.
            if (animationSpeed == 0f)
            {
                EndAction();
            }

            // For example, a 2 s state at speed 2 ends once 1 s has elapsed.
            if (elapsedTime >= animatorStateInfo.length / animationSpeed)
            {
                EndAction();
            }
        }

        /// <summary>
        /// True only when no animator with non-zero speed is still within its layer-0 state length.
        /// Animators with no value, or with speed 0, count as finished.
        /// </summary>
        bool IsAllAnimationFinished()
        {
            foreach (AnimatorPlayerWithStateName player in AnimatorPlayers)
            {
                Animator animator = player.Animator.value;

                if (animator)
                {
                    AnimatorStateInfo animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
                    float animationSpeed = animator.speed;

                    // The first animator still playing makes the whole check false.
                    if (animationSpeed != 0f && elapsedTime < animatorStateInfo.length / animationSpeed)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
