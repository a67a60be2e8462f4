/*
 * Asset naming the object a Spawner spawns. Spawner throws if SpawnObject is unset.
 */
using UnityEngine;

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/LevelDesign/SpawnData", order = -985)]
    public class SpawnData : ScriptableObject
    {
        #region Fields

        public Object SpawnObject;

        #endregion
    }
}
