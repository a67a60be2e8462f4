// Stand-in for UnityEngine.InputSystem.Pointer (Input System): pointer device base (position, delta, press).
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Pointer : InputDevice
    {
        private static Pointer s_Current;
        public static Pointer current { get { InputSystem.EnsureInitialized(); return s_Current; } private set => s_Current = value; }
        /// <summary>
        /// position and delta are DpadControls in this stub, while the Input System's Pointer uses
        /// Vector2-style controls.
        /// </summary>
        public DpadControl position { get; }
        public DpadControl delta { get; }
        public ButtonControl press { get; }

        public Pointer()
        {
            position = Stick<DpadControl>("position", "Position");
            delta = Stick<DpadControl>("delta", "Delta");
            press = Button("press", "Press");
        }

        public override void MakeCurrent() => current = this;
    }
}
