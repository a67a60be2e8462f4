/*
 * Counts how many swimming areas currently hold this object, from enter and exit notifications,
 * and reports IsFloating as true while that count is above zero.
 */
using TalviNex.Core.CustomMessageHandler;
using UnityEngine;

namespace TalviNex
{
    public class BottleFloatingChecker : MonoBehaviour, ISwimmingAreaEventHandler
    {
        private int _swimmingAreaCount = 0;
        public bool IsFloating { get; private set; }
        
        private void OnDisable()
        {
            _swimmingAreaCount = 0;
            IsFloating = _swimmingAreaCount > 0;
        }

        void ISwimmingAreaEventHandler.OnCheck(bool enter)
        {
            _swimmingAreaCount += enter ? 1 : -1;
            // The clamp keeps an exit with no matching enter from pushing the count below zero.
            _swimmingAreaCount = Mathf.Clamp(_swimmingAreaCount, 0, int.MaxValue);
            IsFloating = _swimmingAreaCount > 0;
        }
    }
}
