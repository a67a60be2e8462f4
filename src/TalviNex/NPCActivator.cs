/*
 * Maintains a set of names of deactivated villagers that is separate from the scene objects
 * themselves. This lets IsDeactivated answer for a name even when its object cannot be found.
 * Activate and Deactivate update that set first, then toggle the object if it is found, and always
 * raise their event afterwards. The bulk methods collect names from the root objects of the loaded
 * scenes and pass each one through the single-name path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex
{
    /// <summary>
    /// Turns villagers (objects named "NPC_...") on and off by name, or all at once, and tells the off-screen
    /// position estimate (PositionLerpExecuter) when one is turned on.
    /// </summary>
    public static class NPCActivator
    {
        private const string NPC_PREFIX = "NPC_";

        /// <summary>
        /// A name stays in this set even if no matching object is found, so the deactivated state
        /// outlasts the object's absence.
        /// </summary>
        private static readonly HashSet<string> _deactivatedNpcNames = new HashSet<string>();

        public static event Action<string> OnNpcActivate;
        public static event Action<string> OnNpcDeactivate;

        /// <summary>
        /// SubsystemRegistration runs at the very start of play, so the static set and the event
        /// subscribers from an earlier play session are cleared.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            _deactivatedNpcNames.Clear();
            OnNpcActivate = null;
            OnNpcDeactivate = null;
        }

        public static bool IsDeactivated(string npcName) => _deactivatedNpcNames.Contains(npcName);

        public static void Activate(string npcName)
        {
            if (string.IsNullOrEmpty(npcName))
                return;

            _deactivatedNpcNames.Remove(npcName);
            var npc = Utility.Utility.FindFromAllGameObjects(npcName);
            if (npc != null)
                npc.SetActive(true);

            // Raised even when no object was found or the villager was already active, so
            // listeners may see repeated calls for the same name.
            OnNpcActivate?.Invoke(npcName);
        }

        public static void Deactivate(string npcName)
        {
            if (string.IsNullOrEmpty(npcName))
                return;

            _deactivatedNpcNames.Add(npcName);
            var npc = Utility.Utility.FindFromAllGameObjects(npcName);
            if (npc != null)
                npc.SetActive(false);

            OnNpcDeactivate?.Invoke(npcName);
        }

        public static void ActivateAll()
        {
            // FindAllNpcNames builds its own list, so Activate can change objects freely during
            // the loop.
            foreach (var npcName in FindAllNpcNames())
                Activate(npcName);
        }

        public static void DeactivateAll()
        {
            foreach (var npcName in FindAllNpcNames())
                Deactivate(npcName);
        }

        /// <summary>
        /// Names of the root objects named "NPC_..." in the loaded scenes, active or not.
        /// </summary>
        private static List<string> FindAllNpcNames()
        {
            var names = new List<string>();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                if (!scene.isLoaded)
                    continue;

                foreach (var root in scene.GetRootGameObjects())
                {
                    // Only root objects are checked, so a child object named "NPC_" is not
                    // included. A name that appears in several scenes is listed once, and that
                    // single call toggles whichever object FindFromAllGameObjects returns.
                    if (root.name.StartsWith(NPC_PREFIX) && !names.Contains(root.name))
                        names.Add(root.name);
                }
            }

            return names;
        }
    }
}
