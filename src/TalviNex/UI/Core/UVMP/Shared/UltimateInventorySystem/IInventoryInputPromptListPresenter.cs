using System.Collections.Generic;
using UnityEngine.InputSystem;

namespace TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem
{
    /// <summary>
    /// The input prompt list under an inventory grid; it flashes or fills the rows bound to an action.
    /// </summary>
    public interface IInventoryInputPromptListPresenter : IPresenter
    {
        IReadOnlyList<InventoryInputPrompt> InputPrompts { get; }

        void PlayPerformAnimationByIndex(int index);
        void PlayPerformAnimationByAction(InputActionReference reference);
        void PlayPerformAnimationByAction(InputAction action);
        void PlayHoldAnimationByAction(InputActionReference reference, float fillDuration);
        void StopHoldAnimationByAction(InputActionReference reference);
    }
}
