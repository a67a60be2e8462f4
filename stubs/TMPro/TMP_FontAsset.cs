// Stand-in for TMPro.TMP_FontAsset and TMP_SpriteAsset (TextMeshPro): font and sprite assets (names only), in one file.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
        public Material material;
    }

    public class TMP_SpriteAsset : ScriptableObject
    {
        public Texture spriteSheet;
        public Material material;
    }
}
