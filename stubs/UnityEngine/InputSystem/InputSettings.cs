// Stand-in for UnityEngine.InputSystem.InputSettings (Input System): the global input settings values.
namespace UnityEngine.InputSystem
{
    public class InputSettings : ScriptableObject
    {
        /// <summary>
        /// Setting a value here raises no settings-change notice, unlike the Input System.
        /// </summary>
        public float defaultButtonPressPoint { get; set; } = 0.5f;
        public float buttonReleaseThreshold { get; set; } = 0.75f;
        public float defaultHoldTime { get; set; } = 0.4f;
        public float defaultTapTime { get; set; } = 0.2f;
        public float defaultSlowTapTime { get; set; } = 0.5f;
        public float multiTapDelayTime { get; set; } = 0.75f;
        public float defaultDeadzoneMin { get; set; } = 0.125f;
        public float defaultDeadzoneMax { get; set; } = 0.925f;
    }
}
