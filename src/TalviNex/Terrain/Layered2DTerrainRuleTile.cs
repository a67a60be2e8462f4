/*
 * A layered 2D rule tile that also carries terrain metadata. It holds a terrain GUID, which
 * TerrainMetadata resolves through TerrainSettings, and four corner flags that each default to
 * true.
 */
using UnityEngine;
using UnityEngine.Serialization;

using TalviNex.Layered2DSystem;

namespace TalviNex.Terrain
{
    public class Layered2DTerrainRuleTile : Layered2DRuleTile, ITerrainMetadata
    {
        /// <summary>
        /// Serialized data stored under the name &lt;GUID&gt;k__BackingField is read into this
        /// backing field when the asset loads.
        /// </summary>
        [field: SerializeField, FormerlySerializedAs("<GUID>k__BackingField")]
        public string TerrainGUID { get; set; } = null;
        [field: SerializeField]
        public bool TopLeft { get; set; } = true;
        [field: SerializeField]
        public bool TopRight { get; set; } = true;
        [field: SerializeField]
        public bool BottomLeft { get; set; } = true;
        [field: SerializeField]
        public bool BottomRight { get; set; } = true;
    }
}
