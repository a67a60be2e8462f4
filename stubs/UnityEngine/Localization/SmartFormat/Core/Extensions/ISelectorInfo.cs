// Stand-in for UnityEngine.Localization.SmartFormat.Core.Extensions.ISelectorInfo (Localization SmartFormat): the selector being evaluated.
namespace UnityEngine.Localization.SmartFormat.Core.Extensions
{
    public interface ISelectorInfo
    {
        string SelectorText { get; }
        int SelectorIndex { get; }
        string SelectorOperator { get; }
        object CurrentValue { get; }
        object Result { get; set; }
    }
}
