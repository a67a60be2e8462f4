/*
 * Event-system handler that is notified when fishing in a FishingZone starts and ends.
 */
using UnityEngine.EventSystems;

namespace TalviNex
{
	public interface IFishingEvent : IEventSystemHandler
	{
		void OnStartFishing(FishingZone fishingZone);
		void OnEndFishing(FishingZone fishingZone);
	}
}
