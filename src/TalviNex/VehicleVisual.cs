using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    /// <summary>
    /// Abstract base for vehicle presentation. VehicleController calls it in the same order as its
    /// IVehicle: Initialize, then Mount, then Idle or Move on each physics step, then Dismount,
    /// with OnCollision after fast impacts. Initialize caches the Animator on the driver and on the
    /// vehicle. The look hashes and the three UnityEvents are shared with subclasses, which decide
    /// when the events fire.
    /// </summary>
    public abstract class VehicleVisual : MonoBehaviour
    {
        /// <summary>
        /// Hashed once and shared by all subclasses, so the driver, vehicle and any other animator
        /// must use these exact parameter names.
        /// </summary>
        protected static readonly int _lookXHash = Animator.StringToHash("Look X");
        protected static readonly int _lookYHash = Animator.StringToHash("Look Y");

        [SerializeField] protected UnityEvent _onMove = new UnityEvent();
        [SerializeField] protected UnityEvent _onBoost = new UnityEvent();
        [SerializeField] protected UnityEvent _onBreakdown = new UnityEvent();

        protected Animator _driverAnimator;
        protected Animator _vehicleAnimator;

        /// <summary>
        /// 비주얼 컨테이너(플레이어 -> Look Direction이 전달됨) 및 탈것 비주얼 초기화
        /// </summary>
        public virtual void Initialize(GameObject driver, GameObject vehicle)
        {
            _driverAnimator = driver.GetComponent<Animator>();
            _vehicleAnimator = vehicle.GetComponent<Animator>();
        }

        public abstract void Mount(Vector2 input, bool isBreakdown);

        public abstract void Dismount();
        /// <summary>
        /// 정지 비주얼 연출
        /// </summary>
        public abstract void Idle(Vector2 input, bool isBreakdown);
        /// <summary>
        /// 기동 비주얼, FX 연출
        /// </summary>
        public abstract void Move(Vector2 input, bool isBoosting, bool isBraking, bool isBreakdown);

        /// <summary>
        /// No-op by default, so subclasses override it only when they need an impact effect.
        /// </summary>
        public virtual void OnCollision(Collision2D other) { }
    }
}
