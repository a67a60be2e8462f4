using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// A spot the player is moved to (adjusted onto) before acting on an object, and the way she faces there.
    /// </summary>
    public class AdjustingTarget : MonoBehaviour
    {
        [SerializeField] private Utility.Utility.LookDirection _lookDirection = Utility.Utility.LookDirection.Down;

        public Vector3 Position => transform.position;

        public Utility.Utility.LookDirection LookDirection => _lookDirection;
    }
}
