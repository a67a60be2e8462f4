// Stand-in for PixelCrushers.UILocalizationManager (Pixel Crushers common): holds the current UI language for text tables.
using UnityEngine;

namespace PixelCrushers
{
    public class UILocalizationManager : MonoBehaviour
    {
        static UILocalizationManager s_instance;

        public static UILocalizationManager instance
        {
            get
            {
                if (s_instance == null) s_instance = FindObjectOfType<UILocalizationManager>();
                if (s_instance == null) s_instance = new GameObject("UILocalizationManager").AddComponent<UILocalizationManager>();
                return s_instance;
            }
        }

        public string currentLanguage
        {
            get => TextTable.currentLanguage;
            // Only the language is stored here; unlike Pixel Crushers' manager, no localized UI is
            // refreshed.
            set => TextTable.currentLanguage = value ?? string.Empty;
        }
    }
}
