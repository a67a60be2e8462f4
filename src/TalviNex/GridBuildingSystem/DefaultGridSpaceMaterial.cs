/*
 * Grid-space material asset whose type and sprite are set in the inspector, with no palette
 * material and no map texture.
 */
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    [CreateAssetMenu(menuName = nameof(TalviNex) + "/GridBuilding/DefaultGridSpaceMaterial")]
    public class DefaultGridSpaceMaterial : ScriptableObject, IGridSpaceMaterial
    {
        [field: SerializeField] public IGridSpaceMaterial.RegionType Type           { get; private set; }
        [field: SerializeField] public Sprite                        TextureSprite  { get; private set; }
        public                         Material              PaletteMaterial => null;
        /// <summary>
        /// Falls back to Unity's built-in red texture when no sprite is assigned.
        /// </summary>
        public                         Texture2D             BaseTexture     => TextureSprite ? TextureSprite.texture : Texture2D.redTexture;
        /// <summary>
        /// Always returns the built-in black texture.
        /// </summary>
        public                         Texture2D             GetMapTexture() => Texture2D.blackTexture;
    }
}
