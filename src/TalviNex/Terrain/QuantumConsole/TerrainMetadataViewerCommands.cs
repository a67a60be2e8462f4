/*
 * Quantum Console commands that make the baked terrain tilemaps visible. terrain-show first
 * removes earlier previews, then adds a temporary, unsaved TilemapRenderer to each registered
 * TerrainMetadata object that lacks one and tints its tilemap translucent white. terrain-hide
 * destroys those renderers and their materials. The tracking list is created, and any previews are
 * removed, before the first scene loads.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Tilemaps;

namespace TalviNex.Terrain.QuantumConsole
{
    public static class TerrainMetadataViewerCommands
    {
        internal const string COMMAND_SHOW_TERRAINS = "terrain-show";
        internal const string COMMAND_HIDE_TERRAINS = "terrain-hide";

        private static List<TilemapRenderer> _previewRenderers;

        [RuntimeInitializeOnLoadMethod(runtimeInitializeLoadType: RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialize()
        {
            if (_previewRenderers == null)
            {
                _previewRenderers = new List<TilemapRenderer>();
            }
            // Runs before scene load, so no preview renderer from an earlier session stays
            // tracked.
            HideTerrains();
        }

        [QFSW.QC.Command(COMMAND_SHOW_TERRAINS)]
        private static void ShowTerrains()
        {
            // Hiding first means repeated show calls never stack renderers or leak their
            // materials.
            HideTerrains();
            var color = new Color(1f, 1f, 1f, 0.3f);
            foreach (var terrainMetadata in TerrainMetadata._instances)
            {
                // Objects that already have a TilemapRenderer are skipped, so only renderers added
                // here are tracked and later destroyed.
                if (terrainMetadata && !terrainMetadata.gameObject.TryGetComponent<TilemapRenderer>(out _))
                {
                    var renderer = terrainMetadata.gameObject.AddComponent<TilemapRenderer>();
                    renderer.material = new Material(Shader.Find("Universal Render Pipeline/2D/Sprite-Unlit-Default"));
                    // DontSave keeps the preview renderer out of saved scenes.
                    renderer.hideFlags = HideFlags.DontSave;
                    renderer.sortingLayerName = "UI";
                    renderer.sortingOrder = 100;
                    // Individual mode sorts each tile on its own rather than batching the tilemap
                    // as one chunk.
                    renderer.mode = TilemapRenderer.Mode.Individual;
                    terrainMetadata.BakedTilemap.color = color;
                    _previewRenderers.Add(renderer);
                }
            }
        }

        [QFSW.QC.Command(COMMAND_HIDE_TERRAINS)]
        private static void HideTerrains()
        {
            foreach(var renderer in _previewRenderers)
            {
                if (renderer)
                {
                    // Each renderer was given its own new Material in ShowTerrains, so that
                    // material is destroyed together with the renderer.
                    Object.DestroyImmediate(renderer.material);
                    Object.DestroyImmediate(renderer);
                }
            }
            _previewRenderers.Clear();
        }
    }
}
