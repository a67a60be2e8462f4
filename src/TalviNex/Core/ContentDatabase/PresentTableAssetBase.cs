/*
 * Builds each character's present data by layering that character's overrides over one shared
 * general table. GetPresentData finds the character's entry by ID. Without one, it returns fresh
 * copies of the general category and definition lists. Otherwise, the two merge helpers copy the
 * general list and replace or append entries matched by ItemCategory or ItemDefinition. The
 * general item filter is passed through unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Opsive.Shared.Inventory;
using Opsive.UltimateInventorySystem.ItemTypes;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Core.ContentDatabase
{
    public abstract class PresentTableAssetBase : ContentTableBase
    {
        [SerializeField] internal ItemFilter _generalItemFilter;
        [FormerlySerializedAs("_generalPresentInfos")]
        [SerializeField] internal List<PresentDefinitionInfo> _generalDefinitionInfos;
        [SerializeField] internal List<PresentCategoryInfo> _generalCategoryInfos;
        
        [SerializeField] internal List<CharacterPresentInfos> _characterPresentInfosList;

        public ItemFilter GeneralItemFilter => _generalItemFilter;
        
        /// <summary>
        /// Reused during play once it is non-empty, so entries added to the list later in the
        /// session are not returned.
        /// </summary>
        private string[] _cachedCharacterIds;

        /// <summary>
        /// Returns null when no entry has the ID; with duplicate IDs, the first one wins.
        /// </summary>
        private CharacterPresentInfos GetCharacterPresentInfos(string characterId) =>
            _characterPresentInfosList.FirstOrDefault(x => x.CharacterId == characterId);

        public IReadOnlyList<string> GetCharacterIDs() 
        {
            if (Application.isPlaying)
            {
                // An empty array counts as unbuilt, so an empty list is queried again on each
                // call.
                if (_cachedCharacterIds == null || _cachedCharacterIds.Length <= 0)
                {
                    _cachedCharacterIds = _characterPresentInfosList.Select(x => x.CharacterId).ToArray();
                }
            }
            else
            {
                // Outside play mode the list can change in the Inspector, so the array is rebuilt
                // on every call.
                _cachedCharacterIds = _characterPresentInfosList.Select(x => x.CharacterId).ToArray();
            }

            return _cachedCharacterIds;
        }

        public PresentData GetPresentData(string characterId)
        {
            var characterPresentInfos = GetCharacterPresentInfos(characterId);
            if (characterPresentInfos == null)
            {
                // New lists are built so the returned data does not share the asset's serialized
                // general lists.
                return new PresentData(_generalItemFilter, new List<PresentCategoryInfo>(_generalCategoryInfos), new List<PresentDefinitionInfo>(_generalDefinitionInfos));
            }

            return new PresentData(_generalItemFilter, 
                GetPresentCategoryInfos(characterPresentInfos.CategoryInfos),
                GetPresentDefinitionInfos(characterPresentInfos.PresentInfos));
        }

        private List<PresentCategoryInfo> GetPresentCategoryInfos(List<PresentCategoryInfo> characterPresentInfos)
        {
            var generalPresentInfos = new List<PresentCategoryInfo>(_generalCategoryInfos);
            foreach (var characterPresentInfo in characterPresentInfos)
            {
                // Example: general A, B and character B2, C give A, B2, C; B2 takes B's slot and C
                // is appended. A repeated category in the character list overwrites its earlier
                // entry.
                var index = generalPresentInfos.FindIndex(info => info.ItemCategory == characterPresentInfo.ItemCategory);
                if (index == -1)
                {
                    generalPresentInfos.Add(characterPresentInfo);
                }
                else
                {
                    generalPresentInfos[index] = characterPresentInfo;
                }
            }
            return generalPresentInfos;
        }
        
        private List<PresentDefinitionInfo> GetPresentDefinitionInfos(List<PresentDefinitionInfo> characterPresentInfos)
        {
            var generalPresentInfos = new List<PresentDefinitionInfo>(_generalDefinitionInfos);
            foreach (var characterPresentInfo in characterPresentInfos)
            {
                // Same merge as for categories, matched by ItemDefinition instead.
                var index = generalPresentInfos.FindIndex(info => info.ItemDefinition == characterPresentInfo.ItemDefinition);
                if (index == -1)
                {
                    generalPresentInfos.Add(characterPresentInfo);
                }
                else
                {
                    generalPresentInfos[index] = characterPresentInfo;
                }
            }
            return generalPresentInfos;
        }
    }
}
