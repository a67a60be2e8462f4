using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Spawn data of a creature that has a rare form: the rare creature replaces the normal one with
    /// the given chance in percent (the improved chance once its catalogue entry reaches tier 2).
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/LevelDesign/CreatureSpawnData", order = -984)]
    public class CreatureSpawnData : SpawnData
    {
        public Object UniqueSpawnObject;

        [Range(0, 100)] public int UniqueSpawnProbability;

        [Range(0, 100)] public int ImprovedUniqueSpawnProbability;
    }
}
