/*
 * Exposes recipe unlock checks by delegating to the shared RecipeManager, after Awake copies the
 * inspector's force-unlock flag into its static setting.
 */
using Opsive.UltimateInventorySystem.Crafting;
using UnityEngine;

namespace TalviNex.UI.Manufacture
{
    public class CraftRecipeLockChecker : MonoBehaviour, ICraftRecipeLockChecker
    {
        [SerializeField] private bool _forceUnlock;

        private void Awake()
        {
            RecipeManager.ForceUnlock = _forceUnlock;
        }

        public bool IsUnLocked(CraftingRecipe recipe, bool withOutNotify)
        {
            return RecipeManager.Instance.IsUnlocked(recipe);
        }
    }
}
