/*
 * Rotates the agent about z so its up axis points at a target position or Transform, either at
 * once or through a coroutine from Utility.LookAtTarget.
 */
using TalviNex.Utility;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.NodeCanvas
{
    [ParadoxNotion.Design.Category("✫ TalviNex/Movement")]
    [ParadoxNotion.Design.Description("입력 받은 방향을 바라보도록 회전합니다.")]
    public class LookAt2D : global::NodeCanvas.Framework.ActionTask<Transform>
    {
        public global::NodeCanvas.Framework.BBParameter<bool> UseTransform;
        [ParadoxNotion.Design.ShowIf("_useTransform", 0)]
        public global::NodeCanvas.Framework.BBParameter<Vector2> TargetPosition;
        [ParadoxNotion.Design.ShowIf("_useTransform", 1)]
        public global::NodeCanvas.Framework.BBParameter<Transform> TargetTransform;
        public global::NodeCanvas.Framework.BBParameter<bool> UseLerp;
        [ParadoxNotion.Design.ShowIf("_useLerp", 1)]
        public global::NodeCanvas.Framework.BBParameter<float> LerpSpeed = 1f;
        public global::NodeCanvas.Framework.BBParameter<bool> WaitUntilFinish;
        private float _rotationZ;
        private float _time;

        private bool _useTransform => UseTransform.value;
        private bool _useLerp => UseLerp.value;

        #region NodeMethod
        protected override string info => $"{agent} Look at {(_useTransform == true ? "Transform " + TargetTransform.name : TargetPosition.ToString())}";
        protected override void OnExecute()
        {
            Vector2 target = _useTransform == true ? (Vector2)TargetTransform.value.position : TargetPosition.value;
            Vector2 pointOnCircle = target - (Vector2)agent.position;
            // Gives the angle of the offset from the +x axis in degrees, signed by y, minus 90 so
            // that 0 means facing up. Straight up gives 90 − 90 = 0; straight right gives 0 − 90 =
            // −90, since Mathf.Sign returns 1 for 0; straight down gives −90 − 90 = −180.
            _rotationZ = (Mathf.Acos(pointOnCircle.x / pointOnCircle.magnitude) * 180 / Mathf.PI) * Mathf.Sign(pointOnCircle.y) - 90;


            if (_useLerp == true)
            {
                // Without waiting, the coroutine keeps turning the agent after the action has
                // ended; with waiting, EndAction is passed as its callback.
                if (WaitUntilFinish.value == false)
                {
                    StartCoroutine(Utility.Utility.LookAtTarget(agent, _rotationZ, LerpSpeed.value, null));
                    EndAction();
                    return;
                }
                StartCoroutine(Utility.Utility.LookAtTarget(agent, _rotationZ, LerpSpeed.value, EndAction));
                return;
            }
            // Without lerp, the rotation is set directly and the action ends in the same call.
            agent.rotation = Quaternion.Euler(0f, 0f, _rotationZ);
            EndAction(true);
        }
        #endregion
    }
}
