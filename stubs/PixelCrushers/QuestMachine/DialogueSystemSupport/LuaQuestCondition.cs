// Stand-in for PixelCrushers.QuestMachine.DialogueSystemSupport.LuaQuestCondition (Quest Machine Dialogue System support): true when its Lua condition is.
namespace PixelCrushers.QuestMachine.DialogueSystemSupport
{
    public class LuaQuestCondition : QuestCondition
    {
        public string conditions = string.Empty;

        protected override bool IsTrue() => PixelCrushers.DialogueSystem.Lua.IsTrue(conditions);
    }
}
