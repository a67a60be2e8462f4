/*
 * Runs the flight physics and durability of a broomstick on the driver's Rigidbody2D. Initialize
 * stores the body and the item and looks up the item's float "Durability" attribute. Mount swaps
 * the body's drag for the profile drag. After that, each Move call pushes the body with a smoothed
 * speed and wears durability in proportion to the distance travelled, while Idle only lets that
 * speed decay. Dismount and Stop restore the saved drag and zero the velocity. All stats come from
 * StatProfile, which is resolved lazily on first use. Recover raises durability up to the maximum
 * and fires both events.
 */
using UnityEngine;
using UnityEngine.Events;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using TalviNex.Core.ContentDatabase;

namespace TalviNex
{
    [System.Serializable]
    public class BroomstickBase : IBroomstick
    {
        /// <summary>
        /// Stat source for Unique-type broomsticks, and the fallback when the database table has no
        /// record for the Type.
        /// </summary>
        [SerializeField] private BroomstickStatProfile _customStatProfile;
        /// <summary>
        /// Filled on the first StatProfile read and never cleared, so later reads keep that first
        /// choice.
        /// </summary>
        BroomstickStatProfile _statProfile;

        /// <summary>
        /// While true, Movement smooths toward the target speed over DepartureAccelTime instead of
        /// 0.5 s. Initialize and Idle set it, and Movement clears it on zero input or braking, so
        /// only a start from rest uses the departure curve.
        /// </summary>
        private bool _activateDepartureAccel = false;
        private const float _smoothTime = 0.5f;
        private float _speed = 0f;
        private float _originalDrag = 0f;
        /// <summary>
        /// Compared against velocity.sqrMagnitude, so 16 means a speed limit of 4 units per second
        /// without taking a square root.
        /// </summary>
        private const float _sqrMaximumDismountSpeed = 16f;
        /// <summary>
        /// Replaces both normal and boost speed as the target whenever the vehicle is broken down.
        /// </summary>
        private const float _breakdownSpeed = 3f;

        private Rigidbody2D _driverRigidbody;
        /// <summary>
        /// Shared SmoothDamp state for Idle and Movement, so a switch between them continues
        /// smoothly instead of jumping.
        /// </summary>
        private float _dampVelocity = 0f;
        private float _dragDampVelocity = 0f;

        /// <summary>
        /// Breakdown jolt timer. Time accumulates until it reaches a target drawn at random from
        /// 0.5 to 0.8 seconds, then a push fires and a new target is drawn.
        /// </summary>
        private float _breakdownImpulseDeltaTime = 0f;
        private float _breakdownImpulseTargetTime = 0f;
        private static readonly Vector2 _breakdownImpulseCycle = new Vector2(0.5f, 0.8f);
        private const float _breakdownRandomImpulseForce = 50f;

        /// <summary>
        /// Durability lost per unit of distance travelled. For example, at 4 units/s over a 0.02 s
        /// step the loss is 4*0.02*1.5 = 0.12, and boosting doubles it to 0.24.
        /// </summary>
        private const float _defaultDurabilityConsumeRate = 1.5f;
        private const float _boostDurabilityConsumeRate = 3f;


        #region 비행 능력치
        private float _normalSpeed => StatProfile.MoveSpeed;
        private float _boostSpeed => StatProfile.BoostSpeed;
        private float _departureAccelTime => StatProfile.DepartureAccelTime;
        private float _brakeDrag => StatProfile.BrakeDrag;
        #endregion

        #region 내구도 비례 스텟
        Attribute<float> _durabilityAttribute;
        private float _maxDurability => StatProfile.MaxDurability;
        #endregion

        public float RecoverEfficiency => StatProfile.RepairEfficiency;

        private float _drag => StatProfile.Drag;

        public event UnityAction OnRecoveryCompleted
        {
            add { _onRecoveryCompleted.AddListener(value); }
            remove { _onRecoveryCompleted.RemoveListener(value); }
        }
        [SerializeField] UnityEvent _onRecoveryCompleted = new UnityEvent();

        public event UnityAction<IManageable> OnCurrentValueChanged;

