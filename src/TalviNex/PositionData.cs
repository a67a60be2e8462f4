using System;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 씬 이름과 위치값을 가지는 데이터
    /// </summary>
    [Serializable]
    public class PositionData
    {
        /// <summary>
        /// 씬 이름
        /// </summary>
        public string SceneName;

        /// <summary>
        /// 현재 위치 데이터
        /// </summary>
        public Vector3 Position;
    }
}
