using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Lets one interaction per frame claim the input that started it: once one has claimed the frame, only a
    /// higher priority may take it over, so a press never starts two interactions at once.
    /// </summary>
    public static class PriorityInterruptInteraction
    {
        private static int _claimedFrame = -1;
        private static int _claimedPriority;

        public static bool CanSetInterrupt(int priority)
        {
            return _claimedFrame != UnityEngine.Time.frameCount || priority > _claimedPriority;
        }

        public static bool TrySetInterrupt(int priority)
        {
            if (!CanSetInterrupt(priority))
                return false;

            _claimedFrame = UnityEngine.Time.frameCount;
            _claimedPriority = priority;
            return true;
        }
    }
}
