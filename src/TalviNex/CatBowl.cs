/*
 * Shows one village's cat bowl from shared per-village data held by CatSpawnDataManager: which
 * food item is in it and whether a cat came to eat. OnEnable reads that data and sets the food,
 * empty, effect and emoticon objects and the eating animation. ReceiveFish writes the chosen item
 * back to the shared data. Interacting either acknowledges a visiting cat once or opens the bowl
 * UI.
 */
using System.Collections.Generic;

using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Cat;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex
{
    public class CatBowl : MonoBehaviour
    {
        /// <summary>
        /// Key into the manager's per-village data; every read and write for this bowl goes through
        /// it.
        /// </summary>
        [SerializeField] private Cat.Utility.VillageZone _villageZone;

        // 음식 스프라이트를 활성화 시키는 오브젝트
        [SerializeField, FormerlySerializedAs("_foodSprite")]
        private GameObject _foodSpriteRendererObject;

        // 비어있는 그릇 스프라이트를 활성화 시키는 오브젝트
        [SerializeField, FormerlySerializedAs("_emptySprite")]
        private GameObject _emptySpriteRendererObject;

        [SerializeField, FormerlySerializedAs("_spawnedEffectSprite")]
        private GameObject _spawnedEffectSpriteRendererObject;

        [SerializeField] private Animator _eatingCatAnimator;

        [SerializeField] private GameObject _lovingFoodEmoticon;
        [SerializeField] private GameObject _likeFoodEmiticon;

        [SerializeField] private UnityEvent<ItemInfo> _onItemSet = new UnityEvent<ItemInfo>();
        [SerializeField] private UnityEvent _onCheckSpawnedCat = new UnityEvent();
        [SerializeField] private UnityEvent _onOpenUI = new UnityEvent();

        private CatSpawnDataManager _catSpawnDataManager;
        private bool _isSpawnedBowl;

        private void OnEnable()
        {
            if (_catSpawnDataManager == null)
            {
                _catSpawnDataManager = GameplayIngredients.Manager.Get<CatSpawnDataManager>();
            }

            ApplyBowlState();
        }

        private void ApplyBowlState()
        {
            // Visuals are set only here, so a change written by ReceiveFish shows the next time
            // this component is enabled.
            ItemDefinition itemDefinition = _catSpawnDataManager.CatSpawnDataWithVillage[_villageZone].BowlItem;
            CatSpawnDataManager.SpawnedCatBowlData spawnedCatBowlData = _catSpawnDataManager.CatSpawnDataWithVillage[_villageZone].SpawnedCatBowlData;

            SetFishToBowl(itemDefinition);
            SetSpawnedDataToBowl(spawnedCatBowlData);
        }

        private void SetFishToBowl(ItemDefinition itemDefinition)
        {
            // Converts the definition to bool, so a missing definition shows the empty bowl and
            // raises no item event.
            bool isSpawnedFish = itemDefinition;

            _foodSpriteRendererObject.SetActive(isSpawnedFish);
            _emptySpriteRendererObject.SetActive(!isSpawnedFish);

            if (isSpawnedFish)
            {
                _onItemSet?.Invoke(new ItemInfo(itemDefinition, 1));
            }
        }

        private void SetSpawnedDataToBowl(CatSpawnDataManager.SpawnedCatBowlData spawnedCatBowlData)
        {
            // With no data or no cat the method returns without changing the effect, the emoticons
            // or the flag, leaving what the scene already had.
            if (spawnedCatBowlData == null || spawnedCatBowlData.BowlSpawnedCat == null)
            {
                return;
            }

            if (spawnedCatBowlData.IsSpawned)
            {
                _spawnedEffectSpriteRendererObject.SetActive(true);

                _lovingFoodEmoticon.SetActive(spawnedCatBowlData.IsLovingFood);
                // Exactly one emoticon shows: loving when the cat loved the food, liking
                // otherwise.
                _likeFoodEmiticon.SetActive(!spawnedCatBowlData.IsLovingFood);

                _eatingCatAnimator.runtimeAnimatorController = spawnedCatBowlData.BowlSpawnedCat.AnimatorOverrideController;
                _isSpawnedBowl = true;
            }
            else
            {
                _spawnedEffectSpriteRendererObject.SetActive(false);

                _lovingFoodEmoticon.SetActive(false);
                _likeFoodEmiticon.SetActive(false);
                _isSpawnedBowl = false;
            }
        }

        public void ReceiveFish(IReadOnlyList<ItemInfo> itemInfos)
        {
            foreach (ItemInfo itemInfo in itemInfos)
            {
                // Stores the first item with a nonzero amount and ignores the rest. If every
                // amount is 0 or the list is empty, the bowl is cleared to null.
                if (itemInfo.Amount != 0)
                {
                    Item selectedItem = itemInfo.Item;
                    ApplyReceiveFish(selectedItem);
                    return;
                }
            }

            ApplyReceiveFish(null);
        }

        private void ApplyReceiveFish(Item receivedItem)
        {
            _catSpawnDataManager.CatSpawnDataWithVillage[_villageZone].BowlItem = receivedItem?.ItemDefinition;
        }

        public void InvokeBowlOnInteractEvent()
        {
            // The first interaction after a visit fires the check event and clears the spawned
            // flag both locally and in the shared data, so the next interaction opens the UI.
            if (_isSpawnedBowl)
            {
                _onCheckSpawnedCat?.Invoke();
                _isSpawnedBowl = false;
                _catSpawnDataManager.CatSpawnDataWithVillage[_villageZone].SpawnedCatBowlData.IsSpawned = false;
            }
            else
            {
                _onOpenUI?.Invoke();
            }
        }
    }
}
