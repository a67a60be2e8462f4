using UnityEngine.EventSystems;

namespace TalviNex.Core.CustomMessageHandler
{
    /// <summary>
    /// Told by a SwimmingAreaGroundChecker when its swimmer enters (true) or leaves (false) ground inside water,
    /// where it walks instead of swimming.
    /// </summary>
    public interface ISwimmingAreaGroundEventHandler : IEventSystemHandler
    {
        void OnCheck(bool enter);
    }
}
