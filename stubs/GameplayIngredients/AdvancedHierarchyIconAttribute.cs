// Stand-in for GameplayIngredients.AdvancedHierarchyIconAttribute (GameplayIngredients): editor hierarchy icon, no runtime effect.
using System;

namespace GameplayIngredients
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AdvancedHierarchyIconAttribute : Attribute
    {
        public string icon { get; }
        public AdvancedHierarchyIconAttribute(string icon) { this.icon = icon; }
    }
}
