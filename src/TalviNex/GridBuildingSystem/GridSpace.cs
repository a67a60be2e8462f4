/*
 * Keeps the placement grid for props. It reads the region tilemaps into a map of allowed regions
 * at twice the tile resolution, and it stores placed props on three layer tilemaps chosen by each
 * prop's region. A placed prop is one PropTile at the minimum corner of its footprint, plus Ptr
 * tiles in the other cells that point back to it, so any footprint cell resolves to the same
 * PropTile. CanPlace checks the selection rules, region flags and occupancy; Place and Displace
 * write or clear footprints and notify the PropObject. A set of sub-category GUIDs keeps crafters
 * to one per sub-category.
 */
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using TalviNex.GridBuildingSystem.Utility;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace TalviNex.GridBuildingSystem
{
    
    public class GridSpace : MonoBehaviour
    {
        public const float TILE_SIZE_PER_UNIT = 0.5f;

        [SerializeField, InfoBox("타일맵 순서는 무조건 다음과 같아야 함.\n0 - Rug\n1 - Ground\n2 - Wall")]
        private Tilemap[] _layers;

        /// <summary>
        /// Tilemaps painted with GridRegionTile. Each painted cell becomes four sub-cells in the
        /// region map, and the combined bounds of these tilemaps define Bounds.
        /// </summary>
        [SerializeField] private List<Tilemap> _regionTilemaps;

        /// <summary>
        /// Holds SubCategoryGUID values; CanSelect refuses any asset whose sub-category is in this
        /// list.
        /// </summary>
        [SerializeField, GridBuildingSubCategorySelector(false)]
        private List<string> _unplaceableCategory = new List<string>();
        public IList<string> UnplaceableCategory => _unplaceableCategory;

        [SerializeField] internal GridSpaceTileHandler _floorTileHandler;
        [SerializeField] internal GridSpaceTileHandler _wallpaperTileHandler;
        
        [SerializeField] private GridSpaceExpander _gridSpaceExpander;
        
        [field: SerializeField] public GridCursor GridCursor { get; private set; }

        /// <summary>
        /// Measured in sub-cells, which are twice the tile coordinates. It always contains the
        /// origin, because combining starts from a zero-size bounds at (0,0,0).
        /// </summary>
        public RectInt Bounds { get; private set; }


        private void OnEnable()
        {
            Initialize();
        }
        
        private bool _isInitialized;
        /// <summary>
        /// Keys are sub-cell positions and values are the GridRegion flags of the region tile
        /// covering them. Sub-cells outside every region tile have no entry.
        /// </summary>
        private readonly Dictionary<Vector3Int, GridRegion> _regionMap = new Dictionary<Vector3Int, GridRegion>();
        public Dictionary<Vector3Int, GridRegion> RegionMap => _regionMap;

        /// <summary>
        /// Runs on enable and at the start of most public methods. Without a GridSpaceExpander the
        /// work happens once. With one, the bounds and region entries are rebuilt on every call, so
        /// the expander's current limits take effect, but the scan for already placed crafters
        /// still runs only the first time.
        /// </summary>
        private void Initialize()
        {
            if (_gridSpaceExpander == null)
            {
                _gridSpaceExpander = gameObject.GetComponent<GridSpaceExpander>();
            }
            
            if (_isInitialized && !_gridSpaceExpander)
            {
                return;
            }

            var combinedBounds = default(BoundsInt);
            
            foreach (var regionTilemap in _regionTilemaps)
            {
                regionTilemap.CompressBounds();
                var bounds = regionTilemap.cellBounds;
                
                if (_gridSpaceExpander)
                {
                    bounds = _gridSpaceExpander.SetExpandableCellBounds(regionTilemap.cellBounds);
                }

                // Example: tile bounds min (-3,-2) max (4,3) combined with the starting bounds min
                // (0,0) max (0,0) stay min (-3,-2) max (4,3). A map lying wholly at positive x,
                // such as one with min (2,1), would still be stretched to start at 0.
                combinedBounds = CombineBounds(combinedBounds, bounds);
                
                
                foreach (var position in bounds.allPositionsWithin)
                {
                    var gridRegionTile = regionTilemap.GetTile<GridRegionTile>(position);
                    if (!gridRegionTile) continue;
                        
                    for (int i = 0; i < 4; i++)
                    {
                        // For i = 0..3 the offsets are (0,0), (1,0), (0,1) and (1,1), so tile cell
                        // (3,-1) fills sub-cells (6,-2), (7,-2), (6,-1) and (7,-1).
                        var subCellPosition = position * 2 + new Vector3Int(i % 2, i / 2, 0);
                        _regionMap[subCellPosition] = gridRegionTile.Region;
                    }
                }
            }
            
            // BoundsInt keeps max when min is set, so doubling min and then max scales both
            // corners. Min (-3,-2) max (4,3) becomes min (-6,-4) max (8,6), and Bounds gets size
            // (14,10).
            combinedBounds.min *= 2;
            combinedBounds.max *= 2;
            Bounds = new RectInt(combinedBounds.min.ToVector2Int(), combinedBounds.size.ToVector2Int());
            
            if (_gridSpaceExpander)
            {
                _gridSpaceExpander.SetGridSpaceBorder(Bounds);
            }
            
            if (_isInitialized)
            {
                return;
            }
            
            // The flag is set before the scan because GetPropTileAtPosition calls Initialize. With
            // the flag still false, each of those calls would start this scan again.
            _isInitialized = true;

            foreach (var tilemap in PropTilemaps)
            {
                foreach (var pos in tilemap.cellBounds.allPositionsWithin)
                {
                    // Ptr cells resolve to their owning PropTile, so a multi-cell prop is visited
                    // once per footprint cell; the Contains check turns the repeats into no-ops.
                    var tile = GetPropTileAtPosition(tilemap, (Vector2Int)pos);
                    if (!tile) continue;
                    
                    // 이미 배치된 상점 Prop 있으면 hashset에 추가해서 못놓도록 처리 (Load에서 Placed된 친구들 불러오는 것)
                    PropDatabase.TryGet<PropData>(tile.PropID, out var placedPropDataByTile);
                    if (placedPropDataByTile.IsCrafter 
                        && !_placedCrafterHashSet.Contains(placedPropDataByTile.SubCategoryGUID))
                    {
                        _placedCrafterHashSet.Add(placedPropDataByTile.SubCategoryGUID);
                    }
                }
            }
            
            _isInitialized = true;
            
            return;
            
            BoundsInt CombineBounds(BoundsInt cb, BoundsInt cc)
            {
                var min = Vector3Int.Min(cb.min, cc.min);
                var max = Vector3Int.Max(cb.max, cc.max);

                return new BoundsInt(min, max - min);
            }
        }


        /// <summary>
        /// Checks the selection rules first, then the layer for the prop's region. If a prop at the
        /// position accepts this prop as a child, the answer is true without any region or
        /// occupancy check. Otherwise every footprint cell needs a region-map entry that contains
        /// the prop's region and must be empty on that prop's own layer, so a rug underneath does
        /// not block a ground prop.
        /// </summary>
        public bool CanPlace(string propId, Vector2Int position, PropRotation rotation)
        {
            if (!PropDatabase.TryGet<PropData>(propId, out var prop))
            {
                return false;
            }

            if (!CanSelect(prop))
            {
                return false;
            }
            
            if (!GetTilemapFromRegion(prop.Region, out var tilemap))
            {
                return false;
            }
            
            var propTile = GetPropTileAtPosition(tilemap, position);
            if (propTile != null && propTile.CanAddChild(prop))
            {
                return true;
            }

            var bounds = prop.GetTileData(rotation).GetBounds(position);
            
            foreach (var pos in bounds.allPositionsWithin)
            {
                if (!IsAvailableRegion(prop.Region, pos))
                {
                    return false;
                }
                if (tilemap.GetTile(pos) != null)
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Initialize runs first, so the crafter set already holds the crafters read from the
        /// tilemaps. The crafter rule applies only to PropData assets with IsCrafter set; other
        /// assets are refused only through the category list.
        /// </summary>
        public bool CanSelect(GridBuildingAsset gridBuildingAsset)
        {
            Initialize();

            // 설치할 수 없는 카테고리에 속한 Asset -> 선택 불가능
            if (_unplaceableCategory.Contains(gridBuildingAsset.SubCategoryGUID))
            {
                return false;
            }
            
            // 해당 상점 프랍을 이미 놓은 경우 -> 선택 불가능
            if (gridBuildingAsset is PropData prop
                && prop.IsCrafter 
                && _placedCrafterHashSet.Contains(prop.SubCategoryGUID))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// 배치를 시도합니다. 실패하면 null을 반환합니다.
        /// </summary>
        /// <returns>배치들을 위한 인터페이스를 반환하거나, 배치에 실패하면 null을 반환합니다.</returns>
        public IPropScheme Place(PropState propState, string propInstanceId = "")
        {
            Initialize();
            return Place(propState.PropID, propState.Position, propState.Rotation, propInstanceId);
        }

        /// <summary>
        /// 배치를 시도합니다. 실패하면 null을 반환합니다.
        /// </summary>
        /// <returns>배치들을 위한 인터페이스를 반환하거나, 배치에 실패하면 null을 반환합니다.</returns>
        public IPropScheme Place(string propID, Vector2Int position, PropRotation rotation, string propInstanceId = "")
        {
            // Does not run CanPlace's region or occupancy checks, and SetTilesBlock overwrites
            // whatever the footprint cells hold. With a non-empty propInstanceId the object keeps
            // that ID and receives SendLoadMessage. With an empty one it gets a new GUID and no
            // load message.
            Initialize();
            
            // 1. prop 데이터를 가져옴
            if (!PropDatabase.TryGet<PropData>(propID, out var prop))
            {
                return null;
            }
                        
            // 2. tilemap을 prop의 Region을 기준으로 결정
            if (!GetTilemapFromRegion(prop.Region, out var tilemap))
            {
                return null;
            }

            // 3. 배치하고자 하는 곳에 이미 prop이 존재할 경우 자리 만들기
            var propTile = GetPropTileAtPosition(tilemap, position);
            // When the existing prop takes this one as a child, the result of AddChild is
            // returned. In that case no new PropTile is made, OnPlace is not called here and the
            // crafter set is not updated.
            if (propTile && propTile.CanAddChild(prop))
            {
                return propTile.AddChild(tilemap, propID, rotation, propInstanceId);
            }
            
            // 4. 동기화된 Prop State에 Position을 매개로 tile을 만들어 tilemap에 생성
            var prepareTile = ScriptableObject.CreateInstance<PropTile>();
            prepareTile.SetUp(prop, position, rotation);
            PlaceTileToTilemap(tilemap, prepareTile);
            
            // 5. instantiate된 Prop을 tilemap에 저장된 TileData를 기준으로 똑같은 위치에 두기
            prepareTile.PropObject = tilemap.GetInstantiatedObject(position.ToVector3Int()).GetComponent<PropObject>();

            // 6. PropObject에 관련된 이벤트 실행
            var instanceId = !string.IsNullOrEmpty(propInstanceId) ? propInstanceId : System.Guid.NewGuid().ToString();
            prepareTile.PropObject.InstanceID = instanceId;
            prepareTile.PropObject.PropId = propID;
            if (!string.IsNullOrEmpty(propInstanceId))
            {
                prepareTile.PropObject.SendLoadMessage();
            }
            prepareTile.PropObject.OnPlace(this, prepareTile.Position, prop);
            
            // 상점 Prop 같은 종류 여러개 못놓도록 HashSet에 추가
            _placedCrafterHashSet.Add(prop.SubCategoryGUID);
            
            return prepareTile;
        }
        
        
        // 상점 Prop 같은 종류가 여러개 못놓도록 리스트에 추가
        HashSet<string> _placedCrafterHashSet = new HashSet<string>();
        

        /// <summary>
        /// 배치된 Prop을 제거하고 제거한 Prop에 대한 정보를 반환합니다. 제거가 불가능할 경우 null을 반환합니다.
        /// </summary>
        public PropState? Displace(Vector2Int position)
        {
            // The state is read before removal, so the returned value describes what was at the
            // position, which may be a child's state. Null means nothing was found and nothing
            // changes.
            Initialize();
            
            var prop = GetPropState(position);
            
            if (prop != null)
            {
                PropDatabase.TryGet<PropData>(prop.Value.PropID, out var propData);
                GetTilemapFromRegion(propData.Region, out var tilemap);
                var propTile = GetPropTileAtPosition(prop.Value, tilemap);
                Displace(propTile, propData, tilemap);
            }

            return prop;
        }
        
        /// <summary>
        /// A tile with children loses one child through RemoveChild and stays on the map. Only a
        /// childless tile notifies its PropObject and clears its whole footprint. In both cases a
        /// crafter's sub-category leaves the set.
        /// </summary>
        public void Displace(PropTile prop, PropData propData, Tilemap tilemap)
        {
            if (prop.HasChild)
            {
                prop.RemoveChild();
            }
            else
            {
                prop.PropObject.OnDisplace();
                DisplaceTileToTilemap(tilemap, prop);
            }
            
            // 상점 Prop 같은 종류가 여러개 못놓도록 HashSet에서 제거
            if (propData.IsCrafter)
            {
                _placedCrafterHashSet.Remove(propData.SubCategoryGUID);
            }
        }

        /// <summary>
        /// 해당하는 위치(position)에 배치된 Prop의 정보를 반환합니다.
        /// </summary>
        public PropState ? GetPropState(Vector2Int position)
        {
            // Scans the layers from the last index down, so Wall wins over Ground and Ground wins
            // over Rug. With a table on a rug at the same cell, the table's state is returned.
            Initialize();
            
            var sortedLayer = _layers;

            for (int i = sortedLayer.Length - 1; i >= 0; i--)
            {
                var tilemap = sortedLayer[i];
                
                var propTile = GetPropTileAtPosition(tilemap, position);
                if (propTile != null)
                {
                    return propTile.GetPropStateSelfOrChild();
                }
            }

            return null;
        }
        
        
        /// <summary>
        /// Returns the material it replaced. For a Type other than Floor or Wallpaper nothing
        /// changes and default is returned.
        /// </summary>
        public IGridSpaceMaterial SetGridSpaceMaterial(GridSpaceMaterial gridSpaceMaterial)
        {
            IGridSpaceMaterial previousGridSpaceMaterial = default;
            
            switch (gridSpaceMaterial.Type)
            {
                case IGridSpaceMaterial.RegionType.Floor:
                    previousGridSpaceMaterial = _floorTileHandler.GridSpaceMaterial;
                    _floorTileHandler.GridSpaceMaterial = gridSpaceMaterial;
                    break;
                case IGridSpaceMaterial.RegionType.Wallpaper:
                    previousGridSpaceMaterial = _wallpaperTileHandler.GridSpaceMaterial;
                    _wallpaperTileHandler.GridSpaceMaterial = gridSpaceMaterial;
                    break;
            }

            return previousGridSpaceMaterial;
        }
        
        public void SetGridSpaceMaterialDefault(IGridSpaceMaterial.RegionType regionType)
        {
            switch (regionType)
            {
                case IGridSpaceMaterial.RegionType.Floor:
                    _floorTileHandler.GridSpaceMaterial = null;
                    break;
                case IGridSpaceMaterial.RegionType.Wallpaper:
                    _wallpaperTileHandler.GridSpaceMaterial = null;
                    break;
            }
        }

        /// <summary>
        /// Types other than Floor and Wallpaper always give false.
        /// </summary>
        public bool IsAlreadyUsingSameGridSpaceMaterial(IGridSpaceMaterial gridSpaceMaterial)
        {
            switch (gridSpaceMaterial.Type)
            {
                case IGridSpaceMaterial.RegionType.Floor:
                    return _floorTileHandler.GridSpaceMaterial == gridSpaceMaterial;
                
                case IGridSpaceMaterial.RegionType.Wallpaper:
                    return _wallpaperTileHandler.GridSpaceMaterial == gridSpaceMaterial;
            }

            return false;
        } 
        
        #region tilemap related

        public IReadOnlyCollection<Tilemap> PropTilemaps => _layers;

        /// <summary>
        /// The owning PropTile and its Ptr tiles both resolve to the PropTile, so any footprint
        /// cell gives the same result. Other tiles and empty cells give null.
        /// </summary>
        public PropTile GetPropTileAtPosition(Tilemap tilemap, Vector2Int position)
        {
            Initialize();
            
            var tile = tilemap.GetTile(position.ToVector3Int());
            if (tile is PropTile propTile) return propTile;
            if (tile is PropTile.Ptr propPtr) return propPtr.Ref;
            return null;
        }

        public PropTile GetPropTileAtPosition(PropState propState, Tilemap tilemap)
        {
            return GetPropTileAtPosition(tilemap, propState.Position);
        }

        private bool IsAvailableRegion(GridRegion myRegion, Vector3Int position)
        {
            // Sub-cells with no region tile are never available. HasFlag needs every bit of
            // myRegion, so a cell marked Rug|Ground accepts a Ground prop but a cell marked Rug
            // alone does not.
            if (!_regionMap.TryGetValue(position, out var gridRegion))
            {
                return false;
            }
            
            return gridRegion.HasFlag(myRegion);
        }
        
        public bool GetTilemapFromRegion(GridRegion region, out Tilemap tilemap)
        {
            // Only the three single values map to a layer. A combined or any other GridRegion
            // value gives false and a null tilemap.
            switch (region)
            {
                case GridRegion.Rug:
                    tilemap = _layers[0];
                    break;
                case GridRegion.Ground:
                    tilemap = _layers[1];
                    break;
                case GridRegion.Wall:
                    tilemap = _layers[2];
                    break;
                default:
                    tilemap = null;
                    return false;
            }

            return true;
        }
        
        private static void PlaceTileToTilemap(Tilemap tilemap, PropTile prop)
        {
            // SetTilesBlock fills the block from its minimum corner, so entry 0, the real
            // PropTile, lands there and every other cell gets a new Ptr. A 2 by 3 footprint gets
            // one PropTile and five Ptrs.
            var bounds = prop.GetBounds();
            var tileArray = new TileBase[bounds.size.x * bounds.size.y * bounds.size.z];
            for (var i = 0; i < tileArray.Length; i++)
            {
                tileArray[i] = i == 0 ? prop : prop.CreatePtr();
            }

            tilemap.SetTilesBlock(bounds, tileArray);
        }
        
        private static void DisplaceTileToTilemap(Tilemap tilemap, PropTile prop)
        {
            var bounds = prop.GetBounds();
            
            foreach (var position in bounds.allPositionsWithin)
            {
                // The tiles are destroyed before the block is cleared, because after clearing,
                // GetTile no longer returns them.
                var beforeTile = tilemap.GetTile(position);
                if (beforeTile != null)
                {
                    Object.Destroy(beforeTile);
                }
            }
            
            tilemap.SetTilesBlock(bounds, new TileBase[bounds.size.x * bounds.size.y * bounds.size.z]);
        }

        /// <summary>
        /// Like Displace, finds the data of the topmost prop at cellPosition and returns the
        /// PropTile on that prop's layer. propData and the result are both null when nothing is
        /// there.
        /// </summary>
        public PropTile GetAlreadyPlacedProp(Vector2Int cellPosition, out PropData propData)
        {
            var propState = GetPropState(cellPosition);
            
            if (propState == null)
            {
                propData = null;
                return null;
            }
            
            PropDatabase.TryGet<PropData>(propState.Value.PropID, out propData);
            GetTilemapFromRegion(propData.Region, out var tilemap);
            
            return GetPropTileAtPosition(tilemap, cellPosition);
        }

        #endregion
    }
}