        #region VehicleItemDefinition
        private Item _vehicleData;
        public ItemDefinition VehicleItemDefinition => _vehicleData.ItemDefinition;
        #endregion

        #region Grade
        public BroomstickGrade Grade
        {
            get
            {
                // Returns the enum's default value when the item definition has no "Grade"
                // attribute.
                if (!_vehicleData.ItemDefinition.TryGetAttributeValue<BroomstickGrade>(
                    "Grade",
                    out BroomstickGrade result))
                { return default; }
                return result;
            }
        }
        #endregion

        #region 형태
        public BroomstickType Type
        {
            get
            {
                // A missing "Type" attribute counts as Balanced, which also decides which stat
                // profile is picked.
                if (!_vehicleData.ItemDefinition.TryGetAttributeValue<BroomstickType>(
                    "Type",
                    out BroomstickType result))
                { return BroomstickType.Balanced; }
                return result;
            }
        }
        #endregion

        #region CurrentValue
        /// <summary>
        /// The key is the item's name, or an empty string before Initialize has supplied an item.
        /// </summary>
        string IManageable.Key => _vehicleData?.name ?? string.Empty;
        bool IManageable.IsAvailable => _vehicleData != null;
        /// <summary>
        /// Reports -1 when no durability attribute was found, which keeps that case apart from a
        /// real value of zero.
        /// </summary>
        float IManageable.CurrentValue => _durabilityAttribute?.OverrideValue ?? -1f;
        float IManageable.MaxValue => _maxDurability;
        #endregion

        #region 내구도
        /// <summary>
        /// Reports 0 when the attribute is missing, and VehicleController treats any value &lt;= 0
        /// as broken down.
        /// </summary>
        float IVehicle.Durability => _durabilityAttribute?.OverrideValue ?? 0f;
        bool IVehicle.CanDismount
        {
            get
            {
                // Dismounting is allowed freely when there is no driver body.
                if (_driverRigidbody != null)
                {
                    return (_driverRigidbody.velocity.sqrMagnitude <= _sqrMaximumDismountSpeed);
                }

                return true;
            }
        }
        #endregion

        /// <summary>
        /// A Unique broomstick uses the serialized custom profile. Any other type asks the content
        /// database table for a record keyed by Type and falls back to the custom profile when no
        /// record exists.
        /// </summary>
        public BroomstickStatProfile StatProfile
        {
            get
            {
                if (_statProfile != null) { return _statProfile; }

                if (Type == BroomstickType.Unique)
                {
                    _statProfile = _customStatProfile;
                }
                else
                {
                    var dbTable = ContentDatabaseHandler.GetTable<BroomstickDataTableAsset>();
                    _statProfile = dbTable.TryGetStatRecord(Type, out var statRecord) ? statRecord : _customStatProfile;
                }

                return _statProfile;
            }
        }

        /// <summary>
        /// Must run before Mount, because Mount and Move use the stored rigidbody and the
        /// durability attribute.
        /// </summary>
        void IVehicle.Initialize(Rigidbody2D driverRigidbody, GameObject vehicle, Item vehicleData)
        {
            _driverRigidbody = driverRigidbody;
            _vehicleData = vehicleData;
            _durabilityAttribute = vehicleData.GetAttribute<Attribute<float>>("Durability");
            _activateDepartureAccel = true;
        }

        void IVehicle.Mount()
        {
            // Saves the driver's own drag so that StopInternal can restore it after riding.
            _originalDrag = _driverRigidbody.drag;
            _driverRigidbody.drag = _drag;
            _speed = 0f;

            _breakdownImpulseDeltaTime = 0f;
            // Starts a fresh random jolt interval on every mount.
            _breakdownImpulseTargetTime = UnityEngine.Random.Range(_breakdownImpulseCycle[0], _breakdownImpulseCycle[1]);
        }

        void IVehicle.Dismount() => StopInternal();

        void IVehicle.Stop() => StopInternal();

        /// <summary>
        /// Shared by Dismount and Stop. It restores the saved drag and zeroes the velocity, so the
        /// driver halts at once instead of coasting.
        /// </summary>
        private void StopInternal()
        {
            _driverRigidbody.drag = _originalDrag;
            _driverRigidbody.velocity = Vector2.zero;
        }

