using UnityEngine.EventSystems;

namespace TalviNex.Core.CustomMessageHandler
{
    /// <summary>
    /// Told by a SwimmingAreaChecker (through ExecuteEvents) when its swimmer enters (true) or leaves (false) a
    /// swimming area.
    /// </summary>
    public interface ISwimmingAreaEventHandler : IEventSystemHandler
    {
        void OnCheck(bool enter);
    }
}
