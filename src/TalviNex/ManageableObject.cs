using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    /// <summary>
    /// 관리 가능한 대상 객체 클래스
    /// </summary>
    [RequireComponent(typeof(IGauge))]
    public class ManageableObject : MonoBehaviour
    {
        private IGauge _gauge;

        /// <summary>
        /// 관리 가능한 대상 객체 키
        /// </summary>
        [field: SerializeField]
        public string Key { get; private set; }

        /// <summary>
        /// 관리 가능한 대상 게이지 참조
        /// </summary>
        public IGauge Gauge => _gauge;

        /// <summary>
        /// The gauge is resolved once in Awake, so ManagementSubmit before Awake or after the gauge
        /// component is replaced uses a null or stale reference.
        /// </summary>
        private void Awake() => _gauge = GetComponent<IGauge>();

        /// <summary>
        /// 관리 제출 호출 메소드
        /// </summary>
        /// <param name="value">관리 제출 값</param>
        public void ManagementSubmit(float value) => _gauge.Recover(value);
    }
}
