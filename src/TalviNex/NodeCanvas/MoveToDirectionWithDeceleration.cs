/*
 * Drives a Rigidbody2D agent along Direction for Time seconds. It holds Speed until
 * DecelerateTimePercent of Time has passed, then lowers it by Deceleration per second. Each update
 * passes the direction and current speed to a FixedUpdateMover on the agent when one exists.
 * Otherwise it builds and executes a MoveCommand directly.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;
using Time = UnityEngine.Time;

namespace TalviNex.NodeCanvas
{
    [ParadoxNotion.Design.Category("✫ TalviNex/Movement")]
    [ParadoxNotion.Design.Description("입력 받은 방향을 향해 특정 시점부터 감속하며 움직이게 합니다.")]
    public class MoveToDirectionWithDeceleration : global::NodeCanvas.Framework.ActionTask<Rigidbody2D>
    {
        public global::NodeCanvas.Framework.BBParameter<Vector3> Direction;
        public global::NodeCanvas.Framework.BBParameter<float> Speed;
        public global::NodeCanvas.Framework.BBParameter<float> Deceleration;
        public global::NodeCanvas.Framework.BBParameter<float> DecelerateTimePercent;
        public global::NodeCanvas.Framework.BBParameter<float> Time;
        private FixedUpdateMover _fixedUpdateMover;
        private float _currentTime;
        private float _currentSpeed;
        protected override string info
        {
            get
            {
                return string.Format(string.Format("Move to {0} as {1}", Direction, Speed));
            }
        }

        #region 노드 메서드
        protected override string OnInit()
        {
            // Looked up only once, so a FixedUpdateMover added after init is not used, and without
            // one every update falls back to MoveCommand.
            _fixedUpdateMover = agent.GetComponent<FixedUpdateMover>();
            return null;
        }

        protected override void OnExecute()
        {
            _currentTime = 0f;
            // Every run starts again from the full Speed.
            _currentSpeed = Speed.value;
        }

        protected override void OnUpdate()
        {
            if (_fixedUpdateMover == null)
            {
                MoveCommand moveCommand = new MoveCommand(agent, Direction.value, _currentSpeed);
                moveCommand.Execute();
            }
            else
            {
                _fixedUpdateMover.SetValues(Direction.value, _currentSpeed);
            }

            // DecelerateTimePercent acts as a fraction of Time. With Time 2 and 0.5, slowing
            // starts once 1 s has elapsed, and with Speed 4 and Deceleration 4 the speed reaches 0
            // at about 2 s.
            if (_currentTime >= Time.value * DecelerateTimePercent.value)
            {
                // Lowers a per-run copy of the speed, leaving the Speed parameter untouched,
                // and keeps it from going below zero.
                _currentSpeed = Mathf.Max(0f, _currentSpeed - Deceleration.value * UnityEngine.Time.deltaTime);
            }

            if (_currentTime >= Time.value)
            {
                EndAction();
            }
            // Time advances after the checks, so the ending update has still moved the agent once.
            _currentTime += UnityEngine.Time.deltaTime;
        }
        #endregion
    }
}
