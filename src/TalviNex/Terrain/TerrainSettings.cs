/*
 * The project-wide terrain registry, loaded from Resources. It holds the TerrainData array and a
 * GUID-to-index table, built before the first scene loads or on the first Instance access.
 * GetTerrain resolves a GUID through IndexOfGUID and then GetTerrainByGUIDIndex, returning null
 * for an empty, unknown or out-of-range value. CreateTerrainFeatureInstances builds one feature
 * array per distinct GUID for a given handler.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace TalviNex.Terrain
{
    /// <summary>
    /// 지형 프로젝트 설정.
    /// 이 파일은 'Resources/TalviNex/Core/TerrainSettings'에 위치합니다.
    /// </summary>
    public class TerrainSettings : ScriptableObject
    {
        public const string ASSET_MENU_PATH = "TalviNex/Terrain (터레인)/";
        public const string MODULE_TYPE_NAME = "Core";
        public const string ASSET_PATH = "TalviNex/Core/TerrainSettings";

        private static TerrainSettings _instance;
        public static TerrainSettings Instance
        {
            get
            {
                // Loads on demand if Instance is read before the load hook has run.
                if (_instance == null) Initialize(); return _instance;
            }
        }

        [SerializeField]
        private TerrainData[] _terrainData;
        private Dictionary<string, int> _terrainLookupTable;

        public void ReloadDataLookupTable()
        {
            // Builds the table from Instance's array, not this object's. ToDictionary throws on a
            // duplicate GUID.
            _terrainLookupTable = Instance._terrainData
                .Select((data, index) => (data, index))
                .ToDictionary((key) => key.data.GUID, (value) => value.index);
        }

        public static Dictionary<string, ITerrainFeature[]> CreateTerrainFeatureInstances(TerrainFeatureHandler owner)
        {
            if (!Instance) return null;

            Dictionary<string, ITerrainFeature[]> result = new Dictionary<string, ITerrainFeature[]>();
            foreach (var data in Instance._terrainData)
            {
                // The first entry with a given GUID wins, and later duplicates are skipped.
                if (!result.ContainsKey(data.GUID))
                {
                    result[data.GUID] = data.CreateTerrainFeatures(owner);
                }
            }
            return result;
        }

        public static TerrainData GetTerrain(string terrainGUID)
        {
            return GetTerrainByGUIDIndex(IndexOfGUID(terrainGUID));
        }

        public static TerrainData GetTerrainByGUIDIndex(int guidIndex)
        {
            // A negative index, such as -1 from IndexOfGUID, returns null.
            if (guidIndex < 0 || guidIndex >= Instance._terrainData.Length) return null;
            return Instance._terrainData[guidIndex];
        }

        public static int IndexOfGUID(string terrainGUID)
        {
            // A null or empty GUID returns -1 without touching the table.
            if (string.IsNullOrEmpty(terrainGUID) || !Instance._terrainLookupTable.TryGetValue(terrainGUID, out int index)) return -1;
            return index;
        }


        [RuntimeInitializeOnLoadMethod(runtimeInitializeLoadType: RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialize()
        {
            _instance = Resources.Load<TerrainSettings>(ASSET_PATH);

            // When the asset is missing, an in-memory settings object is created so that Instance
            // is not null.
            if (!_instance)
            {
                Debug.LogWarning($"[{nameof(TerrainSettings)}] 프로젝트 설정에서 Grabbing 모듈을 설정해주세요.");
                _instance = CreateInstance<TerrainSettings>();
            }

            _instance.ReloadDataLookupTable();
        }
    }
}
