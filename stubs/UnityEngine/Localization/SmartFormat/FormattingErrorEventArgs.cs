// Stand-in for UnityEngine.Localization.SmartFormat.FormattingErrorEventArgs (Localization SmartFormat): a placeholder that could not be formatted.
using System;

namespace UnityEngine.Localization.SmartFormat
{
    public class FormattingErrorEventArgs : EventArgs
    {
        public string Placeholder { get; }
        public int ErrorIndex { get; }
        public bool IgnoreError { get; }
        public FormattingErrorEventArgs(string rawText, int errorIndex, bool ignoreError) { Placeholder = rawText; ErrorIndex = errorIndex; IgnoreError = ignoreError; }
    }
}
