// Stand-in for TriInspector (TriInspector): inspector attributes kept as plain data, with TriMessageType; this file holds the attribute family.
using System;
using System.Diagnostics;

namespace TriInspector
{
    public enum TriMessageType { None, Info, Warning, Error }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Parameter)]
    [Conditional("UNITY_EDITOR")]
    public class RequiredAttribute : Attribute
    {
        public string Message { get; set; }
        public bool FixAction { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Struct)]
    [Conditional("UNITY_EDITOR")]
    public class HideReferencePickerAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    [Conditional("UNITY_EDITOR")]
    public class InfoBoxAttribute : Attribute
    {
        public string Text { get; }
        public TriMessageType MessageType { get; }
        public string VisibleIf { get; }

        public InfoBoxAttribute(string text, TriMessageType messageType = TriMessageType.Info, string visibleIf = null)
        {
            Text = text;
            MessageType = messageType;
            VisibleIf = visibleIf;
        }
    }
}
