/*
 * Passes the Localization package's selected locale code to the Dialogue System in Start.
 * Execution order -1 makes it start before default-order scripts.
 */
using UnityEngine;
using UnityEngine.Localization.Settings;
using Random = UnityEngine.Random;

namespace TalviNex
{
    [DefaultExecutionOrder(-1)]
    public class DialogueSystemLocaleInitializer : MonoBehaviour
    {
        void Start()
        {
            LocaleManager.SetLocaleForDialogueSystem(LocalizationSettings.SelectedLocale.Identifier.Code);
        }
    }        
}
