/*
 * Declares the public input state and events that movement and action consumers read. Events start
 * as empty lambdas, so handlers call Invoke without null checks. Flags have private setters and
 * are written only by the input handlers. The exception is CanChangeQuickSlot, which outside code
 * sets to gate quick-slot and potion input.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.Input
{
    public partial class PlayerInputController :
        MonoBehaviour,
        IMoveInput,
        IEnableWalkInput,
        IEnableActionInput
    {
        /// <summary>
        /// ID of the boolean global variable that must be true before a map press raises
        /// OnPressOpenMap.
        /// </summary>
        [SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Boolean)]
        private int _minimapUnlockGlobalVariableID;

        public Vector2 MovementInputAmount { get; private set; } = Vector2.zero;

        public event Action OnTryMovement = () => { };

        public bool IsEnableWalk { get; private set; }

        public event Action OnPressSprint = () => { };

        public event Action<InputAction> OnPressAction = (inputAction) => { };
        public event Action<InputAction> OnReleaseAction = (inputAction) => { };

        public bool IsEnableSprint { get; private set; }
        public bool IsEnableAction { get; private set; }
        public bool IsEnableSpecialAction { get; private set; }

        public event Action OnPressCancel = () => { };
        public event Action OnReleaseCancel = () => { };

        public bool CanChangeQuickSlot { get; set; } = true;
        public bool IsPressingCancel { get; private set; }

        public event Action OnPressOpenQuestView = () => { };
        public event Action OnPressCloseQuestView = () => { };

        /// <summary>
        /// Static, so subscribers hear map presses from any controller instance.
        /// </summary>
        public static event Action OnPressOpenMap = () => { };
    }
}
