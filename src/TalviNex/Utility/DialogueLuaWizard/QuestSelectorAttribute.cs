using UnityEngine;

namespace TalviNex.Utility.DialogueLuaWizard
{
    /// <summary>
    /// Shows a string field as a pick list of the Quest Machine quests (by ID) in the inspector; EmptyMessage is
    /// the label of the empty choice.
    /// </summary>
    public class QuestSelectorAttribute : PropertyAttribute
    {
        public string EmptyMessage { get; set; } = "(없음)";
    }
}
