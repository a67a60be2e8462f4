using System;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Events and dialogues forbid mounting the broomstick for a while (e.g. indoors during a cutscene); while
    /// forbidden the player is taken off it and cannot mount it again.
    /// </summary>
    public static class PlayerVehicleForceBanController
    {
        public static bool IsForceBanned { get; private set; }

        public static event Action<bool> OnForceBanChanged;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            IsForceBanned = false;
            OnForceBanChanged = null;
        }

        public static void SetForceBanVehicleMount(bool isBanned)
        {
            if (IsForceBanned == isBanned)
                return;

            IsForceBanned = isBanned;
            if (isBanned && PlayerCharacterFinder.GameObject != null)
            {
                var driver = PlayerCharacterFinder.GameObject.GetComponentInChildren<VehicleDriver>(true);
                if (driver != null)
                    driver.RequestDismount(true);
            }

            OnForceBanChanged?.Invoke(isBanned);
        }
    }
}
