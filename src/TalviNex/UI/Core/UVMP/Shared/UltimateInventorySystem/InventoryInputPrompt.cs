using TalviNex.Core.DataAsset;
using UnityEngine.InputSystem;

namespace TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem
{
    /// <summary>
    /// One row of an inventory grid's input prompt list: the input it is bound to and the action's icon
    /// (index 0 idle, index 1 pressed). UseHold shows the hold gauge.
    /// </summary>
    public class InventoryInputPrompt
    {
        public InputActionReference InputActionReference;
        public IndexedSpritesAsset ActionIcon;
        public bool UseHold;
    }
}
