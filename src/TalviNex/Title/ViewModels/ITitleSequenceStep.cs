using System.Collections;
using UnityEngine;

namespace TalviNex.Title.ViewModels
{
    /// <summary>
    /// SubTitle 시퀀스의 개별 단계를 정의하는 인터페이스
    /// </summary>
    public interface ITitleSequenceStep
    {
        /// <summary>
        /// 이 단계가 활성화되어야 하는지 여부를 반환합니다.
        /// </summary>
        bool ShouldActivate => true;

        /// <summary>
        /// 시퀀스 단계의 실행을 담당하는 코루틴
        /// </summary>
        IEnumerator Play();
    }
}
