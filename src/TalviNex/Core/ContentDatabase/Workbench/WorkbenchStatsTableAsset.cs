/*
 * Defines one stats class per workbench kind and a table asset that stores stats rows by key. Each
 * stats class recognizes its machine by the type name in the machine's string form. Some classes
 * also expose crafting quantity and speed through shared interfaces. The table keeps rows in a
 * serialized list, rebuilds the parallel key list from each row's Key before saving, and builds a
 * dictionary for lookups after loading or on first use. PotWorkbenchStatsData can also be built
 * from the obsolete BrewingPotData.
 */
using System.Collections.Generic;
using TriInspector;
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;
using UnityEngine.Serialization;

namespace TalviNex.Core.ContentDatabase.Workbench
{
    /// <summary>
    /// 착즙기의 스펙
    /// </summary>
    [System.Serializable]
    [MovedFrom(true, "TalviNex.Core.ContentDatabase.Manufacture", null, "JuicerMachineStatsData")]
    public class JuicerWorkbenchStatsData : WorkbenchStatsData, IMaxCraftingQuantity, IWorkingSpeed
    {
        /// <summary>
        /// A Unity object prints as "name (full type name)", so this matches only when the runtime
        /// type is exactly TalviNex.Manufacture.JuicerMachine. A subclass prints its own type name
        /// and would not match; the other stats classes use the same test.
        /// </summary>
        public override bool IsMatchedTarget(MonoBehaviour machine)
        {
            return machine.ToString().EndsWith("(TalviNex.Manufacture.JuicerMachine)");
        }

        public override string TypeName => "착즙기";

        [field: SerializeField]
        public int MaxCraftingQuantity { get; internal set; } = 1;

        [field: SerializeField]
        public float WorkingSpeed { get; internal set; } = 1f;

        /// <summary>
        /// The juicer has no separate animation speed. The interface reads WorkingSpeed, so a
        /// working speed of 1.5 also plays animations at 1.5.
        /// </summary>
        float IWorkingSpeed.AnimationSpeed => WorkingSpeed;
    }

    /// <summary>
    /// 로스터의 스펙
    /// </summary>
    [System.Serializable]
    [MovedFrom(true, "TalviNex.Core.ContentDatabase.Manufacture", null, "RoasterMachineStatsData")]
    public class RoasterWorkbenchStatsData : WorkbenchStatsData, IMaxCraftingQuantity, IWorkingSpeed
    {
        public override bool IsMatchedTarget(MonoBehaviour machine)
        {
            return machine.ToString().EndsWith("(TalviNex.Manufacture.RoasterMachine)");
        }

        public override string TypeName => "로스터";

        [field: SerializeField]
        public int MaxCraftingQuantity { get; internal set; } = 1;

        [field: SerializeField]
        public float WorkingSpeed { get; internal set; } = 1f;

        /// <summary>
        /// Unlike the juicer and kneader, the roaster's animation speed is its own serialized
        /// value, independent of WorkingSpeed.
        /// </summary>
        [field: SerializeField]
        public float AnimationSpeed { get; internal set; } = 1f;
    }

    /// <summary>
    /// 산딸기 배양기의 스펙
    /// </summary>
    [System.Serializable]
    [MovedFrom(true, "TalviNex.Core.ContentDatabase.Manufacture", null, "IncubatorMachineStatsData")]
    public class IncubatorWorkbenchStatsData : WorkbenchStatsData
    {
        public override bool IsMatchedTarget(MonoBehaviour machine)
        {
            return machine.ToString().EndsWith("(TalviNex.Manufacture.IncubatorMachine)");
        }

        public override string TypeName => "배양기";

        [field: SerializeField]
        public Time.GameTime EstimateTime { get; internal set; }

        [field: SerializeField]
        [field: Delayed]
        public int TotalRepeatCount { get; internal set; }

        [field: SerializeField]
        [field: Delayed]
        public int RequiredMaterialCount { get; internal set; }

        [field: SerializeField]
        [field: Delayed]
        public int OutputAmount { get; internal set; }
    }


    /// <summary>
    /// 반죽기 기계의 데이터
    /// </summary>
    [System.Serializable]
    [MovedFrom(true, "TalviNex.Core.ContentDatabase.Manufacture", null, "KneaderMachineStatsData")]
    public class KneaderWorkbenchStatsData
        : WorkbenchStatsData, IMaxCraftingQuantity, IWorkingSpeed
    {
        public override bool IsMatchedTarget(MonoBehaviour machine)
        {
            return machine.ToString().EndsWith("(TalviNex.Manufacture.KneaderMachine)");
        }

        public override string TypeName => "반죽기";

        /// <summary>
        /// Min(0.01) keeps the inspector value above zero. Delayed applies an edit only when the
        /// field is committed.
        /// </summary>
        [field: Space]
        [field: SerializeField]
        [field: Delayed]
        [field: Min(0.01f)]
        public float StepPerSecond { get; internal set; }

        [field: SerializeField]
        [field: Delayed]
        [field: Min(1)]
        public int TotalSteps { get; internal set; }


        [field: SerializeField]
        public int MaxCraftingQuantity { get; internal set; } = 1;

        [field: SerializeField]
        public float WorkingSpeed { get; internal set; } = 1f;

        float IWorkingSpeed.AnimationSpeed => WorkingSpeed;
    }

