// Stand-in for UnityEngine.Sprite (Unity 2D), with SpriteMeshType and SpritePackingMode: rect, pivot, texture, border,
// physics shapes and secondary textures kept; blank sprites come from Sprite.Create.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
    public enum SpritePackingMode { Tight = 0, Rectangle = 1 }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 textureRectOffset => Vector2.zero;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }
        public Texture2D texture { get; private set; }
        public Texture2D associatedAlphaSplitTexture => null;
        public bool packed => false;
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f),
            new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f));
        /// <summary>
        /// This stub gives a fixed quad in rect pixels measured from the rect's corner, whereas
        /// Unity gives vertices in sprite-local units about the pivot.
        /// </summary>
        public Vector2[] vertices => new[] { Vector2.zero, new Vector2(rect.width, 0), new Vector2(rect.width, rect.height), new Vector2(0, rect.height) };
        public ushort[] triangles => new ushort[] { 0, 1, 2, 2, 3, 0 };
        /// <summary>
        /// Fixed 0 to 1 corners here, whatever part of the texture the rect covers, whereas Unity's
        /// uv locate the sprite within its texture.
        /// </summary>
        public Vector2[] uv => new[] { Vector2.zero, Vector2.right, Vector2.one, Vector2.up };

        public readonly List<List<Vector2>> physicsShapes = new List<List<Vector2>>();
        public SecondarySpriteTexture[] secondaryTextures = new SecondarySpriteTexture[0];

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0,
            SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default, bool generateFallbackPhysicsShape = false)
            => new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border, name = texture != null ? texture.name : "" };

        public int GetPhysicsShapeCount() => physicsShapes.Count;
        public int GetPhysicsShapePointCount(int shapeIdx) => physicsShapes[shapeIdx].Count;
        public int GetPhysicsShape(int shapeIdx, List<Vector2> physicsShape)
        {
            physicsShape.Clear();
            if (shapeIdx < physicsShapes.Count) physicsShape.AddRange(physicsShapes[shapeIdx]);
            return physicsShape.Count;
        }
        public void OverridePhysicsShape(IList<Vector2[]> shapes)
        {
            physicsShapes.Clear();
            foreach (var s in shapes) physicsShapes.Add(new List<Vector2>(s));
        }
        public int GetSecondaryTextureCount() => secondaryTextures.Length;
        public int GetSecondaryTextures(SecondarySpriteTexture[] secondaryTexture)
        {
            int n = System.Math.Min(secondaryTexture.Length, secondaryTextures.Length);
            System.Array.Copy(secondaryTextures, secondaryTexture, n);
            return n;
        }
    }
}
