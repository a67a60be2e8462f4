// Stand-in for PixelCrushers.DialogueSystem.Keyword (the game's Dialogue System database extension): a keyword record, kept in Lua table Keyword.
using System;

namespace PixelCrushers.DialogueSystem
{
    [Serializable]
    public class Keyword : Asset
    {
        public Keyword() { }
        public Keyword(int id, string name) : base(id, name) { }
    }
}
