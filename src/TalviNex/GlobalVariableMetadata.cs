using System;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 전역 변수의 정보.
    /// </summary>
    [Serializable]
    public struct GlobalVariableMetadata
    {
        /// <summary>
        /// 변수 사용 여부
        /// </summary>
        /// <remarks>역직렬화 순서에 문제가 생기지 않도록 유지하세요!</remarks>
        public bool Use;

        /// <summary>
        /// Its ValueType fixes which dictionary holds the variable at runtime.
        /// </summary>
        public GlobalVariableData InitialValue;
    }
}
