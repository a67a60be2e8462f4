/*
 * Shows, in edit and play mode alike, which terrain lies at a given world position.
 * UpdateTerrainInfo asks TerrainMetadata for the terrain and its metadata there. It writes the
 * terrain name, the metadata's scene and hierarchy path, its priority, the grid cell and the
 * position to a TextMeshPro label, and shows the tile sprite on a SpriteRenderer. The path string
 * is cached per metadata object.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;

namespace TalviNex.Terrain
{
    [ExecuteAlways]
    public class TerrainDebugger : MonoBehaviour
    {
        [SerializeField] private TextMeshPro _displayLabel;
        [SerializeField] private SpriteRenderer _displaySprite;
        [SerializeField] private Sprite _invalidSprite;

        private static readonly TimeSpan _refreshRate = TimeSpan.FromSeconds(1);
        
        private Vector3 _previousWorldPosition;
        
        private TerrainMetadata _lastFoundMetadata;
        private string _metadataPath;
        private long _lastUpdatedTicks;

        void UpdateTerrainInfo(Vector3 currentPosition)
        {
            // Wraps secondary details in grey, smaller rich text.
            static string FormatGray(object content) => $"<color=#aaaaaa><size=0.6em>{content}</size></color>";
            
            _lastUpdatedTicks = DateTime.Now.Ticks;

            var labelText = string.Empty;
            var renderSprite = (Sprite)null;
            string spriteSubText;
            var metadata = (TerrainMetadata)null;
            var terrain = TerrainMetadata.GetTerrainAt(currentPosition, out metadata);
            if (terrain != null)
            {
                // The path is rebuilt only when a different metadata object is found, so the
                // parents are not walked on every update.
                if (_lastFoundMetadata != metadata)
                {
                    _lastFoundMetadata = metadata;
                    // GetComponentsInParent lists the object first and then its ancestors, so
                    // reversing gives a root-first path such as "[Scene] World/Region/Meta".
                    var path = metadata.GetComponentsInParent<Transform>(true).
                        Reverse().Select(parent => parent.name);
                    _metadataPath = $"[{metadata.gameObject.scene.name}] " + string.Join("/", path);
                }
                labelText = $"{terrain.Name} {FormatGray($"{_metadataPath} (우선도 : {metadata.Priority})")}";
                renderSprite = terrain.Tile?.sprite;
                // Falls back to the invalid sprite when the tile has no sprite.
                renderSprite = renderSprite ? renderSprite : _invalidSprite;
                spriteSubText = $"타일 : {metadata.Grid.WorldToCell(currentPosition)} {FormatGray($"위치 : {currentPosition}")}";
            }
            else
            {
                // Clearing the cache makes the next metadata found rebuild its path.
                _lastFoundMetadata = null;
                _metadataPath = string.Empty;
                spriteSubText = $"타일 : - {FormatGray($"위치 : {currentPosition}")}";
                labelText = "(없음)";
                renderSprite = _invalidSprite;
            }
            
            // Either display may be left unassigned.
            if (_displayLabel)
            {
                _displayLabel.text = labelText + "\n" + spriteSubText;
            }
            if (_displaySprite)
            {
                _displaySprite.sprite = renderSprite;
                // Scales the sprite to one world unit wide. For example, 100 pixels per unit and a
                // width of 32 pixels draw 0.32 units, and a scale of 3.125 brings it to 1 unit.
                _displaySprite.transform.localScale = (Vector3.one * (renderSprite.pixelsPerUnit / renderSprite.rect.width));
            }
        }
    }
}
