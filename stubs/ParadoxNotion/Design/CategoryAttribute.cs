// Stand-in for the ParadoxNotion.Design inspector attributes (NodeCanvas); they only carry their values. This file holds
// CategoryAttribute, NameAttribute, DescriptionAttribute, HeaderAttribute, DrawerAttribute and its subclasses
// RequiredFieldAttribute, SliderFieldAttribute, ShowIfAttribute, TagFieldAttribute, and ExposeFieldAttribute.
using System;

namespace ParadoxNotion.Design
{
    public class CategoryAttribute : Attribute
    {
        public readonly string category;
        public CategoryAttribute(string category) { this.category = category; }
    }

    public class NameAttribute : Attribute
    {
        public readonly string name;
        public readonly int priority;
        public NameAttribute(string name, int priority = 0) { this.name = name; this.priority = priority; }
    }

    public class DescriptionAttribute : Attribute
    {
        public readonly string description;
        public DescriptionAttribute(string description) { this.description = description; }
    }

    public class HeaderAttribute : Attribute
    {
        public readonly string title;
        public HeaderAttribute(string title) { this.title = title; }
    }

    public abstract class DrawerAttribute : Attribute { }

    public class RequiredFieldAttribute : DrawerAttribute { }

    public class TagFieldAttribute : DrawerAttribute { }

    public class SliderFieldAttribute : DrawerAttribute
    {
        public readonly float min;
        public readonly float max;
        public SliderFieldAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public class ShowIfAttribute : DrawerAttribute
    {
        public readonly string fieldName;
        public readonly int checkValue;
        public ShowIfAttribute(string fieldName, int checkValue) { this.fieldName = fieldName; this.checkValue = checkValue; }
    }

    public class ExposeFieldAttribute : Attribute { }
}
