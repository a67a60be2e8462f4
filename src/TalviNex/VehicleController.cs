/*
 * Binds a vehicle's logic object and its visual to a driver and drives both from physics steps.
 * Create instantiates the item's "VehiclePrefab" and Initialize wires in the driver's Rigidbody2D,
 * movement input and broomstick input actions, then deactivates the object. Mount activates it,
 * switches to the "Playing.Broomstick" action map, calls the vehicle and then the visual, and sets
 * the camera lookahead. Dismount reverses those steps. While active, FixedUpdate feeds the
 * movement input to Process, which picks Idle or Move for both parts. Durability <= 0 counts as
 * broken down, and collisions are forwarded only after fast movement.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using TalviNex.Input;
using Opsive.UltimateInventorySystem.Core;

namespace TalviNex
{
    public class VehicleController : MonoBehaviour
    {
        /// <summary>
        /// Any IVehicle implementation chosen in the inspector, such as BroomstickBase.
        /// </summary>
        [SerializeReference, SubclassSelector] IVehicle _vehicle;
        [SerializeField] VehicleVisual _visual;

        [SerializeField] UnityEvent _onEquipped = new UnityEvent();

        private bool _isInitialized;

        private IMoveInput _moveInput;
        private InputAction _boostInputAction;
        private InputAction _brakeInputAction;

        private Rigidbody2D _driverRigidbody;

        public IVehicle Vehicle => _vehicle;

        public Item VehicleData { get; private set; }

        /// <summary>
        /// When true, Process always takes the Idle path, whatever the input.
        /// </summary>
        public bool StopMovement { get; set; }

        public bool IsMounted { get; private set; } = false;

        public Vector2 LookDirection { get; private set; } = Vector2.zero;

        internal bool _canDismount => _vehicle.CanDismount;

        public Vector2 Velocity => (_driverRigidbody == null) ? Vector2.zero : _driverRigidbody.velocity;

        public float SquaredSpeed => Velocity.sqrMagnitude;

        public static VehicleController Create(
            GameObject driver, Transform parent, Item vehicleData)
        {
            // Returns null when the item definition has no "VehiclePrefab" attribute. The prefab's
            // root must carry a VehicleController.
            if (vehicleData.ItemDefinition.TryGetAttributeValue<GameObject>("VehiclePrefab", out GameObject vehiclePrefab))
            {
                GameObject instance = GameObject.Instantiate(vehiclePrefab, parent, false);

                var vehicleController = instance.GetComponent<VehicleController>();

                vehicleController.Initialize(driver, vehicleData);

                return vehicleController;
            }

            return null;
        }

        private void Initialize(GameObject driver, Item vehicleData)
        {
            _driverRigidbody = driver.GetComponent<Rigidbody2D>();
            _moveInput = driver.GetComponentInParent<IMoveInput>();

            _brakeInputAction = GameInputManager.PlayerInput.actions["Playing.Broomstick/Brake"];
            _boostInputAction = GameInputManager.PlayerInput.actions["Playing.Broomstick/Boost"];

            VehicleData = vehicleData;

            // The logic object is initialized before the visual. Both must be ready before Mount,
            // which calls into them.
            _vehicle.Initialize(_driverRigidbody, this.gameObject, VehicleData);
            _visual.Initialize(driver, this.gameObject);

            // Deactivation keeps FixedUpdate from running until Mount activates the object again.
            this.gameObject.SetActive(false);
            this.transform.localPosition = Vector2.zero;

            _isInitialized = true;

            _onEquipped.Invoke();
        }

        public void Mount(Vector2 initialDirection)
        {
            // Breakdown is decided from durability at mount time and passed to the visual's first
            // pose.
            var isBreakdown = _vehicle.Durability <= 0f;
            if (IsMounted) { return; }

            IsMounted = true;

            this.gameObject.SetActive(true);

            GameInputManager.SwitchCurrentActionMapWithBinding("Playing.Broomstick", false);

            _vehicle.Mount();
            _visual.Mount(initialDirection, isBreakdown);

            LookDirection = initialDirection;

            SetCameraLookahead();

            WriteLog(_vehicle.Key, "Mount", _vehicle.Durability);
        }

        public void Dismount()
        {
            if (!IsMounted) { return; }

            IsMounted = false;

            // The map is switched back to "Playing" only if the broomstick map is still active, so
            // an input map selected in the meantime is kept.
            if (GameInputManager.PlayerInput.currentActionMap.name.Equals("Playing.Broomstick"))
            {
                GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            }

            _vehicle.Dismount();
            _visual.Dismount();

            // Deactivation comes after the vehicle restores drag and velocity, which also stops
            // FixedUpdate processing.
            this.gameObject.SetActive(false);

            ResetCameraLookahead();

            WriteLog(_vehicle.Key, "Dismount", _vehicle.Durability);
        }

        private static void WriteLog(string id, string action, float durability)
        {
            LogManager.Write(new Log_UseBroomstick(id, action, durability));
        }

        private void SetCameraLookahead()
        {
            var instance = CameraManager.Instance;
            if (!instance) { return; }

            instance.SetLookaheadTime(0.6f);
            instance.SetLookaheadSmoothing(5f);
        }

        private void ResetCameraLookahead()
        {
            var instance = CameraManager.Instance;
            if (!instance) { return; }

            instance.SetLookaheadTime(0f);
            instance.SetLookaheadSmoothing(0f);
        }

        private void Process(Vector2 input)
        {
            if (!_isInitialized) { return; }

            // Re-evaluated on every physics step, so durability running out during Move switches
            // to breakdown behavior on the next step.
            var isBreakdown = _vehicle.Durability <= 0f;

            // With no input the vehicle still takes the Move path while it drifts, so its force
            // and visuals keep updating until it nearly stops.
            if (StopMovement ||
                (input.Equals(Vector2.zero) && !CheckIsMoving()))
            {
                _vehicle.Idle(input, isBreakdown);
                _visual.Idle(input, isBreakdown);
            }
            else
            {
                bool isBraking = _brakeInputAction.IsPressed();
                bool isBoosting = _boostInputAction.IsPressed();

                _vehicle.Move(input, isBoosting, isBraking, isBreakdown);
                _visual.Move(input, isBoosting, isBraking, isBreakdown);

                // LookDirection follows only Move input, so Idle keeps the last direction.
                LookDirection = input;
            }

            // Written after every step, so the next CheckIsMoving measures one step of travel.
            _lastFramePosition = this.transform.position;
        }

        private Vector3 _lastFramePosition;

        private bool CheckIsMoving()
        {
            var position = this.transform.position;
            // The vehicle counts as moving if it travelled more than 0.01 units since the last
            // recorded position.
            var isMoving = Vector3.Distance(_lastFramePosition, position) > 0.01f;

            _lastFramePosition = position;

            return isMoving;
        }

        private Vector2 _lastVelocity;
        /// <summary>
        /// A squared speed, so collisions are forwarded only above 6 units per second.
        /// </summary>
        private const float _sqrMinimumCollisionSpeed = 36f;

        private void FixedUpdate()
        {
            // The velocity is captured before this step's physics, so a later collision callback
            // sees the speed before impact.
            _lastVelocity = _driverRigidbody.velocity;

            Process(_moveInput.MovementInputAmount);
        }

        private void OnCollisionEnter2D(Collision2D other)
        {
            if (_lastVelocity.sqrMagnitude < _sqrMinimumCollisionSpeed) { return; }

            _vehicle.OnCollision(other);
            _visual.OnCollision(other);
        }

        private void OnDestroy()
        {
            ResetCameraLookahead();
        }
    }
}
