using System;

namespace TalviNex
{
    /// <summary>
    /// Marks a method that dialogue Lua can call, under <see cref="Name"/> (the method's own name
    /// when none is given). LuaUtility finds them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class LuaMethodAttribute : Attribute
    {
        public string Name { get; }
        public string Description { get; }

        public LuaMethodAttribute(string name = null, string description = null)
        {
            Name = name;
            Description = description;
        }
    }
}
