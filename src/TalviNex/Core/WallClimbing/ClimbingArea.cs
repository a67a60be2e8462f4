/*
 * Turns a painted tilemap into climbing geometry and answers cell queries about it, with tiles
 * classified by the suffix of their asset name. Baking copies the area tilemap into a throwaway
 * clone and strips the tiles one pass does not need. A composite collider then merges the
 * remaining tiles into polygons. Those polygons are either padded into the area's trigger collider
 * or turned into one entrance child object each. The query methods map world positions to cells
 * through the shared grid, whose 0.5 cell size Initialize sets on enable and before each bake.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using TalviNex.Layered2DSystem;
using Tilemap = UnityEngine.Tilemaps.Tilemap;
using TilemapCollider2D = UnityEngine.Tilemaps.TilemapCollider2D;
using TilemapRenderer = UnityEngine.Tilemaps.TilemapRenderer;
using TileBase = UnityEngine.Tilemaps.TileBase;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Core.WallClimbing
{
    [RequireComponent(typeof(Grid))]
    [RequireComponent(typeof(Rigidbody2D))]
    public class ClimbingArea : MonoBehaviour
    {
        /// <summary>
        /// Tiles are classified only by these name suffixes, so renaming a tile asset changes which
        /// area its cells belong to.
        /// </summary>
        private const string TILE_NAME_POSTFIX_WALL = "_Wall";
        private const string TILE_NAME_POSTFIX_ENTRANCE = "_Entrance";
        private const string TILE_NAME_POSTFIX_GROUND = "_Ground";

        [SerializeField] private Rigidbody2D _rigidbody;
        [SerializeField] private Grid        _grid;

        [SerializeField]
        private Tilemap _areaTilemap;

        [SerializeField] private TilemapRenderer            _areaTilemapRenderer;
        [SerializeField] private PolygonCollider2D          _areaCollider;
        [SerializeField] private Layered2DTilemapGizmos     _layeredTilemapGizmos;
        [SerializeField] private ClimbingAreaEntrance[]     _entrances;

        /// <summary>
        /// The minimum and maximum are inspector limits from NaughtyAttributes and do not constrain
        /// assignments made in code.
        /// </summary>
        [field: SerializeField] [field: MinValue(0)] [field: MaxValue(0.5f)]
        public float GroundEdgePadding { get; private set; } = 0.125f;

        /// <summary>
        /// Yields a zero vector when no grid is assigned, so results scaled by it, such as in
        /// SeekGroundAtTile, become zero instead of throwing.
        /// </summary>
        public Vector3 CellSize
        {
            get
            {
                if (!_grid)
                    return default;

                return _grid.cellSize;
            }
        }

        private void OnValidate()
        {
        }

        private void OnEnable()
        {
            Initialize();
            // The area tilemap is drawn only outside play mode, while the queries read it as data
            // in both cases.
            _areaTilemapRenderer.enabled = !Application.isPlaying;
        }

        private void Initialize()
        {
            // The bake's 0.4 corner offset and 0.5 sampling step are sized against this 0.5 cell.
            _grid.cellSize = new Vector3(0.5f, 0.5f, 1f);
            _areaTilemap.transform.localPosition = Vector3.forward * 100f;
            _areaCollider.isTrigger = true;
        }

        [Button("베이크")]
        private void BakeRegions()
        {
            // Reapplied so a bake started from the editor button uses the same cell size and
            // trigger setup as OnEnable.
            Initialize();

            UseTemporaryTilemap(BakeWallArea);
            BakeArea<ClimbingAreaEntrance>("Entrance", ref _entrances);
        }

        private void BakeWallArea(
            Tilemap tempTilemap,
            TilemapCollider2D collider)
        {
            _areaCollider.pathCount = 0;

            // Only wall and entrance tiles stay in the clone, so the merged outline covers both
            // and leaves ground-only cells outside the trigger.
            DiscardTileIf
            (
                tempTilemap,
                tile => !tile.name.EndsWith(TILE_NAME_POSTFIX_WALL) && !tile.name.EndsWith(TILE_NAME_POSTFIX_ENTRANCE)
            );

            // The composite collider is kept until the end because the outward probes below test
            // points against it.
            List<Vector2>[] paths = GenerateCompositeColliderPaths(tempTilemap, out var instancedCollider);
            _areaCollider.pathCount = paths.Length;

            List<Vector2> path;
            List<Vector2> padded = new List<Vector2>();

            for (var i = 0; i < paths.Length; i++)
            {
                path = paths[i];

                // Refilled from the raw path each time, and neighbours are read from path rather
                // than padded, so every vertex is shifted relative to unshifted neighbours.
                padded.Clear();
                padded.AddRange(path);

                for (var j = 0; j < path.Count; j++)
                {
                    var point = path[j];
                    Vector2 worldPoint = transform.TransformPoint(point);
                    // Mathf.Repeat wraps the indices because each path is closed: for j = 0 the
                    // previous vertex is the last one.
                    var previous = (int)Mathf.Repeat(j - 1, path.Count);
                    var next     = (int)Mathf.Repeat(j + 1, path.Count);
                    // The two unit edge directions, summed, halved and renormalised, give the
                    // corner bisector: with neighbours at (0,1) and (1,0) relative to the point,
                    // it is (0.707, 0.707).
                    var shift = (path[previous] - point).normalized +
                                (path[next] - point).normalized;

                    shift /= 2f;
                    shift.Normalize();

                    var worldShift  = shift * 0.05f;

                    // The bisector points into the shape at convex corners and out of it at
                    // concave ones. Probing 0.05 along it and flipping when the probe falls
                    // inside keeps the shift pointing outward at both kinds of corner.
                    if (instancedCollider.OverlapPoint(worldPoint + worldShift))
                        shift *= -1f;

                    var tilePosition = tempTilemap.WorldToCell(worldPoint + worldShift);

                    tilePosition.z = 0;

                    // Where the probe lands on an entrance tile, the vertical part of the push is
                    // dropped and only the horizontal part is kept.
                    if (IsInsideOfEntranceArea(tilePosition))
                        shift.y = 0f;

                    // √2 × 0.4 moves a right-angle corner 0.4 along each axis: (0.707, 0.707)
                    // becomes (0.4, 0.4), and with y zeroed on entrance cells the x push is still
                    // 0.707 × 0.566 ≈ 0.4.
                    padded[j] += shift * Mathf.Sqrt(2f) * 0.4f;
                }

                _areaCollider.SetPath(i, padded);
            }

            // Only the probe collider is removed here; the clone itself is destroyed by
            // UseTemporaryTilemap once this callback returns.
            DestroyImmediate(instancedCollider);
        }

        private void BakeArea<TRegion>(
            string        areaName,
            ref TRegion[] regions)
            where TRegion : ClimbingAreaRegion
        {
            // For "Entrance" this gives "_Entrance", the same suffix the entrance queries test.
            string tileAssetNamePostFix = "_" + areaName;

            List<Vector2>[] regionPaths    = null;
            Vector3[]       regionPosition = null;

            // Earlier regions are destroyed first so a rebake replaces them instead of adding
            // duplicates; slots whose object is already gone are skipped.
            if (regions is {Length: > 0})
            {
                foreach (var region in regions)
                {
                    if (region)
                        DestroyImmediate(region.gameObject);
                }
            }

            UseTemporaryTilemap
            (
                (tempTilemap, tilemapCollider) =>
                {
                    DiscardTileIf(tempTilemap, tile => !tile.name.EndsWith(tileAssetNamePostFix));

                    regionPaths = GenerateColliderPaths(tempTilemap);
                    regionPosition = new Vector3[regionPaths.Length];

                    for (var i = 0; i < regionPaths.Length; i++)
                    {
                        var path = regionPaths[i];
                        // mid is the plain average of the outline's vertices and becomes the
                        // region's position.
                        var mid = path.Aggregate(Vector2.zero, (lhs, rhs) => lhs + rhs) / path.Count;
                        // Height is sampled half a unit from the first vertex toward mid, not at
                        // the vertex on the cell boundary: for an outline from (0,0) to (1,1), the
                        // sample is about (0.35, 0.35), inside cell (0,0).
                        var edge = path[0] + (mid - path[0]).normalized * 0.5f;

                        // When no tile is found, height stays 0, so the region sits at z 0.
                        TryGetTileHeight((Vector2)_areaTilemap.transform.TransformPoint(edge), out var height);

                        regionPosition[i] = new Vector3(mid.x, mid.y, height);
                    }
                }
            );

            // The caller's array is replaced through ref with one region per polygon.
            regions = new TRegion[regionPaths.Length];

            for (var i = 0; i < regionPaths.Length; i++)
                regions[i] = GenerateRegion<TRegion>(areaName, regionPosition[i], regionPaths[i]);
        }

        private void UseTemporaryTilemap(OnUsingTemporaryTilemap onUsingTemporaryTilemap)
        {
            if (onUsingTemporaryTilemap == null)
                throw new ArgumentNullException(nameof(onUsingTemporaryTilemap));

            // Tiles are stripped from this clone, not from _areaTilemap, so the original keeps
            // every tile.
            GameObject instance  = Instantiate(_areaTilemap.gameObject, transform);

            instance.name = "__TEMPORARY_TILEMAP__";

            TilemapCollider2D   collider = instance.AddComponent<TilemapCollider2D>();
            // usedByComposite lets the CompositeCollider2D added later merge the per-tile shapes
            // into outlines.
            collider.usedByComposite = true;

            Tilemap tempTilemap = instance.GetComponent<Tilemap>();

            instance.hideFlags = HideFlags.DontSave;

            onUsingTemporaryTilemap(tempTilemap, collider);
            DestroyImmediate(instance);
        }

        private TRegion GenerateRegion<TRegion>(string name, Vector3 position, List<Vector2> pathPoints)
            where TRegion : ClimbingAreaRegion
        {
            GameObject regionGameObject = new GameObject($"{name} (Z:{position.z})")
                                              {
                                                  layer = gameObject.layer
                                              };

            regionGameObject.transform.SetParent(transform, false);
            regionGameObject.transform.localPosition = position;

            TRegion region = regionGameObject.AddComponent<TRegion>();

            region.Area = this;
            // Points are shifted by the region's x and y so the polygon keeps its place after the
            // object moves: with position (2, 3), the point (1.5, 2.5) becomes (-0.5, -0.5).
            region.SetColliderPath
            (
                pathPoints.Select(point => point - (Vector2)position)
                          .ToArray()
            );

            return region;
        }

        private void DiscardTileIf(
            Tilemap tilemap,
            Func<TileBase, bool> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException(nameof(predicate));

            // HasTile is checked before the predicate runs, so predicates only see cells that hold
            // a tile.
            foreach (Vector3Int tilePosition in tilemap.cellBounds.allPositionsWithin)
            {
                var tile = tilemap.GetTile(tilePosition);
                if (tilemap.HasTile(tilePosition) && predicate(tile))
                    tilemap.SetTile(tilePosition, null);
            }
        }

        private List<Vector2>[] GenerateColliderPaths(Tilemap tilemap)
        {
            List<Vector2>[] result = GenerateCompositeColliderPaths(tilemap, out CompositeCollider2D instancedCollider);

            DestroyImmediate(instancedCollider);

            return result;
        }

        private List<Vector2>[] GenerateCompositeColliderPaths(
            Tilemap              tilemap,
            out CompositeCollider2D instancedCollider)
        {
            // The caller owns this added collider and must destroy it.
            instancedCollider = tilemap.gameObject.AddComponent<CompositeCollider2D>();
            instancedCollider.geometryType = CompositeCollider2D.GeometryType.Polygons;
            // Polygons geometry gives closed outlines, and GenerateGeometry builds them now so
            // pathCount and GetPath are valid within this call.
            instancedCollider.GenerateGeometry();

            List<Vector2>[] paths = new List<Vector2>[instancedCollider.pathCount];

            for (var i = 0; i < paths.Length; i++)
            {
                paths[i] = new List<Vector2>();
                instancedCollider.GetPath(i, paths[i]);
            }

            return paths;
        }

        public bool IsInsideOfTileByPostfix(Vector3Int tilePosition, string postfix)
        {
            // The cell's z is discarded, so the lookup reads layer 0 of the tilemap whatever z
            // WorldToCell produced.
            tilePosition.z = 0;

            if (!_areaTilemap.HasTile(tilePosition))
                return false;

            return _areaTilemap.GetTile(tilePosition).name.EndsWith(postfix);
        }

        public bool IsInsideOfClimbingArea(Vector3Int tilePosition)
        {
            return IsInsideOfTileByPostfix(tilePosition, TILE_NAME_POSTFIX_WALL);
        }

        public bool IsInsideOfEntranceArea(Vector3Int tilePosition)
        {
            return IsInsideOfTileByPostfix(tilePosition, TILE_NAME_POSTFIX_ENTRANCE);
        }

        public bool IsInsideOfGroundArea(Vector3Int tilePosition)
        {
            return IsInsideOfTileByPostfix(tilePosition, TILE_NAME_POSTFIX_GROUND);
        }

        public bool IsInsideOfClimbingArea(Vector2 worldPosition)
        {
            return IsInsideOfClimbingArea(_grid.WorldToCell(worldPosition));
        }

        public bool IsInsideOfEntranceArea(Vector2 worldPosition)
        {
            return IsInsideOfEntranceArea(_grid.WorldToCell(worldPosition));
        }

        public bool IsInsideOfGroundArea(Vector2 worldPosition)
        {
            return IsInsideOfGroundArea(_grid.WorldToCell(worldPosition));
        }

        public bool TryGetTileHeight(Vector3Int tilePosition, out int height)
        {
            height = 0;

            tilePosition.z = 0;

            if (!_areaTilemap.HasTile(tilePosition))
                return false;

            // Column 3 of the tile's matrix is its translation. With translation z 2.7, the cell z
            // index is 2, and CellToWorld turns that into a world z, floored, which includes the
            // grid's own offset.
            tilePosition.z = Mathf.FloorToInt(_areaTilemap.GetTransformMatrix(tilePosition).GetColumn(3).z);
            height = Mathf.FloorToInt(_grid.CellToWorld(tilePosition).z);

            return true;
        }

        public bool TryGetTileHeight(Vector2 worldPosition, out int height)
        {
            return TryGetTileHeight(_grid.WorldToCell(worldPosition), out height);
        }

        /// <summary>
        /// Walks down at most 100 cells looking for a run of ground or entrance tiles and stops
        /// where that run ends; returns -1 when no such tile is met.
        /// </summary>
        public int SeekGroundAtTile(Vector3Int tilePosition)
        {
            tilePosition.z = 0;

            bool inside = false;

            for (var i = 0; i < 100; i++)
            {
                var position = tilePosition + Vector3Int.down * i;

                if (!_areaTilemap.HasTile(position))
                {
                    if (inside)
                        return Mathf.FloorToInt(i * CellSize.y);
                }
                else
                {
                    var tile = _areaTilemap.GetTile(position);

                    if (tile.name.EndsWith(TILE_NAME_POSTFIX_GROUND) ||
                        tile.name.EndsWith(TILE_NAME_POSTFIX_ENTRANCE))
                    {
                        inside = true;
                    }
                    else if (inside)
                    {
                        return i;
                    }
                }
            }

            if (!inside)
                return -1;

            // A run still open after 100 cells reports floor(100 × cell height), which is 50 at a
            // 0.5 cell size.
            return Mathf.FloorToInt(100 * CellSize.y);
        }

        public int SeekGroundAt(Vector2 worldPosition)
        {
            return SeekGroundAtTile(_grid.WorldToCell(worldPosition));
        }

        /// <summary>
        /// Measured against every collider attached to the area's rigidbody.
        /// </summary>
        internal ColliderDistance2D Distance(CapsuleCollider2D collider)
        {
            return _rigidbody.Distance(collider);
        }

        /// <summary>
        /// The callback receives the clone's Tilemap and its TilemapCollider2D, both destroyed once
        /// it returns.
        /// </summary>
        public delegate void OnUsingTemporaryTilemap(
            Tilemap tempTilemap,
            TilemapCollider2D collider);
    }
}