        /// <summary>
        /// Only the internal speed decays toward zero here. No force is applied, so the body slows
        /// under its drag alone.
        /// </summary>
        void IVehicle.Idle(Vector2 input, bool isBreakdown)
        {
            _speed = Mathf.SmoothDamp(_speed, 0f, ref _dampVelocity, _smoothTime);

            // Re-arms the departure curve for the next Move.
            if (!_activateDepartureAccel) { _activateDepartureAccel = true; }
        }

        void IVehicle.Move(Vector2 input, bool isBoosting, bool isBraking, bool isBreakdown)
        {
            // Breakdown takes priority over boost. A broken-down broomstick always targets 3
            // regardless of the boost input.
            Movement(input,
                isBreakdown ? _breakdownSpeed : isBoosting ? _boostSpeed : _normalSpeed,
                isBraking);

            if (!isBreakdown)
            {
                // Wear uses the rigidbody's actual velocity, so a blocked or slowed vehicle loses
                // less durability even while input is held.
                ConsumeDurability(_driverRigidbody.velocity.magnitude * UnityEngine.Time.deltaTime *
                    (isBoosting ? _boostDurabilityConsumeRate : _defaultDurabilityConsumeRate));
            }
            else
            {
                _breakdownImpulseDeltaTime += UnityEngine.Time.deltaTime;
                if (_breakdownImpulseDeltaTime >= _breakdownImpulseTargetTime)
                {
                    // The jolt pushes along the input with force 50 times the input. For example,
                    // input (0,1) gets a push of 50 upward.
                    _driverRigidbody.AddForce(_breakdownRandomImpulseForce * input);
                    _breakdownImpulseDeltaTime = 0f;
                    _breakdownImpulseTargetTime =
                        UnityEngine.Random.Range(_breakdownImpulseCycle[0], _breakdownImpulseCycle[1]);
                }
            }
        }

        void IVehicle.OnCollision(Collision2D other) { }

        /// <summary>
        /// Sets speed and drag, then applies force equal to input times speed on every call, so a
        /// partial stick input gives a proportionally weaker push.
        /// </summary>
        private void Movement(Vector2 input, float targetSpeed, bool isBraking)
        {
            if (input == Vector2.zero || isBraking) { _activateDepartureAccel = false; }

            if (isBraking)
            {
                // Braking lowers speed linearly by targetSpeed per second and never goes below 0.
                // For example, speed 5 with target 3 over a 0.02 s step becomes 4.94.
                _speed = Mathf.Max(_speed - (targetSpeed * UnityEngine.Time.deltaTime), 0);
            }
            else
            {
                float smoothTime = _activateDepartureAccel ? _departureAccelTime : _smoothTime;
                _speed = Mathf.SmoothDamp(_speed, targetSpeed, ref _dampVelocity, smoothTime);
            }

            // While braking, drag eases toward BrakeDrag over about 0.65 s. On any other call it
            // snaps back to the profile drag.
            _driverRigidbody.drag = isBraking ? Mathf.SmoothDamp(_driverRigidbody.drag, _brakeDrag, ref _dragDampVelocity, 0.65f) : _drag;
            _driverRigidbody.AddForce(input * _speed);
        }

        private void ConsumeDurability(float value)
        {
            // The durability floor is 0, which Move and VehicleController read as broken down.
            _durabilityAttribute.SetOverrideValue(Mathf.Max(_durabilityAttribute.OverrideValue - value, 0f), true, false);

            OnCurrentValueChanged?.Invoke(this);
        }

        /// <summary>
        /// The value is added and clamped to the range from 0 to MaxDurability, then the recovery
        /// and value-changed events fire in that order. A negative value lowers durability.
        /// </summary>
        void IManageable.Recover(float value)
        {
            UnityEngine.Debug.Log($"회복 호출!, {value}만큼");
            _durabilityAttribute.SetOverrideValue(
                Mathf.Clamp(_durabilityAttribute.OverrideValue + value, 0f, (this as IManageable).MaxValue), true, false);
            _onRecoveryCompleted.Invoke();
            OnCurrentValueChanged?.Invoke(this);
        }
    }
}
