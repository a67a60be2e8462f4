using System;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 전역변수의 값 데이터를 표현합니다.\n
    /// 각 전역변수의 <see cref="ValueType"/> 속성에 해당하는 프로퍼티에
    /// 값을 대입해 사용하세요.
    /// </summary>
    [Serializable]
    public struct GlobalVariableData
    {
        /// <summary>
        /// 데이터의 타입을 표현합니다.
        /// </summary>
        public Type ValueType;

        /// <summary>
        /// <see cref="ValueType"/>가 <see cref="Type.Boolean"/> 인 경우,
        /// 이 프로퍼티에 값을 대입해 사용하세요.
        /// </summary>
        [field: SerializeField]
        public bool BoolValue { get; set; }

        /// <summary>
        /// <see cref="ValueType"/>가 <see cref="Type.Int"/> 인 경우,
        /// 이 프로퍼티에 값을 대입해 사용하세요.
        /// </summary>
        [field: SerializeField]
        public int IntValue { get; set; }

        /// <summary>
        /// <see cref="ValueType"/>가 <see cref="Type.String"/> 인 경우,
        /// 이 프로퍼티에 값을 대입해 사용하세요.
        /// </summary>
        [field: SerializeField]
        public string StringValue { get; set; }

        /// <summary>
        /// Stored as a byte, so reordering or inserting members changes what serialized assets
        /// mean.
        /// </summary>
        public enum Type : byte
        {
            /// <summary>
            /// 참/거짓 ON/OFF 혹은 YES/NO 로 표현될 수 있는 값 입니다.
            /// </summary>
            Boolean,

            /// <summary>
            /// 정수 0, 1, 9999, -1 ... 등의 값 입니다.
            /// </summary>
            Int,

            /// <summary>
            /// 임의의 문자열을 나타냅니다. 대화문, 식별자 등이 이에 해당합니다.
            /// </summary>
            String
        }
    }
}
