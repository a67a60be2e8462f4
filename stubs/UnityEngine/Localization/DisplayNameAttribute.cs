// Stand-in for UnityEngine.Localization.DisplayNameAttribute (Localization): editor display name of a smart-string variable type.
using System;

namespace UnityEngine.Localization
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DisplayNameAttribute : Attribute
    {
        public string Name { get; set; }
        public string IconPath { get; set; }
        public DisplayNameAttribute(string name, string iconPath = null) { Name = name; IconPath = iconPath; }
    }
}
