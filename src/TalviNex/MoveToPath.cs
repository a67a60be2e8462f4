/*
 * Action that walks a Rigidbody2D agent along a pathfinding Path's vectorPath, one waypoint at a
 * time, in a coroutine started on the graph's router. Each physics tick it skips waypoints already
 * within ReachDistance, moves toward the next one and writes the heading to LookDirectionOutput.
 * Reaching the last point, or losing the path, sends the OnReachEndOfPath custom event, which
 * Router_CustomEvent turns into a flag that ends the loop. OnStop cancels the coroutine and
 * unsubscribes from the router.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using ParadoxNotion.Services;
using Pathfinding;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace TalviNex
{
    public class MoveToPath : ActionTask<Rigidbody2D>
    {
        public BBParameter<Path> Path;
        public BBParameter<Vector3> LookDirectionOutput;
        public BBParameter<float> ReachDistance;
        public BBParameter<float> Speed;

        [UnityEngine.Header("Animator가 없으면 그래프 소유자로부터 가져옵니다.")]
        public BBParameter<Animator> Animator;

        public BBParameter<string> AnimationName;
        public BBParameter<int> AnimationLayer;

        /// <summary>
        /// Index into vectorPath of the waypoint being headed for. It only advances during a run
        /// and is reset in OnExecute and OnStop.
        /// </summary>
        private int _wayPointIndex;
        private Vector2 _nextWayPoint;
        /// <summary>
        /// Set only by Router_CustomEvent; the coroutine polls it to learn that the end was
        /// reached.
        /// </summary>
        private bool _isReachEndOfPathEventInvoked;
        private FixedUpdateMover _fixedUpdateMover;
        private readonly static WaitForFixedUpdate _waitForFixedUpdate = new WaitForFixedUpdate();
        private Coroutine _fixedUpdateCoroutine;

        protected override string OnInit()
        {
            agent.TryGetComponent(out _fixedUpdateMover);

            if (Animator.value == false)
            {
                Animator.value = agent.GetComponent<Animator>();
            }

            return null;
        }

        protected override void OnExecute()
        {
            // A missing path counts as nothing to do, so the action ends successfully.
            if (Path.value == null)
            {
                EndAction(true);
                return;
            }

            if (router == null ||
                router.isActiveAndEnabled == false)
            {
                Debug.LogError($"[MoveToPath] '{agent.name}'의 라우터가 비활성화 되어있어 액션을 수행하지 못했습니다.", agent.gameObject);
                EndAction(false);
                return;
            }

            _isReachEndOfPathEventInvoked = false;
            _wayPointIndex = 0;

            // Removing the handler before adding it keeps exactly one subscription when the action
            // runs again on the same router.
            router.onCustomEvent -= Router_CustomEvent;
            router.onCustomEvent += Router_CustomEvent;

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

            router.onCustomEvent -= Router_CustomEvent;

            // Resetting this state makes a restarted run begin from the first waypoint.
            _isReachEndOfPathEventInvoked = false;
            _wayPointIndex = 0;
        }

        private IEnumerator OnFixedUpdate()
        {
            yield return _waitForFixedUpdate;

            while (isRunning &&
                   _isReachEndOfPathEventInvoked == false)
            {
                GetDirectionToCurrentWaypointOfPath();

                if (IsReached(_nextWayPoint) == false)
                {
                    Vector2 currentPosition = agent.position;
                    Vector2 directionToNextWaypoint = (_nextWayPoint - currentPosition).normalized;
                    LookDirectionOutput.value = directionToNextWaypoint;

                    MoveToDirection(Speed.value, directionToNextWaypoint);
                    PlayAnimationIfPossible(Animator.value, directionToNextWaypoint, AnimationName.value);
                }

                yield return _waitForFixedUpdate;
            }

            if (_isReachEndOfPathEventInvoked && Path.value != null)
            {
                // On completion the agent is placed exactly on the last path point, keeping its
                // own z so sorting depth does not change; a cleared path leaves it where it is.
                Vector3 goalPosition = Path.value.vectorPath.Last();
                goalPosition.z = agent.transform.position.z;

                agent.transform.position = goalPosition;
            }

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

        private void GetDirectionToCurrentWaypointOfPath()
        {
            Path path = Path.value;

            // A path cleared mid-walk ends the walk through the same event as arriving.
            if (path == null)
            {
                SendEvent("OnReachEndOfPath");
                return;
            }

            bool reachingEnd = false;

            // Advances past every consecutive waypoint already in range. With points 0.1, 0.2 and
            // 3 units away and ReachDistance 0.25, the index moves from 0 to 2 in one tick. If the
            // last point is in range, the end event is sent instead.
            while (IsReached(path.vectorPath[_wayPointIndex]))
            {
                if (_wayPointIndex + 1 < path.vectorPath.Count)
                {
                    _wayPointIndex++;
                }
                else
                {
                    reachingEnd = true;
                    break;
                }
            }

            if (reachingEnd)
            {
                SendEvent("OnReachEndOfPath");
                return;
            }

            _nextWayPoint = path.vectorPath[_wayPointIndex];
        }

        private void MoveToDirection(float speed, Vector2 direction)
        {
            if (_fixedUpdateMover == false)
            {
                // In direct movement, speed is clamped to 0–100 and each tick's step is capped at
                // 0.6 units. Speed 40 with a 0.02 s fixed step gives a 0.8 step, which is cut to
                // 0.6.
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

        private bool IsReached(Vector2 goalPosition)
        {
            // Distances are compared in squared units, so ReachDistance 0.5 accepts a squared
            // distance of up to 0.25.
            float sqrDistance = (agent.position - goalPosition).sqrMagnitude;
            float reachedSqrDistance = ReachDistance.value * ReachDistance.value;

            return sqrDistance <= reachedSqrDistance;
        }

        private void Router_CustomEvent(string name, IEventData data)
        {
            // Any other custom event on the router is ignored.
            if (name != "OnReachEndOfPath")
                return;

            _isReachEndOfPathEventInvoked = true;
        }
    }
}
