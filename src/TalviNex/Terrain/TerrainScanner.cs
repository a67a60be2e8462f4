/*
 * Tests whether a point lies on any of the listed terrain GUIDs, optionally also trying a grid of
 * points around it. The point itself is checked first. With _adjustPosition set, offsets of whole
 * world units are tried across a width-by-height grid, and the scan returns true at the first
 * match.
 */
using System.Linq;

using UnityEngine;

namespace TalviNex.Terrain
{
    public class TerrainScanner : MonoBehaviour
    {
        [SerializeField]
        private string[] _targetTerrainTypes;
        [SerializeField]
        private bool _adjustPosition;

        [SerializeField]
        private int _scanRangeWidth = 3;
        [SerializeField]
        private int _scanRangeHeight = 3;

        public bool Scan(Vector3 targetPoint)
        {
            bool ContainsTargetTerrainTypes(TerrainData data)
            {
                // A position with no terrain never matches.
                return data != null && _targetTerrainTypes.Contains(data.GUID);
            }

            TerrainData terrainData = TerrainMetadata.GetTerrainAt(targetPoint);
            if (ContainsTargetTerrainTypes(terrainData)) return true;

            if (_adjustPosition)
            {
                // For the default 3x3 grid, centerIndex = floor(9 / 2) = 4. Index i maps to the
                // offset (i % 3 - 1, i / 3 - 1), so i = 0 gives (-1, -1), i = 8 gives (1, 1), and
                // i = 4 is (0, 0), the point that was already checked.
                int centerIndex = Mathf.FloorToInt((float)_scanRangeWidth * _scanRangeHeight / 2);
                for(int i = 0; i < _scanRangeWidth * _scanRangeHeight; i++)
                {
                    if (i == centerIndex) continue;
                    terrainData = TerrainMetadata.GetTerrainAt(targetPoint + new Vector3(i % _scanRangeWidth - 1, i / _scanRangeWidth - 1));
                    if (ContainsTargetTerrainTypes(terrainData)) return true;
                }
            }

            return false;
        }
    }
}
