// Stand-in for PixelCrushers.QuestMachine.LuaQuestAction (Quest Machine with the Dialogue System): runs Lua code.
namespace PixelCrushers.QuestMachine
{
    public class LuaQuestAction : QuestAction
    {
        public string luaCode = string.Empty;

        public override void Execute() => PixelCrushers.DialogueSystem.Lua.Run(luaCode);
    }
}
