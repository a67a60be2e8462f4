/*
 * Runs terrain features for one object, depending on the terrain under it. Feature instances are
 * built per terrain GUID from the global TerrainSettings and from each tracked
 * LocalTerrainFeatures source, and are held in GUID-keyed tables. Each frame the handler updates
 * the current terrain's features and, if the transform has moved, resolves the terrain again. A
 * switch disables the old set, and enables the new one only while the handler itself is enabled.
 * Reloads, local-source events and OnDestroy rebuild or tear down instances, then force a fresh
 * resolve.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace TalviNex.Terrain
{
    public class TerrainFeatureHandler : MonoBehaviour
    {
        /// <summary>
        /// When true, LocalTerrainFeatures sources are neither built nor consulted. Features from
        /// TerrainSettings are still used.
        /// </summary>
        [field: SerializeField]
        public bool ExcludeGlobalSettings { get; private set; } = false;
        /// <summary>
        /// In the shown code, OnValidate reads these only to label each entry with its target
        /// terrain's name.
        /// </summary>
        [field: SerializeField]
        public TerrainFeatureOverrideData[] TerrainFeatureOverrides { get; protected set; } = new TerrainFeatureOverrideData[0];

        /// <summary>
        /// Instances from TerrainSettings, keyed by terrain GUID. This is null before the first
        /// reload and after unloading.
        /// </summary>
        private Dictionary<string, ITerrainFeature[]> _globalTerrainFeatures;
        /// <summary>
        /// Each local source maps to its own GUID-to-features table, so one source can be dropped
        /// without touching the others.
        /// </summary>
        private Dictionary<LocalTerrainFeatures, Dictionary<string, ITerrainFeature[]>> _localTerrainFeatures 
            = new Dictionary<LocalTerrainFeatures, Dictionary<string, ITerrainFeature[]>>();
        /// <summary>
        /// Holds references to instances owned by the two tables above; clearing it does not
        /// destroy them.
        /// </summary>
        private List<ITerrainFeature> _currentTerrainFeatures = new List<ITerrainFeature>();
        private Vector3 _currentWorldPosition;
        // Set between the handler's own OnEnable and OnDisable.
        private bool _isEnabled = false;

        /// <summary>
        /// GUID of the terrain last resolved, or null when there is none. Being serialized, it
        /// shows in the inspector.
        /// </summary>
        [SerializeField]
        private string _currentTerrainGUID = null;

        protected virtual void OnValidate()
        {
            foreach(TerrainFeatureOverrideData data in TerrainFeatureOverrides)
            {
                TerrainData targetData = TerrainSettings.GetTerrain(data?.TargetTerrainGUID);
                if (targetData == null)
                {
                    // An entry whose GUID resolves to no terrain gets a fixed placeholder label.
                    data.Name = "(설정 안 함)";
                }
                else
                {
                	data.Name = targetData.Name;
                }
            }
        }

        public void ReloadTerrainFeatures()
        {
            // The active set is disabled before every instance is destroyed, so current features
            // see OnDisable before OnDestroy.
            BroadcastToCurrentFeatures(feature => feature.OnDisable());
            UnloadTerrainFeatures();

            _globalTerrainFeatures = TerrainSettings.CreateTerrainFeatureInstances(owner: this);
            if (!ExcludeGlobalSettings)
            {
                foreach (var localTerrainFeatures in LocalTerrainFeatures.Instances)
                {
                    // The table was just cleared, so this only skips a source met twice in the
                    // same pass.
                    if (!_localTerrainFeatures.ContainsKey(localTerrainFeatures))
                    {
                        _localTerrainFeatures[localTerrainFeatures] = localTerrainFeatures.CreateTerrainFeatureInstances(owner: this);
                    }
                }
            }

            // Forcing sends OnDisable to every new instance first, then enables the matching set
            // if the handler is enabled. Unloading has already reset the GUID, so the set is
            // rebuilt either way.
            ResolveTerrain(transform.position, force: true);
        }
        private void UnloadTerrainFeatures()
        {
            BroadcastToAllFeatures(feature => feature.OnDestroy());
            _globalTerrainFeatures?.Clear();
            _globalTerrainFeatures = null;
            _localTerrainFeatures.Clear();

            _currentTerrainFeatures.Clear();
            _currentTerrainGUID = null;
        }

        protected virtual void Awake()
        {
            ReloadTerrainFeatures();

            // Subscribing after the first build means sources enabled later arrive through
            // TrackLocalTerrainFeatures.
            LocalTerrainFeatures.OnFeatureEnabled += TrackLocalTerrainFeatures;
            LocalTerrainFeatures.OnFeatureDisabled += UntrackLocalTerrainFeatures;
        }


        protected virtual void OnEnable()
        {
            // The flag is set before broadcasting so that terrain changes from now on also enable
            // their new features.
            _isEnabled = true;
            BroadcastToCurrentFeatures(feature => feature.OnEnable());
        }
        protected virtual void OnDisable()
        {
            _isEnabled = false;
            BroadcastToCurrentFeatures(feature => feature.OnDisable());
        }

        protected virtual void OnDestroy()
        {
            // For an enabled component, Unity calls OnDisable before OnDestroy, so the current set
            // is already disabled when every instance gets OnDestroy here.
            UnloadTerrainFeatures();

            LocalTerrainFeatures.OnFeatureEnabled -= TrackLocalTerrainFeatures;
            LocalTerrainFeatures.OnFeatureDisabled -= UntrackLocalTerrainFeatures;
        }

        /// <summary>
        /// Called when a local source is enabled. Any instances this handler built for that source
        /// are disabled and destroyed, fresh ones replace them, and a forced resolve adds the fresh
        /// ones to the current set.
        /// </summary>
        private void TrackLocalTerrainFeatures(LocalTerrainFeatures localTerrainFeatures)
        {
            if (ExcludeGlobalSettings) return;

            if (_localTerrainFeatures.TryGetValue(localTerrainFeatures, out var prevFeatures))
            {
                foreach (var feature in prevFeatures.SelectMany(kvPair => kvPair.Value))
                {
                    feature.OnDisable();
                    feature.OnDestroy();
                }
                prevFeatures.Clear();
            }
            _localTerrainFeatures[localTerrainFeatures] = localTerrainFeatures.CreateTerrainFeatureInstances(owner: this);

            ResolveTerrain(transform.position, force: true);
        }

        /// <summary>
        /// Called when a local source is disabled; it returns at once for a source this handler
        /// never tracked.
        /// </summary>
        private void UntrackLocalTerrainFeatures(LocalTerrainFeatures localTerrainFeatures)
        {
            if(!_localTerrainFeatures.TryGetValue(localTerrainFeatures, out var prevFeatures)) return;

            foreach (var feature in prevFeatures.SelectMany(kvPair => kvPair.Value))
            {
                feature.OnDisable();
                feature.OnDestroy();
            }
            prevFeatures.Clear();
            // The source is removed before the forced resolve, so its destroyed instances get no
            // second OnDisable and drop out of the current list.
            _localTerrainFeatures.Remove(localTerrainFeatures);

            ResolveTerrain(transform.position, force: true);
        }

        protected virtual void Update()
        {
            // Features update before the terrain is re-checked, so a newly entered terrain's
            // features first update on the next frame.
            foreach(var feature in _currentTerrainFeatures)
            {
                feature.Update();
            }

            Vector3 currentWorldPosition = transform.position;
            // A lookup runs only after the transform moves; an unchanged GUID then returns early
            // in ChangeCurrentTerrain.
            if (_currentWorldPosition != currentWorldPosition)
            {
                ResolveTerrain(currentWorldPosition);
            }
        }

        protected void ResolveTerrain(Vector3 worldPosition, bool force = false)
        {
            // The stored position updates even when no terrain is found; a null terrain passes a
            // null GUID, which empties the current set.
            _currentWorldPosition = worldPosition;
            var foundTerrain = TerrainMetadata.GetTerrainAt(worldPosition);
            ChangeCurrentTerrain(foundTerrain?.GUID, force);
        }
        /// <summary>
        /// Without force, the call returns when the GUID is unchanged, and otherwise disables only
        /// the current features. With force, every instance in both tables gets OnDisable,
        /// including ones that were not current. For example, moving from a grass GUID onto no
        /// terrain disables the grass features, clears the list, stores null and returns.
        /// </summary>
        protected void ChangeCurrentTerrain(string guid, bool force = false)
        {
            if (force)
            {
                BroadcastToAllFeatures(feature => feature.OnDisable());
            }
            else
            {
                if (_currentTerrainGUID == guid) return;
                BroadcastToCurrentFeatures(feature => feature.OnDisable());
            }

            _currentTerrainFeatures.Clear(); // 인스턴스를 파괴하지는 않음.
            _currentTerrainGUID = guid;
            // A null or empty GUID leaves the current set empty, so nothing is enabled.
            if (string.IsNullOrEmpty(guid)) return;

            // Global features are added first, then each local source's features in the
            // dictionary's order. ReloadTerrainFeatures in Awake sets the global table before any
            // resolve reaches here.
            if(_globalTerrainFeatures.TryGetValue(guid, out var globalTerrainFeatures))
            {
                _currentTerrainFeatures.AddRange(globalTerrainFeatures);
            }

            if(!ExcludeGlobalSettings)
            {
                foreach(var (localTerrainFeatures, terrainFeaturesPair) in _localTerrainFeatures)
                {
                    if (terrainFeaturesPair.TryGetValue(guid, out var value))
                    {
                        _currentTerrainFeatures.AddRange(value);
                    }
                }
            }

            // Features are not enabled before the handler's own OnEnable (in Awake, or while it is
            // inactive or disabled); the OnEnable hook turns them on.
            if (_isEnabled)
            {
                BroadcastToCurrentFeatures(feature => feature.OnEnable());
            }
        }

        /// <summary>
        /// Visits every instance in both tables, current or not: first the global buckets, then
        /// each local source's buckets.
        /// </summary>
        protected void BroadcastToAllFeatures(Action<ITerrainFeature> broadcastAction)
        {
            if (_globalTerrainFeatures != null)
            {
                foreach (var terrainFeaturesBucket in _globalTerrainFeatures.Values)
                {
                    foreach (var feature in terrainFeaturesBucket)
                    {
                        broadcastAction.Invoke(feature);
                    }
                }
            }
            foreach (var terrainFeaturesBucket in _localTerrainFeatures.Values.SelectMany(kvPair => kvPair.Values))
            {
                foreach (var feature in terrainFeaturesBucket)
                {
                    broadcastAction.Invoke(feature);
                }
            }
        }
        /// <summary>
        /// Reaches only the current terrain's features and skips null entries.
        /// </summary>
        protected void BroadcastToCurrentFeatures(Action<ITerrainFeature> broadcastAction)
        {
            if(_currentTerrainFeatures == null) return;

            foreach(var feature in _currentTerrainFeatures)
            {
                if(feature != null)
                {
                    broadcastAction.Invoke(feature);
                }
            }
        }
    }

    /// <summary>
    /// An inspector entry pairing a terrain GUID with feature templates. SerializeReference lets
    /// the array hold objects of different ITerrainFeature implementations.
    /// </summary>
    [Serializable]
    public class TerrainFeatureOverrideData : ITerrainFeatureProvider
    {
        [field: SerializeField]
        public string TargetTerrainGUID { get; private set; }
        [field: SerializeReference]
        public ITerrainFeature[] Features { get; private set; } = null;

        /// <summary>
        /// Hidden label that TerrainFeatureHandler.OnValidate fills in from the target terrain.
        /// </summary>
        [HideInInspector]
        public string Name;

        public ITerrainFeature[] CreateTerrainFeatures(TerrainFeatureHandler owner)
        {
            TerrainData foundTarget = TerrainSettings.GetTerrain(TargetTerrainGUID);
            // An unset or unknown GUID yields an empty array rather than null.
            if (foundTarget == null) return Array.Empty<ITerrainFeature>();

            ITerrainFeature[] featureInstances = new ITerrainFeature[Features.Length];
            for(int i = 0; i < featureInstances.Length; i++)
            {
                // Each template builds its own instance, bound to this owner and the resolved
                // terrain; here the templates only serve as factories.
                featureInstances[i] = Features[i].Create(owner, foundTarget);
            }
            return featureInstances;
        }
    }
}
