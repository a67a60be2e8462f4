// Stand-in for UnityEngine.InputSystem.DualShock.DualShockGamepad (Input System): a PlayStation gamepad stand-in (Gamepad with PlayStation button names).
namespace UnityEngine.InputSystem.DualShock
{
    public class DualShockGamepad : Gamepad
    {
        protected override string SouthName => "Cross";
        protected override string EastName => "Circle";
        protected override string WestName => "Square";
        protected override string NorthName => "Triangle";
    }
}
