/*
 * A tilemap brush post-processor that names a VFX target through IEEVFXTargetable. On erase it
 * runs the given erase command on its own GameObject, and painting does nothing.
 */
using TalviNex.EntityEnvironmentVFX.ShaderController.Buffer;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace TalviNex.EntityEnvironmentVFX.Tilemaps
{
	[RequireComponent(typeof(TilemapRenderer))]
	[RequireComponent(typeof(EEVFXBufferWriterMaterialSwapper))]
	public class VFXBufferTilemapBrushPostProcessor : TilemapGroupBrushPostProcessor, IEEVFXTargetable
	{
		[SerializeField] private string _targetVFXName;
		
		/// <summary>
		/// The name is reachable only through the interface, not as a public member of this class.
		/// </summary>
		string IEEVFXTargetable.TargetVFXName => _targetVFXName;

		public override void OnPaint(GridLayout gridLayout, Tilemap mainTilemap, Vector3Int position,
			BrushPaintCommand execute)
		{
		}

		public override void OnErase(GridLayout gridLayout, Tilemap mainTilemap, Vector3Int position,
			BrushEraseCommand execute)
		{
			execute(gridLayout, gameObject, position);
		}
	}
}
