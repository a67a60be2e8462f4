using UnityEngine.EventSystems;

namespace TalviNex.Core.CustomMessageHandler
{
    /// <summary>
    /// Something that can be made to slip (a climber on a wall), through ExecuteEvents.
    /// </summary>
    public interface ISlipMessageHandler : IEventSystemHandler
    {
        float Slip();
    }
}
