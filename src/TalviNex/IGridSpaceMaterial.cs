/*
 * Describes a floor or wallpaper material for grid space: its region type, sprite, base texture,
 * palette material and a map texture, which is read through a method rather than a property.
 */
using UnityEngine;

namespace TalviNex
{
	public interface IGridSpaceMaterial
	{
		/// <summary>
		/// A type nested inside an interface, and explicit public modifiers on interface members,
		/// both need C# 8 or later.
		/// </summary>
		public enum RegionType
		{
			[InspectorName("바닥")]
			Floor,
			
			[InspectorName("벽지")]
			Wallpaper,
		}

		public RegionType Type { get; }
		public Sprite TextureSprite { get; }
		public Texture2D BaseTexture { get; }
		public Texture2D GetMapTexture();
		public Material PaletteMaterial { get; }
	}
}
