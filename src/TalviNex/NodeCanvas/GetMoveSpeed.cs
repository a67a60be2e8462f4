/*
 * Measures whether the agent has moved over a window of frames, and writes IsMoving and a
 * units-per-second Speed to the blackboard. OnInit and OnExecute both reset the baseline position
 * and the frame counter. OnUpdate spends FrameCount updates only counting, and the next update
 * compares the current position with the baseline, writes the results and ends the task.
 */
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [ParadoxNotion.Design.Category("✫ TalviNex/Movement")]
    [ParadoxNotion.Design.Description("움직이고 있는지 여부를 IsMoving 값으로 반환하고, 움직이고 있을 경우 초당 이동거리를 Speed로 반환합니다. FrameCount는 항상 1 이상이어야 합니다.")]
    public class GetMoveSpeed : global::NodeCanvas.Framework.ActionTask<Transform>
    {
        public global::NodeCanvas.Framework.BBParameter<bool> IsMoving;
        /// <summary>
        /// Set to 0 whenever IsMoving is false.
        /// </summary>
        public global::NodeCanvas.Framework.BBParameter<float> Speed;

        [PixelCrushers.HelpBox("몇 프레임 동안 이동했는지 확인할지 입력하는 값입니다. FrameCount는 항상 1 이상이어야 합니다.", PixelCrushers.HelpBoxMessageType.None)]
        public global::NodeCanvas.Framework.BBParameter<int> FrameCount;
        /// <summary>
        /// Baseline position for the distance measurement, taken again at the start of each run.
        /// </summary>
        private Vector3 _lastFramePosition;
        private int _count;

        #region NodeMethod
        protected override string OnInit()
        {
            IsMoving.SetValue(false);
            Speed.SetValue(0f);

            // Clamped to at least 1 so the divisor in the speed formula is never zero.
            if (FrameCount.value < 1)
            {
                FrameCount.SetValue(1);
            }
            _lastFramePosition = agent.position;
            _count = 0;
            return null;
        }
        protected override void OnExecute()
        {
            _lastFramePosition = agent.position;
            _count = 0;
        }
        protected override void OnUpdate()
        {
            // With FrameCount 3, updates one to three only count, and the fourth one does the
            // measuring.
            if (_count < FrameCount.value)
            {
                _count++;
                return;
            }

            // Unity's Vector3 inequality uses a small tolerance, so a movement under about 0.00001
            // units is reported as not moving.
            if (_lastFramePosition != agent.position)
            {
                Vector3 frameCapturedPosition = agent.position;
                float distance = Vector3.Distance(_lastFramePosition, frameCapturedPosition);
                _lastFramePosition = frameCapturedPosition;

                IsMoving.SetValue(true);
                // Uses only the current deltaTime, so uneven frame times skew the estimate. For
                // example, 0.5 units over 5 frames at 0.02 s each gives 0.5 / 0.1 = 5 units/s.
                Speed.SetValue(distance * (1f / (FrameCount.value * UnityEngine.Time.deltaTime)));
            }
            else
            {
                IsMoving.SetValue(false);
                Speed.SetValue(0f);
            }

            _count = 0;
            EndAction(true);
        }
        #endregion
    }
}
