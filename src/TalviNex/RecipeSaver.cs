/*
 * Persists the recipe manager's unlock table under a single save key. Save writes the whole nested
 * dictionary when a manager exists. Load copies saved states only into item and recipe pairs that
 * already exist in the live table, then rebuilds the unlocked-pair set from the result. Order 4
 * and VeryHigh priority are set before the base OnEnable call.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex
{
    public class RecipeSaver : AbstractMonoSavable
    {
        private static readonly string _saveKey = "Player_Recipe_State";
        
        private void Start() => DontDestroyOnLoad(gameObject);
        
        protected override void OnEnable()
        {
            Order = 4;
            Priority = OrderableOperation.Priority.VeryHigh;
            
            base.OnEnable();
        }

        public override IEnumerator Save()
        {
            // With no manager present, nothing is written and the coroutine simply ends.
            if (RecipeManager.Instance != null)
            {
                SaveFunction.Save(_saveKey, RecipeManager.Instance._recipeUnlockState);
                Debug.Log("[저장_레시피] 레시피 잠금 해제 여부를 저장합니다.");
            }
            
            yield break;
        }
        
        public override IEnumerator Load()
        {
            // With no saved data, the live table and the cache stay exactly as they were.
            if (!SaveFunction.KeyExists(_saveKey))
            {
                Debug.Log("[불러오기_레시피_취소] 불러올 레시피 잠금 해제 여부가 없습니다.");
                yield break;
            }
            
            Dictionary<uint, Dictionary<uint, byte>> loadedData = 
                SaveFunction.Load<Dictionary<uint, Dictionary<uint, byte>>>(_saveKey);
            
            // Both loops walk array snapshots, so the inner dictionary can be assigned to during
            // iteration.
            foreach (var itemEntry in RecipeManager.Instance._recipeUnlockState.ToArray())
            {
                uint itemId = itemEntry.Key;
                var recipeStateDict = itemEntry.Value;
            
                foreach (var recipeEntry in recipeStateDict.ToArray())
                {
                    uint recipeId = recipeEntry.Key;
            
                    // Only pairs present in both the table and the saved data are changed. For
                    // example, saved item 3 recipe 7 = 1 overwrites the live 0. A saved item with
                    // no matching live entry is dropped, and live pairs missing from the save keep
                    // their current value.
                    if (!loadedData.TryGetValue(itemId, out var loadedRecipes)) continue;
                    if (!loadedRecipes.TryGetValue(recipeId, out var loadedState)) continue;

                    recipeStateDict[recipeId] = loadedState;
                }
            }
            
            // Rebuilds the cache after loading; entries cached earlier are removed first.
            RecipeManager.Instance._cachedUnlockRecipes.Clear();
            CacheUnlockRecipes();

            Debug.Log("[불러오기_레시피_성공] 레시피 잠금 해제 여부를 성공적으로 로드하였습니다.");
            // The coroutine finishes only after the current frame has ended.
            yield return new WaitForEndOfFrame();
        }

        private void CacheUnlockRecipes()
        {
            // Every unlocked recipe state is cached under its item and recipe ID.
            foreach (var itemEntry in RecipeManager.Instance._recipeUnlockState)
            {
                foreach (var recipeStateEntry in itemEntry.Value)
                {
                    // The same nonzero test as IsRecipeUnlocked is used, so the rebuilt set
                    // matches what lookups would report.
                    if (recipeStateEntry.Value != 0)
                    {
                        RecipeManager.Instance._cachedUnlockRecipes.Add((itemEntry.Key, recipeStateEntry.Key));
                    }
                }
            }
        }
    }
}
