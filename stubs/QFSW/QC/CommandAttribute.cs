// Stand-in for QFSW.QC command attributes (Quantum Console): Command, CommandDescription, Autocomplete and MonoTargetType; this file holds the family.
using System;

namespace QFSW.QC
{
    public enum MonoTargetType { Single, SingleInactive, All, AllInactive, Registry, Singleton, Argument, ArgumentMulti, Scene }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class CommandAttribute : Attribute
    {
        public readonly string Alias;
        public readonly string Description;
        public readonly MonoTargetType MonoTarget;

        public CommandAttribute() : this("", "") { }
        public CommandAttribute(string aliasOverride) : this(aliasOverride, "") { }
        public CommandAttribute(string aliasOverride, MonoTargetType targetType) : this(aliasOverride, "", targetType) { }

        public CommandAttribute(string aliasOverride, string description, MonoTargetType targetType = MonoTargetType.Single)
        {
            Alias = aliasOverride ?? "";
            Description = description;
            MonoTarget = targetType;
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class CommandDescriptionAttribute : Attribute
    {
        public readonly string Description;
        public CommandDescriptionAttribute(string description) { Description = description; }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public class AutocompleteAttribute : Attribute
    {
        public readonly string Source;
        public AutocompleteAttribute(string source = null) { Source = source; }
    }
}
