using System;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// Which items count: an item on a black list (by definition, or inherently in a category) never matches;
    /// otherwise it matches when the white lists are empty or it is on one of them.
    /// </summary>
    [Serializable]
    public class ItemFilter
    {
        [SerializeField] private ItemDefinition[] _blacklistItemDefinitions = new ItemDefinition[0];
        [SerializeField] private ItemCategory[] _blacklistItemCategories = new ItemCategory[0];
        [SerializeField] private ItemDefinition[] _whitelistItemDefinitions = new ItemDefinition[0];
        [SerializeField] private ItemCategory[] _whitelistItemCategories = new ItemCategory[0];

        public bool IsMatch(Item item) => item != null && IsMatch(item.ItemDefinition);

        public bool IsMatch(ItemDefinition itemDefinition)
        {
            if (itemDefinition == null)
                return false;

            if (Contains(_blacklistItemDefinitions, _blacklistItemCategories, itemDefinition))
                return false;

            var hasWhitelist = (_whitelistItemDefinitions?.Length ?? 0) + (_whitelistItemCategories?.Length ?? 0) > 0;
            return !hasWhitelist || Contains(_whitelistItemDefinitions, _whitelistItemCategories, itemDefinition);
        }

        private static bool Contains(ItemDefinition[] definitions, ItemCategory[] categories, ItemDefinition itemDefinition)
        {
            return (definitions != null && definitions.Contains(itemDefinition))
                   || (categories != null && categories.Any(category => category != null && category.InherentlyContains(itemDefinition)));
        }
    }
}
