/*
 * Vehicle contract: a manageable value with durability and a dismount flag, initialized with a
 * driver rigidbody, vehicle object and item data, then driven through mount, idle, move, stop and
 * collision calls.
 */
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex
{
    public interface IVehicle : IManageable
    {
        float Durability { get; }
        bool CanDismount { get; }

        void Initialize(Rigidbody2D driverRigidbody, GameObject vehicle, Item vehicleData);
        void Mount();
        void Dismount();
        void Stop();
        void Idle(Vector2 input, bool isBreakdown);
        void Move(Vector2 input, bool isBoosting, bool isBraking, bool isBreakdown);
        void OnCollision(Collision2D other);
    }
}
