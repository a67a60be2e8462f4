// Stand-in for UnityEngine.SecondarySpriteTexture (Unity 2D): a named extra texture of a sprite.
namespace UnityEngine
{
    public struct SecondarySpriteTexture
    {
        public string name;
        public Texture2D texture;
    }
}
