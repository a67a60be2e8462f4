/*
 * Registers the prop shown in a building-system prop slot cell as a crafting-recipe wish-list
 * entry, keyed by the cell's prop ID. The cell is cached in Awake, and registration happens only
 * when the cell holds collectibles crafting recipe data.
 */
using NaughtyAttributes;
using TalviNex.GridBuildingSystem.UI;
using TalviNex.UI.GridBuildingSystem.Shared;
using UnityEngine;

namespace TalviNex
{
    [RequireComponent(typeof(PropSlotCell))]
    public class CollectiblesCraftingRecipeRegistry : WishListRegistry
    {
        private PropSlotCell _propSlotCell;
        protected override WishListRegisterManager.WishListType WishListType => WishListRegisterManager.WishListType.CraftingRecipe;

        private void Awake()
        {
            _propSlotCell = GetComponent<PropSlotCell>();
        }

        /// <summary>
        /// Through NaughtyAttributes this method also appears as a button in the inspector.
        /// </summary>
        [Button("레시피 등록하기")]
        public override void RegisterRecipe()
        {
            if (_propSlotCell.Type != PropSlotData.PropSlotDataType.CollectiblesCraftingRecipeData)
            {
                return;
            }

            Register();
        }

        protected override string GetRecipeKey()
        {
            return _propSlotCell.PropID;
        }
    }
}
