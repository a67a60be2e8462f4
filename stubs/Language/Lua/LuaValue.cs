// Stand-in for Language.Lua.LuaValue (Dialogue System's Lua interpreter): a raw Lua value, here over a MoonSharp DynValue.
using MoonSharp.Interpreter;

namespace Language.Lua
{
    public class LuaValue
    {
        public readonly DynValue dynValue;
        public LuaValue(DynValue dynValue) { this.dynValue = dynValue; }
        public object Value => dynValue == null || dynValue.IsNil() ? null : dynValue.ToObject();
        public override string ToString() => dynValue == null || dynValue.IsNil() ? "nil" : dynValue.CastToString();
    }
}
