/*
 * Asset holding the localized text for a zone's entry, creatable from the editor's asset menu.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/LevelDesign/ZoneEnterText", order = -965)]
    public class ZoneEnterText : ScriptableObject
    {
        public LocalizedString ZoneText;
    }
}
