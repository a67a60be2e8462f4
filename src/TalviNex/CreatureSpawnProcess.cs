/*
 * Decides what a creature spawn produces. If the creature's encyclopedia entry is still locked, it
 * always produces the normal object. Once the entry is unlocked, a 1–100 roll can swap in the
 * unique variant. The unique chance is read from the improved setting when the entry's tier is 2
 * or higher. Condition checks, instantiation and counting come from NormalSpawnProcess.
 */
using System;
using TalviNex;
using UnityEngine;

namespace TalviNex
{
    [Serializable]
    public class CreatureSpawnProcess : NormalSpawnProcess
    {
        #region Protected Methods

        protected override UnityEngine.Object SelectObjectToSpawn(SpawnData spawnData)
        {
            var creatureSpawnData = spawnData as CreatureSpawnData;

            // A locked entry returns the normal object straight away, so no roll is made.
            if (!CheckIfUnlocked(creatureSpawnData.SpawnObject as GameObject)) return creatureSpawnData.SpawnObject;
            var probability = GetEncyclopediaTier(
                ((GameObject)creatureSpawnData.SpawnObject).gameObject) >= 2
                ? creatureSpawnData.ImprovedUniqueSpawnProbability
                : creatureSpawnData.UniqueSpawnProbability;

            // Range(1, 101) gives an integer from 1 to 100. With probability 30, rolls 1–30 give
            // the unique object and rolls 31–100 give the normal one, a 30% chance. A probability
            // of 0 never yields the unique object, and 100 always does.
            if (probability < UnityEngine.Random.Range(1, 101)) return creatureSpawnData.SpawnObject;
            else
            {
                return creatureSpawnData.UniqueSpawnObject;
            }
        }

        private int GetEncyclopediaTier(GameObject targetObject)
        {
            return Encyclopedia.GetTaskTier(targetObject.GetComponent<Creature.EntityKindIdentifier>().ID);
        }

        private bool CheckIfUnlocked(GameObject targetObject)
        {
            return Encyclopedia.IsUnlocked(targetObject.GetComponent<Creature.EntityKindIdentifier>().ID);
        }

        #endregion
    }
}
