using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Finds the player character, the object tagged "Player".
    /// </summary>
    public static class PlayerCharacterFinder
    {
        private static GameObject _gameObject;

        /// <summary>
        /// Null while no player character is loaded.
        /// </summary>
        public static GameObject GameObject
        {
            get
            {
                if (!_gameObject)
                {
                    _gameObject = UnityEngine.GameObject.FindWithTag("Player");
                }

                return _gameObject;
            }
        }

        /// <summary>
        /// A component on the player character or under it (inactive ones too).
        /// </summary>
        public static T GetComponentOfPC<T>() where T : Component
        {
            var player = GameObject;
            return player ? player.GetComponentInChildren<T>(true) : null;
        }
    }
}
