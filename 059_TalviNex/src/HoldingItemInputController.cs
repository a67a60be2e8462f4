using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Looks up the visual controller on the same GameObject; the field stays null if none is
    /// attached.
    /// </summary>
    public class HoldingItemInputController : MonoBehaviour
    {
        private HoldingItemVisualController _holdingItemVisualController;

        private void Awake() => TryGetComponent(out _holdingItemVisualController);
    }
}
