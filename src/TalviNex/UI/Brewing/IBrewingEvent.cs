/*
 * Derives from IEventSystemHandler so Unity's ExecuteEvents can deliver the start-brewing call,
 * with recipe, quantity and auto-brewing flag, to any component implementing it on a target
 * GameObject.
 */
using TalviNex.Core.ContentDatabase.Brewing.Data;
using UnityEngine.EventSystems;

namespace TalviNex.UI.Brewing
{
    /// <summary>
    /// StartBrewing: 양조 시작 이벤트
    /// </summary> 
    public interface IBrewingEvent : IEventSystemHandler
    {
        public void StartBrewing(BrewingRecipe recipe, int quantity, bool isAutoBrewing);
    }
}
