using UnityEngine;
using UnityEngine.Tilemaps;

namespace TalviNex
{
    /// <summary>
    /// Paints or erases the cell on the brush's target (the given GameObject) at the position, as the grid brush
    /// would.
    /// </summary>
    public delegate void BrushPaintCommand(GridLayout gridLayout, GameObject brushTarget, Vector3Int position);

    /// <inheritdoc cref="BrushPaintCommand"/>
    public delegate void BrushEraseCommand(GridLayout gridLayout, GameObject brushTarget, Vector3Int position);

    /// <summary>
    /// A tilemap that follows a main tilemap of its group while level designers paint: after each paint or erase
    /// on the main tilemap the group brush calls these, and the layer may repeat the command on itself (passing its
    /// own GameObject as the target).
    /// </summary>
    [RequireComponent(typeof(Tilemap))]
    public abstract class TilemapGroupBrushPostProcessor : MonoBehaviour
    {
        public Tilemap Tilemap => GetComponent<Tilemap>();

        public abstract void OnPaint(GridLayout gridLayout, Tilemap mainTilemap, Vector3Int position, BrushPaintCommand execute);

        public abstract void OnErase(GridLayout gridLayout, Tilemap mainTilemap, Vector3Int position, BrushEraseCommand execute);
    }
}
