/*
 * Lets InvokeUnityEventWithItemFiltering run the configured UnityEvent only for item definitions
 * whose DisplayableCategory attribute matches the chosen category.
 */
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;
using UnityEngine.Events;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.UI.Panels.Desktop;
using Opsive.UltimateInventorySystem.UI.Panels.Handlers;

namespace TalviNex
{
    [System.Serializable]
    public struct UnityEventItemUnityEventDisplayableCategoryFilter : InvokeUnityEventWithItemFiltering.IUnityEventItemFilter
    {
        public UnityEvent OnExecute => _onExecute;

        [SerializeField]
        private DisplayableCategory _category;
        [SerializeField]
        private UnityEvent _onExecute;

        bool InvokeUnityEventWithItemFiltering.IUnityEventItemFilter.Filter(ItemDefinition itemDefinition)
        {
            // Uses plain equality rather than a mask test, so a combined value such as
            // Painting|Doll matches only definitions holding exactly that combination. A missing
            // attribute also fails the match.
            return itemDefinition.TryGetAttributeValue("DisplayableCategory", out DisplayableCategory displayableCategory, true) && displayableCategory == _category;
        }
    }
}
