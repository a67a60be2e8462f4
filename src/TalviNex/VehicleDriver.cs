using System;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Input;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Sits on the player and rides the broomstick equipped in the player's equipment: equipping one makes its
    /// vehicle (hidden until mounted), unequipping removes it. Mounting needs an equipped vehicle; dismounting
    /// waits for the vehicle to allow it unless forced.
    /// </summary>
    public class VehicleDriver : MonoBehaviour
    {
        [Tooltip("탈 것이 생성될 위치입니다. 비어 있으면 이 오브젝트 아래에 생성됩니다.")]
        [SerializeField] private Transform _vehicleParent;

        private VehicleController _vehicleController;
        private EquipmentInventory _equipment;

        public event Action<VehicleController> OnEquip;
        public event Action<VehicleController> OnUnequip;
        public event Action OnMountCompleted;
        public event Action OnDismountCompleted;

        public VehicleController VehicleController => _vehicleController;
        public bool IsMounted => _vehicleController && _vehicleController.IsMounted;
        public bool CanMount => _vehicleController && !_vehicleController.IsMounted && isActiveAndEnabled;

        private void OnEnable()
        {
            _equipment = InventoryUtility.PlayerEquipment;
            if (_equipment)
                _equipment.OnInventoryUpdated += RefreshVehicle;
            RefreshVehicle();
        }

        private void OnDisable()
        {
            if (_equipment)
                _equipment.OnInventoryUpdated -= RefreshVehicle;
        }

        /// <summary>
        /// Makes the vehicle of the broomstick now equipped, if it changed.
        /// </summary>
        private void RefreshVehicle()
        {
            Item equipped = _equipment ? InventoryUtility.GetBroomstickEquipmentInfo(_equipment).Item : null;
            var current = _vehicleController ? _vehicleController.VehicleData : null;
            if (equipped == current)
                return;

            if (_vehicleController)
            {
                Dismount();
                var removed = _vehicleController;
                _vehicleController = null;
                OnUnequip?.Invoke(removed);
                Destroy(removed.gameObject);
            }

            if (equipped != null)
            {
                _vehicleController = VehicleController.Create(gameObject, _vehicleParent ? _vehicleParent : transform, equipped);
                if (_vehicleController)
                    OnEquip?.Invoke(_vehicleController);
            }
        }

        public void RequestMount()
        {
            if (!CanMount)
                return;

            var direction = GetComponentInParent<IMoveInput>()?.MovementInputAmount ?? Vector2.zero;
            Mount(direction == Vector2.zero ? Vector2.right : direction.normalized);
        }

        public VehicleController Mount(Vector2 initialDirection)
        {
            if (CanMount)
            {
                _vehicleController.Mount(initialDirection);
                OnMountCompleted?.Invoke();
            }
            return _vehicleController;
        }

        /// <summary>
        /// Leaves the vehicle when it allows it, or at once when forced (e.g. by a cutscene).
        /// </summary>
        public void RequestDismount(bool force)
        {
            if (IsMounted && (force || _vehicleController._canDismount))
                Dismount();
        }

        public void Dismount()
        {
            if (IsMounted)
            {
                _vehicleController.Dismount();
                OnDismountCompleted?.Invoke();
            }
        }
    }
}
