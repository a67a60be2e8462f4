using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

namespace TalviNex.UI.Core.UVMP.Components
{
    /// <summary>
    /// 게이지 단계 모델이 제공해야 하는 스키마입니다.
    /// </summary>
    public interface IGaugeStepModelSchema
    {
        /// <summary>
        /// 0~1 범위의 정규화된 진행 비율을 반환합니다.
        /// </summary>
        float Percentage { get; }

        /// <summary>
        /// 상태 통과 판정을 위한 위치 값을 반환합니다.
        /// </summary>
        float Position { get; }

        /// <summary>
        /// 조건을 충족했을 때 호출됩니다.
        /// </summary>
        event UnityAction OnQualified;

        /// <summary>
        /// 충족했던 조건이 해제될 때 호출됩니다.
        /// </summary>
        event UnityAction OnDisqualified;

        /// <summary>
        /// 수동으로 OnQualified를 발생시킵니다.
        /// </summary>
        void BroadcastQualified();

        /// <summary>
        /// 수동으로 OnDisqualified를 발생시킵니다.
        /// </summary>
        void BroadcastDisqualified();
    }
}
