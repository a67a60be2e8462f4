/*
 * Moves the agent along a WaypointComponent path at a constant rate. The work is driven by
 * OnUpdate until done, or by a coroutine after the action has already ended. Process advances the
 * normalized position _t from 0 to past 1, and Move places the agent at that point. When an
 * Animator is present, Move also feeds the movement direction to its Look X and Look Y parameters.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections;
using UnityEngine;
using Bg.WaypointSystemForTimeline;
using ParadoxNotion;

namespace TalviNex.NodeCanvas
{
    [ParadoxNotion.Design.Category("✫ TalviNex/Movement")]
    [ParadoxNotion.Design.Description("입력된 WaypointComponent를 따라 움직입니다.")]
    public class MoveWaypoint : global::NodeCanvas.Framework.ActionTask<Transform>
    {
        [BlackboardOnly]
        public global::NodeCanvas.Framework.BBParameter<WaypointComponent> Waypoint;
        public global::NodeCanvas.Framework.BBParameter<bool> UseLookDirectionNormalize = true;
        public global::NodeCanvas.Framework.BBParameter<float> MoveSpeed;
        public global::NodeCanvas.Framework.BBParameter<bool> WaitUntil = true;
        private bool _hasAnimator;
        private Animator _animator;
        private readonly static int _lookX = Animator.StringToHash("Look X");
        private readonly static int _lookY = Animator.StringToHash("Look Y");

        private float _t;
        private float _duration;

        protected override string info
        {
            get
            {
                return string.Format("Move Waypoint ({0}, speed={1})", agentInfo, MoveSpeed);
            }
        }

        #region NodeMethod
        protected override string OnInit()
        {
            _hasAnimator = agent.TryGetComponent(out _animator);
            // Duration in seconds is path length divided by speed; a length of 10 at speed 5 gives
            // 2 seconds. It is computed once at init, so later changes to Waypoint or MoveSpeed do
            // not affect it.
            _duration = WaypointUtility.GetWaypointLength(Waypoint.value.wayPoints) / MoveSpeed.value;
            return null;
        }
        protected override void OnExecute()
        {
            _t = 0f;
            // When not waiting, the coroutine runs on its own and the action ends immediately;
            // when waiting, nothing starts here and OnUpdate does the work.
            if (WaitUntil.value == false)
            {
                StartCoroutine(ProcessRoutine());
                EndAction(true);
            }
        }

        protected override void OnUpdate()
        {
            if (WaitUntil.value == false) return;
            if(Process())
                EndAction(true);
        }

        private IEnumerator ProcessRoutine()
        {
            bool isFinished = false;
            while (isFinished == false)
            {
                isFinished = Process();
                yield return null;
            }
        }

        /// <summary>
        /// Moves to _t, then advances it by the frame's share of the duration; once _t passes 1,
        /// the agent is placed at the path end and true is returned. With a 2 second duration at 60
        /// frames per second, each step adds about 0.0083.
        /// </summary>
        private bool Process()
        {
            if (_t > 1f)
            {
                Move(1f);
                return true;
            }
            else
            {
                Move(_t);
                _t += UnityEngine.Time.deltaTime / _duration;
                return false;
            }
        }

        private void Move(float t)
        {
            Vector3 prevPosition = agent.position;
            Vector3 curPosition = Waypoint.value.GetPoint(t);
            agent.position = curPosition;

            if (_hasAnimator)
            {
                Vector2 lookDirection = (curPosition - prevPosition).normalized;
                
                // At the first point the agent may not have moved yet, so the first path segment
                // gives the facing instead.
                if(t <= 0 && Waypoint.value.wayPoints.Count >= 2)
                    lookDirection = (Vector2)(Waypoint.value.wayPoints[1].position - Waypoint.value.wayPoints[0].position).normalized;

                Vector2 lookDirectionNormalize = lookDirection;
                if(UseLookDirectionNormalize.value)
                {
                    // Passes 8 to Utility.DirectionNormalize and discards its out value.
                    lookDirectionNormalize = Utility.Utility.DirectionNormalize(lookDirectionNormalize, out _, 8);
                }

                _animator.SetFloat(_lookX, lookDirectionNormalize.x);
                _animator.SetFloat(_lookY, lookDirectionNormalize.y);
            }
        }
        #endregion
    }
}
