// Stand-in for UnityEngine.SpriteRenderer (Unity 2D), with SpriteDrawMode and SpriteSortPoint: keeps sprite, colour, flips and size.
namespace UnityEngine
{
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }
    public enum SpriteSortPoint { Center = 0, Pivot = 1 }
    public enum SpriteTileMode { Continuous = 0, Adaptive = 1 }

    public class SpriteRenderer : Renderer
    {
        Sprite _sprite;
        Vector2 _size;
        public Sprite sprite { get => _sprite; set { _sprite = value; if (value != null && _size == Vector2.zero) _size = value.bounds.size; } }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public SpriteTileMode tileMode { get; set; }
        public SpriteSortPoint spriteSortPoint { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }
        public Vector2 size { get => _size; set => _size = value; }
        public float adaptiveModeThreshold { get; set; } = 0.5f;
    }
}
