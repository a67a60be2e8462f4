/*
 * Finds the terrain data at a world position from baked tilemaps. Each enabled TerrainMetadata
 * registers in a static list sorted by descending Priority. GetTerrainAt walks this list and
 * returns the first hit from TryGetTerrainAt, which maps the position to a cell, reads the tile's
 * ITerrainMetadata GUID and resolves it through TerrainSettings. OnEnable repairs the Tilemap and
 * Grid references, disables the tilemap and sets a half-unit cell size before registering;
 * OnDisable unregisters. ExecuteAlways keeps the list live in edit mode as well.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Tilemaps;

namespace TalviNex.Terrain
{
    [RequireComponent(typeof(Tilemap))]
    [RequireComponent(typeof(Grid))]
    [ExecuteAlways]
    public class TerrainMetadata : MonoBehaviour
    {
        /// <summary>
        /// The list is sorted highest Priority first. Among equal priorities, the most recently
        /// inserted entry comes first.
        /// </summary>
        internal static List<TerrainMetadata> _instances = new List<TerrainMetadata>();

        [field: SerializeField, FormerlySerializedAs("<Tilemap>k__BackingField")] 
        public Tilemap BakedTilemap { get; private set; } = null;
        [field: SerializeField]
        public Grid Grid { get; private set; } = null;

        /// <summary>
        /// Delayed applies inspector edits only once the value is committed.
        /// </summary>
        [field: SerializeField, Tooltip("가장 높은 우선도 순으로 먼저 검사합니다."), Delayed]
        public int Priority { get; private set; } = 0;
        /// <summary>
        /// The last priority applied to the list order; a mismatch makes InitializeComponents
        /// re-sort.
        /// </summary>
        private int _priority = 0;

        [RuntimeInitializeOnLoadMethod(runtimeInitializeLoadType: RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialize()
        {
            // Rebuilds the list from objects already loaded before the first scene loads.
            // Register's Contains check stops a later OnEnable from adding an entry twice.
            _instances.Clear();

            TerrainMetadata[] foundInstances = FindObjectsOfType<TerrainMetadata>();
            foreach(var instance in foundInstances)
            {
                instance.Register();
            }
        }

        private static void RegisterInternal(TerrainMetadata insertTarget)
        {
            bool foundIndex = false;
            // The new entry goes in front of the first entry whose priority is less than or equal
            // to its own. For example, with priorities [10, 5, 0], inserting 5 lands at index 1,
            // ahead of the old 5, while inserting -1 finds no slot and is appended.
            for(int i = 0; i < _instances.Count; i++)
            {
                if(_instances[i].Priority <= insertTarget.Priority)
                {
                    _instances.Insert(i, insertTarget);
                    foundIndex = true;
                    break;
                }
            }
            if(!foundIndex)
            {
                _instances.Add(insertTarget);
            }
        }
        private static void FreeDestroyedInstances()
        {
            int count = 0;
            for(int i = 0; i < _instances.Count; i++)
            {
                // Unity's bool conversion is false for destroyed objects, so stale entries are
                // dropped here.
                if (!_instances[i])
                {
                    // The decrement makes up for RemoveAt shifting the next entry into index i.
                    _instances.RemoveAt(i--);
                    count++;
                }
            }
            if (count == 0)
            {
                Debug.Log($"[{nameof(TerrainMetadata)}.{nameof(FreeDestroyedInstances)}] 언로드 된 인스턴스가 없음");
            }
            else
            {
                Debug.Log($"[{nameof(TerrainMetadata)}.{nameof(FreeDestroyedInstances)}] {count}개의 언로드 된 인스턴스를 목록에서 제거함");
            }
        }

        /// <summary>
        /// 지형 메타데이터 인스턴스 컬렉션에서, 주어진 월드 좌표에 존재하는 타일의 지형 메타데이터를 찾습니다.
        /// </summary>
        public static TerrainData GetTerrainAt(Vector3 worldPosition)
        {
            // Stays null when no instance matches, because each failed TryGetTerrainAt also
            // outputs null.
            TerrainData foundTerrain = null;

            foreach (var instance in _instances)
            {
                if (instance && instance.TryGetTerrainAt(worldPosition, out foundTerrain)) break;
            }

            return foundTerrain;
        }

        /// <summary>
        /// 지형 메타데이터 인스턴스 컬렉션에서, 주어진 월드 좌표에 존재하는 타일의 지형 메타데이터를 찾습니다.
        /// 이 때 foundMetadata 매개변수를 통해 메타데이터를 가진 게임오브젝트를 출력합니다.
        /// </summary>
        public static TerrainData GetTerrainAt(Vector3 worldPosition, out TerrainMetadata foundMetadata)
        {
            // Both outputs stay null when no registered instance has terrain at the position.
            foundMetadata = null;
            TerrainData foundTerrain = null;

            foreach (var instance in _instances)
            {
                if (instance && instance.TryGetTerrainAt(worldPosition, out foundTerrain))
                {
                    foundMetadata = instance;
                    break;
                }
            }

            return foundTerrain;
        }
        private void OnEnable()
        {
            InitializeComponents();
            Register();
        }
        private void OnDisable()
        {
            Unregister();
        }
        private void OnValidate()
        { 
        }

        private void InitializeComponents()
        {
            // The reference is fetched again when it is missing or points to a component on
            // another GameObject.
            if (!BakedTilemap || BakedTilemap.gameObject != gameObject)
            {
                BakedTilemap = GetComponent<Tilemap>();
            }
            if (!Grid || Grid.gameObject != gameObject)
            {
                Grid = GetComponent<Grid>();
            }

            // Throwing in play mode stops OnEnable before Register, so an object without a tilemap
            // is never listed.
            if (!BakedTilemap && Application.isPlaying)
            {
                Debug.LogError($"[TerrainMetadata] {name}에 베이크 된 데이터를 담는 타일맵 컴포넌트를 찾을 수 없습니다.", gameObject);
                throw new System.NullReferenceException($"[TerrainMetadata] {name}에 베이크 된 데이터를 담는 타일맵 컴포넌트를 찾을 수 없습니다.");
            }

            BakedTilemap.enabled = false;
            Grid.enabled = true;
            // With half-unit cells, each world unit spans two cells on x and y; with the grid at
            // the origin, world x = 1.3 gives floor(1.3 / 0.5) = cell 2.
            Grid.cellSize = new Vector3(0.5f, 0.5f, 1f);

            // On the first enable the object is not yet listed, so ChangePriority only records the
            // value, and Register then inserts it in order.
            if(_priority != Priority)
            {
                _priority = Priority;
                ChangePriority(Priority);
            }
        }

        public bool TryGetTerrainAt(Vector3 worldPosition, out TerrainData result)
        {
            result = null;
            if (!BakedTilemap) return false;

            Vector3Int cellPosition = BakedTilemap.WorldToCell(worldPosition);
            // Only x and y are held to the bounds, so a z off the tilemap's layers still reaches the retry.
            if (!BakedTilemap.cellBounds.Contains(new Vector3Int(cellPosition.x, cellPosition.y, BakedTilemap.cellBounds.zMin))) return false;

            // A miss at the computed z is retried on layer z = 0.
            if (!BakedTilemap.HasTile(cellPosition))
            {
                cellPosition.z = 0;
                if (!BakedTilemap.HasTile(cellPosition)) return false;
            }

            // A tile that does not implement ITerrainMetadata counts as no terrain.
            if (BakedTilemap.GetTile(cellPosition) is not ITerrainMetadata metadata)
            {
                return false;
            }

            TerrainData foundTerrain = TerrainSettings.GetTerrain(metadata.TerrainGUID);
            // A GUID unknown to TerrainSettings also counts as a miss, so GetTerrainAt moves on to
            // lower-priority instances.
            if (foundTerrain == null) return false;

            result = foundTerrain;
            return true;
        }
        
        private void Register()
        {
            FreeDestroyedInstances();
            // The destroyed-object check and the Contains check stop a double entry when both
            // Initialize and OnEnable register the same object.
            if (!this || _instances.Contains(this)) return;
            RegisterInternal(this);
        }
        private void Unregister()
        {
            FreeDestroyedInstances();
            if (!this || !_instances.Contains(this)) return;
            _instances.Remove(this);
        }

        /// <summary>
        /// Removing and reinserting restores the sort order; an object that is not listed only
        /// stores the new value.
        /// </summary>
        public void ChangePriority(int priority)
        {
            Priority = priority;
            if (!_instances.Contains(this)) return;
            _instances.Remove(this);
            RegisterInternal(this);
        }
    }
}
