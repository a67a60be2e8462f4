using System;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    /// <summary>
    /// Opens the save list that the scene's UI holds from gameplay (the dialogue's load command)
    /// and reports once it is closed; with no save list in the scene it reports at once.
    /// </summary>
    public static class SaveFileLoadUIManager
    {
        public static void OpenSaveFileLoadUI(Action onClosed)
        {
            var controller = UnityEngine.Object.FindObjectOfType<SaveFileLoadUIController>(true);
            if (!controller)
            {
                Debug.LogWarning("[SaveFileLoadUIManager] There is no save list in the scene.");
                onClosed?.Invoke();
                return;
            }

            UnityAction closed = null;
            closed = () =>
            {
                controller.OnClose.RemoveListener(closed);
                onClosed?.Invoke();
            };
            controller.OnClose.AddListener(closed);
            controller.OpenDirectly();
        }
    }
}
