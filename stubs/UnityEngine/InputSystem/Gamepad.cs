// Stand-in for UnityEngine.InputSystem.Gamepad (Input System): gamepad device stand-in (buttons, d-pad, sticks).
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Gamepad : InputDevice
    {
        private static Gamepad s_Current;
        public static Gamepad current { get { InputSystem.EnsureInitialized(); return s_Current; } private set => s_Current = value; }
        public ButtonControl buttonSouth { get; }
        public ButtonControl buttonEast { get; }
        public ButtonControl buttonWest { get; }
        public ButtonControl buttonNorth { get; }
        public ButtonControl leftShoulder { get; }
        public ButtonControl rightShoulder { get; }
        public ButtonControl leftTrigger { get; }
        public ButtonControl rightTrigger { get; }
        public ButtonControl startButton { get; }
        public ButtonControl selectButton { get; }
        public ButtonControl leftStickButton { get; }
        public ButtonControl rightStickButton { get; }
        public DpadControl dpad { get; }
        public StickControl leftStick { get; }
        public StickControl rightStick { get; }
        public ButtonControl aButton => buttonSouth;
        public ButtonControl bButton => buttonEast;
        public ButtonControl xButton => buttonWest;
        public ButtonControl yButton => buttonNorth;

        public Gamepad()
        {
            dpad = Stick<DpadControl>("dpad", "D-Pad");
            buttonSouth = Button("buttonSouth", SouthName);
            buttonEast = Button("buttonEast", EastName);
            buttonWest = Button("buttonWest", WestName);
            buttonNorth = Button("buttonNorth", NorthName);
            buttonSouth.m_Usages = new[] { "PrimaryAction", "Submit" };
            buttonEast.m_Usages = new[] { "Back", "Cancel" };
            leftStick = Stick<StickControl>("leftStick", "Left Stick");
            rightStick = Stick<StickControl>("rightStick", "Right Stick");
            leftShoulder = Button("leftShoulder", "Left Shoulder");
            rightShoulder = Button("rightShoulder", "Right Shoulder");
            leftTrigger = Button("leftTrigger", "Left Trigger");
            rightTrigger = Button("rightTrigger", "Right Trigger");
            startButton = Button("start", "Start");
            selectButton = Button("select", "Select");
            leftStickButton = Button("leftStickPress", "Left Stick Press");
            rightStickButton = Button("rightStickPress", "Right Stick Press");
        }

        protected virtual string SouthName => "Button South";
        protected virtual string EastName => "Button East";
        protected virtual string WestName => "Button West";
        protected virtual string NorthName => "Button North";

        public float lowFrequencyMotorSpeed { get; private set; }
        public float highFrequencyMotorSpeed { get; private set; }
        /// <summary>
        /// Only records the two speeds, whereas the Input System also sends them to the device to
        /// drive its rumble motors.
        /// </summary>
        public void SetMotorSpeeds(float lowFrequency, float highFrequency) { lowFrequencyMotorSpeed = lowFrequency; highFrequencyMotorSpeed = highFrequency; }
        /// <summary>
        /// Both methods have empty bodies, whereas the Input System pauses the motor output and
        /// restores the stored speeds on resume.
        /// </summary>
        public void PauseHaptics() { }
        public void ResumeHaptics() { }
        public void ResetHaptics() => SetMotorSpeeds(0f, 0f);

        public override void MakeCurrent() => current = this;
        internal static void ClearCurrent() => s_Current = null;
    }
}
