// Stand-in for UnityEngine.InputSystem.Mouse (Input System): mouse device stand-in (buttons, scroll).
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Mouse : Pointer
    {
        private static Mouse s_Current;
        public static new Mouse current { get { InputSystem.EnsureInitialized(); return s_Current; } private set => s_Current = value; }
        public ButtonControl leftButton { get; }
        public ButtonControl rightButton { get; }
        public ButtonControl middleButton { get; }
        /// <summary>
        /// In this stub scroll is a DpadControl, while the Input System's Mouse uses a
        /// Vector2-style control.
        /// </summary>
        public DpadControl scroll { get; }

        public Mouse()
        {
            leftButton = Button("leftButton", "Left Button");
            rightButton = Button("rightButton", "Right Button");
            middleButton = Button("middleButton", "Middle Button");
            scroll = Stick<DpadControl>("scroll", "Scroll");
        }

        public override void MakeCurrent() { base.MakeCurrent(); current = this; }
    }
}
