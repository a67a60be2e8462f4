/*
 * Asset wrapper around a FishingProbabilityTable so one table can be shared between objects. Every
 * property, indexer and method forwards to the wrapped table, so values set through the indexers
 * land in its dictionaries. They are written back to its serialized lists when the asset is
 * serialized.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/낚시/확률 테이블")]
    public class FishingProbabilityTableAsset : ScriptableObject, IFishingProbabilityTable
    {
        /// <summary>
        /// The wrapped table's own serialization callbacks keep its lists and lookup dictionaries
        /// in sync for this asset.
        /// </summary>
        [FormerlySerializedAs("_probDataFields"), SerializeField, Label("확률 테이블")] private FishingProbabilityTable _probTable;

        public float VariantProbability =>
            _probTable.VariantProbability;
        
        public bool UseShadowSizeProbability =>
            _probTable.UseShadowSizeProbability;
        
        public float this[FishGrade grade]
        {
            get => _probTable[grade];
            set => _probTable[grade] = value;
        }
        public float this[FishShadowSize size]
        {
            get => _probTable[size];
            set => _probTable[size] = value;
        }

        public float this[IFishData fish] => _probTable[fish];

        public float GetFixedProbability(IFishPoolElement element) => _probTable.GetFixedProbability(element);

        internal bool HasFixedProbabilityOverride(IFishPoolElement element) => _probTable.HasFixedProbabilityOverride(element);
        
    }
}
