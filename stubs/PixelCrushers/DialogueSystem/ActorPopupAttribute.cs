// Stand-in for PixelCrushers.DialogueSystem.ActorPopupAttribute, VariablePopupAttribute and LuaConditionsWizardAttribute (Dialogue System): inspector pickers, no behaviour.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class ActorPopupAttribute : PropertyAttribute
    {
        public bool showReferenceDatabase;
        public ActorPopupAttribute(bool showReferenceDatabase = false) { this.showReferenceDatabase = showReferenceDatabase; }
    }

    public class VariablePopupAttribute : PropertyAttribute
    {
        public bool showReferenceDatabase;
        public VariablePopupAttribute(bool showReferenceDatabase = false) { this.showReferenceDatabase = showReferenceDatabase; }
    }

    public class LuaConditionsWizardAttribute : PropertyAttribute
    {
        public bool showReferenceDatabase;
        public LuaConditionsWizardAttribute(bool showReferenceDatabase = false) { this.showReferenceDatabase = showReferenceDatabase; }
    }
}
