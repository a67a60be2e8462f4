using Cinemachine;
using UnityEngine;

/// <summary>
/// A yield instruction that handles multiple virtual cameras' blending situations.
/// </summary>
namespace TalviNex.Utility
{
    public class WaitCameraBlending : CustomYieldInstruction
    {
        /// <summary>
        /// Two checks always wait, so a blend that starts a frame late is not mistaken for
        /// finished.
        /// </summary>
        private const int SKIP_FRAME_COUNT = 2;
        private readonly CinemachineBrain _brain;
        private int _frameCount;

        public WaitCameraBlending(CinemachineVirtualCameraBase virtualCamera)
        {
            // Picks the brain that could show this virtual camera.
            _brain = CinemachineCore.Instance.FindPotentialTargetBrain(virtualCamera);
        }

        public WaitCameraBlending(CinemachineBrain brain)
        {
            _brain = brain;
        }

        public override bool keepWaiting
        {
            get
            {
                // Blending flag off at starting frame.
                if (_frameCount < SKIP_FRAME_COUNT)
                {
                    _frameCount += 1;
                    return true;
                }

                // This value is off when blending is done.
                return _brain.IsBlending;
            }
        }
    }
}
