using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Switches the player's input action map from graphs (static) or from scene events (the component).
    /// </summary>
    public class ActionMapSwitcher : MonoBehaviour
    {
        [SerializeField] private string _actionMapName;

        public static void SwitchWithBind(string actionMapName)
        {
            if (string.IsNullOrEmpty(actionMapName))
                return;

            GameInputManager.SwitchCurrentActionMapWithBinding(actionMapName);
        }

        public static void SwitchToPrevious()
        {
            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
        }

        public void Switch()
        {
            SwitchWithBind(_actionMapName);
        }
    }
}
