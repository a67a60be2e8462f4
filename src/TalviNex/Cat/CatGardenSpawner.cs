/*
 * Each time it is enabled, spawns the cat that CatSpawnDataManager chose for the garden; that
 * manager is fetched once in Awake. When there is no garden spawn data, nothing spawns.
 */
using UnityEngine;

namespace TalviNex.Cat
{
    public class CatGardenSpawner : CatSpawner
    {
        private CatSpawnDataManager _catSpawnDataManager;

        private void Awake()
        {
            if (_catSpawnDataManager == null)
            {
                _catSpawnDataManager = GameplayIngredients.Manager.Get<CatSpawnDataManager>();
            }
        }

        private void OnEnable()
        {
            if (_catSpawnDataManager != null && _catSpawnDataManager.SpawnDataAtGarden != null)
            {
                SpawnCat(_catSpawnDataManager.SpawnDataAtGarden);
            }
        }
    }
}
