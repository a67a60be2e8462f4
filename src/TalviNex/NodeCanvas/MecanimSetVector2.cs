/*
 * Writes a Vector2 to two float parameters of the agent Animator, optionally passing it first
 * through Utility.DirectionNormalize with 8 as its last argument. Parameter names are hashed once
 * in OnInit, and OnExecute sets both floats and ends with success.
 */
using JetBrains.Annotations;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    /// <summary>
    /// 에니메이터 스크립트 내 기입한 변수 이름 기반 <see cref="Vector2"/>을 설정합니다.<br/>
    /// 값 설정에 정규화 여부를 선택할 수 있으며, 향후 8방향 값에 대한 정규화를 수행합니다.
    /// </summary>
    [UsedImplicitly, Category("✫ TalviNex/Setter"), Description("두 개의 변수를 가진 애니메이터 변수를 설정한다.")]
    public class MecanimSetVector2 : ActionTask<Animator>
    {
        public BBParameter<Vector2>             Value;
        public BBParameter<string>              XParameterName = "Look X";
        public BBParameter<string>              YParameterName = "Look Y";
        public BBParameter<bool>                SetNormalizedValue = true;
        private int                             _lookXID, _lookYID;
        protected override string info => $"{Value} 를 {agentParameterName}의 {XParameterName}, {YParameterName}로 지정";
        /// <summary>
        /// Hashes are computed only here, so changing XParameterName or YParameterName after
        /// initialization does not change which Animator parameters are set. Returning null reports
        /// no initialization error to NodeCanvas.
        /// </summary>
        protected override string OnInit()
        {
            _lookXID = Animator.StringToHash(XParameterName.value);
            _lookYID = Animator.StringToHash(YParameterName.value);
            return default;
        }
        protected override void OnExecute()
        {
            var processedValue = Value.value;
            if (SetNormalizedValue.value)
            {
                processedValue = Utility.Utility.DirectionNormalize(processedValue, out _, 8);
            }
            agent.SetFloat(_lookXID, processedValue.x);
            agent.SetFloat(_lookYID, processedValue.y);
            EndAction(true);
        }
    }
}
