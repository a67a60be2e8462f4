/*
 * Keeps a list of per-terrain feature override entries on a component and tracks every enabled
 * instance in a shared static registry. Enabling or disabling the component updates that registry
 * first and then raises a static event, so listeners can react to local overrides appearing or
 * going away. In the editor, each entry's display name is refreshed from the terrain its GUID
 * points to. CreateTerrainFeatureInstances turns the entries into live feature arrays keyed by the
 * target terrain GUID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.Terrain
{
    public sealed class LocalTerrainFeatures : MonoBehaviour
    {
        [field: SerializeField]
        public TerrainFeatureOverrideData[] TerrainFeatures { get; private set; }
            = new TerrainFeatureOverrideData[0];
        /// <summary>
        /// Shared by all instances, in the order they were enabled; the Contains checks keep one
        /// entry per component.
        /// </summary>
        private static List<LocalTerrainFeatures> _instances = new List<LocalTerrainFeatures>();
        public static IReadOnlyList<LocalTerrainFeatures> Instances => _instances;
        public static event Action<LocalTerrainFeatures> OnFeatureEnabled;
        public static event Action<LocalTerrainFeatures> OnFeatureDisabled;
        
        private void OnValidate()
        {
            // Unity calls OnValidate in the editor when values change, so each entry's label
            // follows the terrain its GUID resolves to, or a placeholder when no terrain matches.
            foreach (var tfOverrideData in TerrainFeatures)
            {
                var targetTerrain = TerrainSettings.GetTerrain(
                    tfOverrideData?.TargetTerrainGUID);
                if (targetTerrain == null)
                {
                    tfOverrideData.Name = "(설정 안 함)";
                }
                else
                {
                    tfOverrideData.Name = targetTerrain.Name;
                }
            }
        }
        
        private void OnEnable()
        {
            if (!_instances.Contains(this))
                _instances.Add(this);
            Debug.Log($"[{nameof(LocalTerrainFeatures)}] 로컬 터레인" +
                $" 피쳐 '{name}' 활성화 됨.", gameObject);
            // Raised after the component is listed, so handlers already see it in Instances.
            OnFeatureEnabled?.Invoke(this);
        }

        private void OnDisable()
        {
            if (_instances.Contains(this))
                _instances.Remove(this);
            Debug.Log($"[{nameof(LocalTerrainFeatures)}] 로컬 터레인" +
                $" 피쳐 '{name}' 비활성화 됨.", gameObject);
            // Raised after removal, so handlers no longer find this component in Instances.
            OnFeatureDisabled?.Invoke(this);
        }

        /// <summary>
        /// 이 로컬 터레인 피쳐 설정의 인스턴스를 생성합니다.
        /// </summary>
        /// <param name="owner">터레인 피쳐 핸들러 오너</param>
        public Dictionary<string, ITerrainFeature[]> CreateTerrainFeatureInstances(
            TerrainFeatureHandler owner)
        {
            var resultDict = new Dictionary<string, ITerrainFeature[]>();
            foreach (var featureData in TerrainFeatures)
            {
                // When two entries target the same GUID, the first one wins; for example, entries
                // A and B both targeting g produce only A's features under g.
                if (resultDict.ContainsKey(featureData.TargetTerrainGUID))
                {
                    continue;
                }
                resultDict[featureData.TargetTerrainGUID] =
                    featureData.CreateTerrainFeatures(owner);
            }
            return resultDict;
        }
    }
}
