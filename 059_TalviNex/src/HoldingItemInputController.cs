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

        // Drops the hold without using the item: the held item's icon and hint are removed.
        public void CancelHold()
        {
            if (_holdingItemVisualController)
                _holdingItemVisualController.DisableHoldingItemUI();
        }
    }
}
