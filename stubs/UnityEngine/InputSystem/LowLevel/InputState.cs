// Stand-in for UnityEngine.InputSystem.LowLevel.InputState (Input System): the input clock and update count.
namespace UnityEngine.InputSystem.LowLevel
{
    public static class InputState
    {
        public static double currentTime => Time.unscaledTime;
        public static uint updateCount => (uint)InputSystem.s_UpdateCount;
    }
}
