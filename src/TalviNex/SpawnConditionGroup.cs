/*
 * Asset holding an array of ICondition implementations serialized by reference. Spawner picks
 * either a first-spawn group or a default group.
 */
using UnityEngine;

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/LevelDesign/SpawnConditionGroup", order = -988)]
    public class SpawnConditionGroup : ScriptableObject
    {
        #region Fields

        [SerializeReference, SubclassSelector]
        public ICondition[] Conditions;

        #endregion
    }
}
