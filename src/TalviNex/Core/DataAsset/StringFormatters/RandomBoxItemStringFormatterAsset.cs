/*
 * Rewrites the displayed name and description of items that carry a RandomItemPoolID attribute.
 * The pool ID is split on underscores; the whole ID and its segments feed a localized template as
 * fixed arguments. aliasedPoolName is recomputed on every call by mapping segment 2 through the
 * serialized alias table to a string table and reading segment 3 from it. Whenever arguments or
 * formatted text are missing, the caller's already localized text is returned unchanged.
 */
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.Core.DataAsset.StringFormatters;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;

namespace TalviNex.Core.DataAsset.StringFormatters
{
    [CreateAssetMenu(menuName = "TalviNex/리소스/RandomBoxItemStringFormatterAsset", order = -200)]
    public class RandomBoxItemStringFormatterAsset : ItemStringFormatterAsset, ISerializationCallbackReceiver
    {
        private class Arguments : ArgumentsBase<Arguments>
        {
            [Alias("poolID")]
            public string PoolID;

            [Alias("poolID_{0}")]
            public string[] SegmentedPoolID;

            [Alias("aliasedPoolName")]
            public string AliasedPoolName;


            public override IEnumerable<Parameter> IterateImmutableValues()
            {
                yield return Parameter.Aliased(nameof(PoolID), PoolID);

                // Always yields ten slots, poolID_0 to poolID_9, so a template can name any of
                // them; missing segments become empty strings and segments past index 9 are not
                // exposed.
                for (int i = 0; i < 10; i++)
                {
                    string alias = string.Format(ToAlias(nameof(SegmentedPoolID)), i);
                    string value = SegmentedPoolID.ElementAtOrDefault(i) ?? string.Empty;

                    yield return Parameter.Default(alias, value);
                }
            }


            public override IEnumerable<Parameter> IterateDynamicValues()
            {
                yield return Parameter.Aliased(nameof(AliasedPoolName), AliasedPoolName);
            }
        }


        /// <summary>
        /// Keyed by item definition ID; Initialize creates and clears it when play starts, so no
        /// arguments carry over from an earlier play session.
        /// </summary>
        private static Dictionary<uint, Arguments> _argumentCaches;


        [Serializable]
        private class SecondIDToThirdIDTableAlias
        {
            [field: SerializeField]
            public string Key { get; private set; }

            [field: SerializeField]
            public string Table { get; private set; }
        }


        [SerializeField]
        public LocalizedString NameTemplate;

        [SerializeField]
        public LocalizedString DescriptionTemplate;

        [SerializeField]
        private SecondIDToThirdIDTableAlias[] _poolIDAliases;

        private Dictionary<string, string> _poolIDAliasesLookupTable = new();


        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            if (_argumentCaches is null)
            {
                _argumentCaches = new();
            }
            _argumentCaches.Clear();
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {

        }

        /// <summary>
        /// Rebuilds the lookup from the serialized array after every load; null entries are skipped
        /// and, for a repeated key, the first entry wins.
        /// </summary>
        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            _poolIDAliasesLookupTable.Clear();
            for (int i = 0; i < _poolIDAliases.Length; i++)
            {
                SecondIDToThirdIDTableAlias alias = _poolIDAliases[i];
                if (alias != null && !_poolIDAliasesLookupTable.ContainsKey(alias.Key))
                {
                    _poolIDAliasesLookupTable[alias.Key] = alias.Table;
                }
            }
        }

        public override string GetItemName(ItemDefinition itemDefinition, string localizedName)
        {
            if (NameTemplate.IsEmpty || !TryGetArguments(itemDefinition, out var arguments))
            {
                return localizedName;
            }

            // Must run before formatting because FetchFormatData does not set the aliased pool
            // name.
            UpdateAliasedPoolName(arguments);

            string formatted = NameTemplate.GetLocalizedStringSafe(arguments.Evaluated);

            // An empty formatted result also falls back to the caller's text instead of blanking
            // the name.
            return !string.IsNullOrEmpty(formatted) ? formatted : localizedName;
        }

        public override string GetItemDescription(ItemDefinition itemDefinition, string localizedDescription)
        {
            if (DescriptionTemplate.IsEmpty || !TryGetArguments(itemDefinition, out var arguments))
            {
                return localizedDescription;
            }

            UpdateAliasedPoolName(arguments);

            string formatted = DescriptionTemplate.GetLocalizedStringSafe(arguments.Evaluated);

            return !string.IsNullOrEmpty(formatted) ? formatted : localizedDescription;
        }

        private bool TryGetArguments(ItemDefinition itemDefinition, out Arguments arguments)
        {
            arguments = null;

            if (!itemDefinition)
            {
                return false;
            }

            // The play-mode check comes first so the static cache, which only Initialize creates,
            // is not read in the editor; there the arguments are rebuilt on each call.
            if (!Application.isPlaying || !_argumentCaches.TryGetValue(itemDefinition.ID, out arguments))
            {
                arguments = FetchFormatData(itemDefinition);
            }

            return arguments is not null;
        }

        private Arguments FetchFormatData(ItemDefinition itemDefinition)
        {
            if (!itemDefinition.TryGetAttributeValue("RandomItemPoolID", out string poolID))
            {
                return null;
            }

            // Example: "A_B_C_D" gives [A, B, C, D]. Empty entries are dropped, so "A__B_C" gives
            // [A, B, C] and the later indices shift down.
            string[] segmentedPoolID = poolID.Split('_', StringSplitOptions.RemoveEmptyEntries);

            return new Arguments
            {
                PoolID = poolID,
                SegmentedPoolID = segmentedPoolID
            };
        }

        private void UpdateAliasedPoolName(Arguments arguments)
        {
            // Segment 2 picks the string table through the alias lookup and segment 3 is the entry
            // key inside it; for [A, B, C, D], C is looked up and D is read from the table that C
            // maps to.
            string secondID = arguments.SegmentedPoolID.ElementAtOrDefault(2) ?? string.Empty;

            if (_poolIDAliasesLookupTable.TryGetValue(secondID, out string tableAddress))
            {
                secondID = arguments.SegmentedPoolID.ElementAtOrDefault(3) ?? string.Empty;
                arguments.AliasedPoolName = StringTableResources.GetLocalizedStringSafe(tableAddress, secondID);
                return;
            }

            // An unmapped segment 2, including an ID with fewer than three segments, logs this
            // warning and leaves the pool name empty.
            Debug.LogWarning($"[{nameof(RandomBoxItemStringFormatterAsset)}] '{secondID}'를 포메터 에셋 설정에서 찾지 못했습니다, 공백으로 대체합니다.", this);
            arguments.AliasedPoolName = string.Empty;
        }
    }
}
