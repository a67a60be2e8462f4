// Stand-in for the Input System interactions (UnityEngine.InputSystem.Interactions): Hold, Tap, SlowTap, Press, MultiTap parameters, in one file; InputAction runs them.
namespace UnityEngine.InputSystem.Interactions
{
    public class HoldInteraction : IInputInteraction
    {
        public float duration;
        public float pressPoint;
        public float durationOrDefault => duration > 0 ? duration : InputSystem.settings.defaultHoldTime;
        /// <summary>
        /// Reset does nothing in this stub, while the Input System's HoldInteraction clears the
        /// press time it records.
        /// </summary>
        public void Reset() { }
    }

    public class TapInteraction : IInputInteraction
    {
        public float duration;
        public float pressPoint;
        public float durationOrDefault => duration > 0 ? duration : InputSystem.settings.defaultTapTime;
        public void Reset() { }
    }

    public class SlowTapInteraction : IInputInteraction
    {
        public float duration;
        public float pressPoint;
        public float durationOrDefault => duration > 0 ? duration : InputSystem.settings.defaultSlowTapTime;
        public void Reset() { }
    }

    public enum PressBehavior { PressOnly = 0, ReleaseOnly = 1, PressAndRelease = 2 }

    public class PressInteraction : IInputInteraction
    {
        public float pressPoint;
        public PressBehavior behavior;
        public void Reset() { }
    }

    public class MultiTapInteraction : IInputInteraction
    {
        public float tapTime;
        public float tapDelay;
        public int tapCount = 2;
        public float pressPoint;
        public void Reset() { }
    }
}
