// Stand-in for PixelCrushers.HelpBoxAttribute and HelpBoxMessageType (Pixel Crushers common): inspector help text, no behaviour.
using System;
using UnityEngine;

namespace PixelCrushers
{
    public enum HelpBoxMessageType { None, Info, Warning, Error }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HelpBoxAttribute : PropertyAttribute
    {
        public string text;
        public HelpBoxMessageType messageType;
        public HelpBoxAttribute(string text, HelpBoxMessageType messageType = HelpBoxMessageType.None)
        {
            this.text = text;
            this.messageType = messageType;
        }
    }
}
