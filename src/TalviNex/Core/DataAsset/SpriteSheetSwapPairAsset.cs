using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.Core.DataAsset
{
    /// <summary>
    /// A skin for an animated sprite sheet: each sprite of the original sheet and the sprite drawn in its place.
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/리소스/SpriteSheetSwapPairAsset")]
    public class SpriteSheetSwapPairAsset : ScriptableObject
    {
        [Serializable]
        public struct SwapPair
        {
            public Sprite Source;
            public Sprite Target;
        }

        [SerializeField] private List<SwapPair> _pairs = new List<SwapPair>();

        public IReadOnlyList<SwapPair> Pairs => _pairs;
    }
}
