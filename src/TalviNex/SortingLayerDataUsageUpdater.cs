/*
 * Keeps a serialized record of which object GUID strings use which SortingLayerData asset, with
 * one status entry per asset. Removal and addition are separate private steps. Adding never looks
 * in other entries, so moving an object to a new asset needs a removal from its old entry first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/Graphics/SortingLayerDataUsageUpdater", order = 102)]
    public class SortingLayerDataUsageUpdater : ScriptableObject
    {
        public List<SortingLayerDataUsageStatus<string>> _sortingLayerDataUsageStatuses = new();

        /// <summary>
        /// Only the first status whose list holds the GUID is changed, and List.Remove drops a
        /// single occurrence; when no status holds it, nothing happens. Entries left empty stay in
        /// the list.
        /// </summary>
        private void RemoveFromDataUsageList(string gameObjectGUID)
        {
            // Remove from previous sorting layer_PropItemData usages
            _sortingLayerDataUsageStatuses
                .Find(usageStatus => usageStatus.GameObjects.Contains(gameObjectGUID))
                ?.GameObjects.Remove(gameObjectGUID);
        }

        private void AddToDataUsageList(string gameObjectGUID, SortingLayerData sortingLayerData)
        {
            var usageList = _sortingLayerDataUsageStatuses;

            // Add to new sorting layer_PropItemData usages
            var found = usageList.Find(sortingLayerDataUsage =>
                sortingLayerDataUsage.SortingLayerData == sortingLayerData);

            // An existing entry for this asset gets the GUID appended, even if the GUID is already
            // there.
            found?.GameObjects.Add(gameObjectGUID);

            // No entry matched the asset, so a new one is created holding just this GUID.
            if (found != null) return;
            var sortingLayerDataUsage = new SortingLayerDataUsageStatus<string>
            {
                SortingLayerData = sortingLayerData,
                GameObjects = new List<string>(new[] { gameObjectGUID })
            };
            usageList.Add(sortingLayerDataUsage);
        }
    }
}