    /// <summary>
    /// 가마솥의 스펙
    /// </summary>
    [System.Serializable]
    public class PotWorkbenchStatsData
        : WorkbenchStatsData, IMaxCraftingQuantity, IWorkingSpeed
    {
        /// <summary>
        /// Yields the four levels 0 to 3, each with its label.
        /// </summary>
        private IEnumerable<TriDropdownItem<int>> GetAutoBrewingAnimationLevels()
        {
            yield return new TriDropdownItem<int> { Text = "레벨0", Value = 0 };
            yield return new TriDropdownItem<int> { Text = "레벨1", Value = 1 };
            yield return new TriDropdownItem<int> { Text = "레벨2", Value = 2 };
            yield return new TriDropdownItem<int> { Text = "레벨3", Value = 3 };
        }


        public override bool IsMatchedTarget(MonoBehaviour machine)
        {
            // The pot matches the brewing flow handler type rather than a machine class.
            return machine.ToString().EndsWith("(TalviNex.NewBrewing.BrewingFlowHandler)");
        }

        public override string TypeName => "마녀 솥";

        [field: SerializeField]
        [field: Min(1)]
        public int MaxCraftingQuantity { get; internal set; } = 1;

        [field: SerializeField]
        public float WorkingSpeed { get; internal set; } = 1f;

        [field: SerializeField]
        private int _autoBrewingAnimation { get; set; }

        /// <summary>
        /// int.GetHashCode returns the integer itself, so animation level 2 gives an animation
        /// speed of 2.
        /// </summary>
        public float AnimationSpeed => _autoBrewingAnimation.GetHashCode();

        [field: SerializeField]
        [field: Min(0)]
        public float DefaultDurabilityLoss { get; private set; } = 50;

        [field: SerializeField]
        [field: Min(0)]
        public float ImprovedDurabilityLoss { get; private set; } = 25;

        /// <summary>
        /// Maps MaxBrewingCount to MaxCraftingQuantity and copies both durability losses.
        /// WorkingSpeed is set to 1, the legacy Level is not carried over, and the animation level
        /// stays 0.
        /// </summary>
        internal static PotWorkbenchStatsData MigrateBrewingPotData(
            Brewing.Data.BrewingPotData legacyColumn)
        {
            return new PotWorkbenchStatsData
            {
                MaxCraftingQuantity = legacyColumn.MaxBrewingCount,
                WorkingSpeed = 1,
                DefaultDurabilityLoss = legacyColumn.DefaultDurabilityLoss,
                ImprovedDurabilityLoss = legacyColumn.ImprovedDurabilityLoss,
            };
        }
    }

    [MovedFrom(true, "TalviNex.Core.ContentDatabase.Manufacture", null, "ManufactureMachineStatsTableAsset")]
    public class WorkbenchStatsTableAsset
        : ContentTableBase,
            IUniqueKeyTable<WorkbenchStatsTableAsset.Column>,
            IUniqueKeyTable<string, WorkbenchStatsTableAsset.Column>,
            ISerializationCallbackReceiver
    {
        [SerializeField]
        [HideInInspector]
        private List<string> _keys = new List<string>();

        /// <summary>
        /// The rows are the source of truth; _keys is derived from them on each save.
        /// </summary>
        [SerializeField]
        private List<Column> _values = new List<Column>();

        /// <summary>
        /// Built from _keys and _values by index, and not serialized.
        /// </summary>
        private Dictionary<string, Column> _lookupTable;

        /// <summary>
        /// 제작대 최대 내구도
        /// </summary>
        [field: SerializeField]
        public float MaxDurability { get; private set; } = 1000;

        public IReadOnlyCollection<string> Keys => _keys;

        public IReadOnlyCollection<Column> Values => _values;

        /// <summary>
        /// A null or empty key returns false without touching the table. The lookup is rebuilt when
        /// it is missing or empty, so a table with no rows rebuilds on every call.
        /// </summary>
        public bool TryGetColumn(string key, out Column column)
        {
            column = null;
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }

            if (_lookupTable == null || _lookupTable.Count == 0)
            {
                UpdateLookupTable();
            }

            return _lookupTable.TryGetValue(key, out column);
        }

        /// <summary>
        /// A null row still adds an empty key, so _keys stays index-aligned with _values.
        /// </summary>
        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            _keys.Clear();
            for (int index = 0; index < _values.Count; index++)
            {
                if (_values[index] == null)
                {
                    _keys.Add(string.Empty);
                    continue;
                }

                _keys.Add(_values[index].Key);
            }
        }

        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            UpdateLookupTable();
        }

        /// <summary>
        /// Pairs keys and values by index up to the shorter list. On duplicate keys the first row
        /// wins, so rows keyed "A", "B", "A" map A to row 0.
        /// </summary>
        internal void UpdateLookupTable()
        {
            _lookupTable ??= new Dictionary<string, Column>();

            _lookupTable.Clear();
            for (int index = 0; index < _keys.Count && index < _values.Count; index++)
            {
                if (!_lookupTable.ContainsKey(_keys[index]))
                {
                    _lookupTable[_keys[index]] = _values[index];
                }
            }
        }

        [System.Serializable]
        public class Column
        {
            [field: SerializeField]
            public string Key { get; internal set; }

            [field: SerializeField]
            public WorkbenchStatsMetadata Metadata { get; internal set; }

            /// <summary>
            /// SerializeReference stores each row's concrete stats subclass, so one list can hold
            /// juicer, pot and other stats.
            /// </summary>
            [field: SerializeReference]
            [field: HideReferencePicker]
            public WorkbenchStatsData Data { get; internal set; }

            [field: SerializeField]
            [field: HideInInspector]
            public bool IsMigrated { get; internal set; }
        }
    }
}
