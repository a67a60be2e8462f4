/*
 * Generates a merchant session from crafting recipes. Recipes whose theme ID is in ThemeGUIDs are
 * sampled by RandomGridBuildingCatalogUtility.SelectRandom, with the count read from a global
 * variable. Each chosen recipe item becomes a catalog entry with amount 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core.ContentDatabase;
using UnityEngine;

namespace TalviNex
{
    public class RandomCollectiblesCraftingRecipeCatalogDefinition : DynamicCatalogDefinition, ISerializationCallbackReceiver
    {
        [field: SerializeField, HideInInspector]
        public List<string> ThemeGUIDs { get; private set; } = new List<string>();

        [SerializeField, GlobalVariableSelector(true, true)]
        private int _selectCountGlobalVariable;

        protected override bool CreateSession(out List<CatalogItem> items, out ICatalogData catalogData)
        {
            items = null;
            catalogData = null;

            var list = RandomGridBuildingCatalogUtility.SelectRandom(
                ContentDatabaseHandler.GetTable<CollectiblesCraftingRecipeDataTableAsset>().GridBuildingPropRecipes
                .Where(x => ThemeGUIDs.Contains(x.ThemeID)),
                GlobalVariable.Get<int>(_selectCountGlobalVariable))
            .Select(x => new CatalogItem(x.RecipeItem, 1))
            .ToList();

            // An empty selection returns false with null outputs, so the base class creates no
            // session.
            if (!list.Any()) return false;

            items = list;
            catalogData = new DynamicCatalogData(items);

            return true;
        }

        #region ISerializationCallbackReceiver
        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
        }
        #endregion
    }
}
