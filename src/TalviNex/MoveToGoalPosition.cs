/*
 * Action that moves a Rigidbody2D agent toward GoalPosition in a coroutine on the graph's router,
 * stepping once per physics tick until the agent is within ReachDistance. Each step either hands
 * direction and speed to a FixedUpdateMover on the agent or, if there is none, moves the body
 * position directly. OnExecute starts the coroutine and OnStop cancels it. On arrival the
 * coroutine stops the agent and ends the action.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections;
using UnityEngine;

namespace TalviNex
{
    public class MoveToGoalPosition : ActionTask<Rigidbody2D>
    {
        public BBParameter<Vector3> GoalPosition;
        public BBParameter<float> Speed = 5f;
        public BBParameter<float> ReachDistance = 0.25f;

        [UnityEngine.Header("Animator가 없으면 그래프 소유자로부터 가져옵니다.")]
        public BBParameter<Animator> Animator;

        public BBParameter<string> AnimationName;
        public BBParameter<int> AnimationLayer;

        private FixedUpdateMover _fixedUpdateMover;
        private readonly WaitForFixedUpdate _waitForFixedUpdate = new WaitForFixedUpdate();
        private Coroutine _fixedUpdateCoroutine;

        protected override string OnInit()
        {
            agent.TryGetComponent(out _fixedUpdateMover);

            // Falls back to the agent's own Animator only when none is assigned, and writes the
            // result back into the parameter.
            if (Animator.value == false)
            {
                Animator.value = agent.GetComponent<Animator>();
            }

            return null;
        }

        protected override void OnExecute()
        {
            // If the agent is already within range, the action ends successfully without starting
            // a coroutine.
            if (IsReached())
            {
                EndAction();
                return;
            }

            // The coroutine needs an active router; without one the action fails.
            if (router == null ||
                router.isActiveAndEnabled == false)
            {
                Debug.LogError($"[MoveToGoalPosition] 라우터가 비활성화 되어있어 액션을 수행하지 못했습니다.", agent.gameObject);
                EndAction(false);
                return;
            }

            // Stops a coroutine left over from an earlier run, so two loops are not left driving
            // the agent at once.
            if (_fixedUpdateCoroutine != null)
            {
                router.StopCoroutine(_fixedUpdateCoroutine);
            }

            _fixedUpdateCoroutine = router.StartCoroutine(OnFixedUpdate());
        }


        protected override void OnStop(bool interrupted)
        {
            if (_fixedUpdateCoroutine != null)
            {
                router.StopCoroutine(_fixedUpdateCoroutine);
                _fixedUpdateCoroutine = null;
            }
        }

        private IEnumerator OnFixedUpdate()
        {
            yield return _waitForFixedUpdate;

            while (isRunning && !IsReached())
            {
                Vector2 direction = ((Vector2)GoalPosition.value - agent.position).normalized;

                PlayAnimationIfPossible(Animator.value, direction, AnimationName.value);

                float speed = Speed.value;
                MoveToDirection(speed, direction);

                yield return _waitForFixedUpdate;
            }

            // Zero speed and direction are sent so that a FixedUpdateMover stops; in the
            // direct-move branch this step moves nothing.
            MoveToDirection(0f, Vector2.zero);
            EndAction();

            _fixedUpdateCoroutine = null;
        }

        private void PlayAnimationIfPossible(Animator animator, Vector3 direction, string name)
        {
            if (animator == false ||
                string.IsNullOrEmpty(name))
            {
                return;
            }

            animator.SetFloat("Look X", direction.x);
            animator.SetFloat("Look Y", direction.y);
            animator.Play(name, AnimationLayer.value);
        }

        private void MoveToDirection(float speed, Vector2 direction)
        {
            if (_fixedUpdateMover == false)
            {
                // In direct movement, speed is clamped to 0–100 and each tick's step is capped at
                // 0.6 units. At speed 50 with a 0.02 s fixed step, the 1.0 step is cut to 0.6.
                speed = Mathf.Clamp(speed, 0, 100f);
                Vector2 velocity = direction * speed * UnityEngine.Time.fixedDeltaTime;
                velocity = Vector2.ClampMagnitude(velocity, 0.6f);
                agent.position += velocity;
            }
            else
            {
                _fixedUpdateMover.SetValues(direction, speed);
            }
        }

        private bool IsReached()
        {
            // Squared distances avoid a square root, so ReachDistance 0.25 is compared against
            // 0.0625. Only the x and y of GoalPosition count.
            float sqrDistance = (agent.position - (Vector2)GoalPosition.value).sqrMagnitude;
            float reachedSqrDistance = ReachDistance.value * ReachDistance.value;

            return sqrDistance <= reachedSqrDistance;
        }
    }
}
