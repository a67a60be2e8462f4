/*
 * Places a hidden cat in two steps. SpawnCat flags the cat as hiding and shows its trace sprite
 * and interactable. SpawnAtInteract later hides both, clears the flag and spawns the real cat
 * through the base Spawn.
 */
using UnityEngine;

namespace TalviNex.Cat
{
    public class CatHideSpawner : CatSpawner
    {
        [SerializeField] private SpriteRenderer _catTraceSpriteRenderer = null!;
        [SerializeField] private Interaction.Interactable _interactable = null!;

        public override void SpawnCat(CatDataAsset catDataAsset)
        {
            CatDataAsset = catDataAsset;

            var catData = CatDataManager.GetCatData(catDataAsset.ID);
            catData.IsHiding = true;
            CatDataManager.DynamicCatDataDictionary[catDataAsset.ID] = catData;

            if (catDataAsset != null)
            {
                _interactable.gameObject.SetActive(true);
                _catTraceSpriteRenderer.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Expects SpawnCat to have run first, since it reads CatDataAsset.ID to clear the hiding
        /// flag.
        /// </summary>
        public void SpawnAtInteract()
        {
            _interactable.gameObject.SetActive(false);
            _catTraceSpriteRenderer.gameObject.SetActive(false);
            CatDataManager.DynamicCatDataDictionary[CatDataAsset.ID].IsHiding = false;

            if (CatDataAsset != null)
            {
                Spawn(CatDataAsset);
            }
        }
    }
}
