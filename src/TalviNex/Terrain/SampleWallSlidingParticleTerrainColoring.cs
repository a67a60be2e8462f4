/*
 * Recolours a particle system to match the terrain under an origin transform. Awake builds a table
 * from terrain GUID to colour using the serialized tile/colour pairs. Each frame, the terrain at
 * the origin is looked up. The particle start colour changes only when a terrain is found that
 * differs from the last one, taking the mapped colour, or white for an unmapped terrain.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace TalviNex.Terrain
{
    public class SampleWallSlidingParticleTerrainColoring : MonoBehaviour
    {
        [SerializeField]
        private Transform _originTransform;
        [SerializeField]
        private ParticleSystem _particleSystem;

        [SerializeField]
        private Pair[] _pairs;
        private TerrainData _lastTerrainData;

        private Dictionary<string, ParticleSystem.MinMaxGradient> _colorDictionary;

        /// <summary>
        /// The context menu entry lets the table be rebuilt from the inspector after the pairs are
        /// edited.
        /// </summary>
        [ContextMenu("Update Color")]
        private void Awake()
        {
            // ToDictionary throws if two pairs share the same tile GUID.
            _colorDictionary = _pairs.ToDictionary((x) => x.TerrainTileAsset.TerrainGUID, (x) => x.Color);
        }

        private void Update()
        {
            TerrainData foundTerrainData = TerrainMetadata.GetTerrainAt(_originTransform.position);
            // A null result (no terrain) keeps both the previous colour and the last terrain.
            // Returning to that same terrain after a gap therefore does not re-apply anything.
            if (foundTerrainData != null && foundTerrainData != _lastTerrainData)
            {
                _lastTerrainData = foundTerrainData;
                if(!_colorDictionary.TryGetValue(foundTerrainData.GUID, out ParticleSystem.MinMaxGradient color))
                {
                    color = new ParticleSystem.MinMaxGradient(Color.white);
                }
                // main is a struct module view; setting startColor on it writes through to the
                // particle system.
                var main = _particleSystem.main;
                main.startColor = color;
            }
        }

        [System.Serializable]
        private class Pair
        {
            public TerrainTile TerrainTileAsset;
            public ParticleSystem.MinMaxGradient Color;
        }
    }
}
