// Stand-in for UnityEngine.Localization.SmartFormat.Core.Output.IOutput (Localization SmartFormat): where formatted text is written.
namespace UnityEngine.Localization.SmartFormat.Core.Output
{
    public interface IOutput
    {
        void Write(string text);
    }
}
