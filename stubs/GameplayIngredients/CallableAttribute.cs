// Stand-in for GameplayIngredients.CallableAttribute (GameplayIngredients): editor menu category and icon of a callable.
using System;

namespace GameplayIngredients
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CallableAttribute : Attribute
    {
        public const string LogicUnderlineIconPath = "Packages/net.peeweek.gameplay-ingredients/Icons/Logic/ic-generic-logic.png";
        public string category { get; }
        public string iconPath { get; }
        public CallableAttribute(string category, string iconPath = null) { this.category = category; this.iconPath = iconPath; }
    }
}
