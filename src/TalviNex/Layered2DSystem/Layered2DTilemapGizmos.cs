/*
 * Keeps serialized display settings alongside a Tilemap that RequireComponent guarantees on the
 * same object: a position offset, a distance defaulting to 550, and a font size of at least 1 with
 * a color.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace TalviNex.Layered2DSystem
{
    [RequireComponent(typeof(Tilemap))]
    public class Layered2DTilemapGizmos : MonoBehaviour
    {
        [SerializeField]
        private Tilemap _tilemap;

        [SerializeField]
        private Vector3 _offset;
        [SerializeField]
        private float _distance = 550f;
        [SerializeField]
        [MinValue(1)]
        private int _fontSize = 18;
        [SerializeField]
        private Color _fontColor = Color.white;
    }
}
