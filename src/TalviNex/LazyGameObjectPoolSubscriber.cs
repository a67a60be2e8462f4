/*
 * Clears the entire GameObject pool whenever a level exit begins, ignoring the event's level name
 * and player. It listens only while this component is enabled.
 */
using UnityEngine;

namespace TalviNex
{
    public class LazyGameObjectPoolSubscriber : MonoBehaviour
    {
        #region Methods

        private void OnEnable()
        {
            GameLevelTransistor.OnExitGameLevelBegin += ClearAll;
        }

        private void OnDisable()
        {
            GameLevelTransistor.OnExitGameLevelBegin -= ClearAll;
        }

        private void ClearAll(string levelName, GameObject playerObject)
        {
            LazyGameObjectPool.ClearAll();
        }

        #endregion
    }
}
