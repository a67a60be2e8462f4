/*
 * Replaces sprites on a set of renderers each frame through a lookup table built from the added
 * swap-pair assets. Adding or removing an asset rebuilds the table, and removal also puts back
 * originals that no longer have a swap.
 */
using System.Collections.Generic;
using TalviNex.Core.DataAsset;
using UnityEngine;

namespace TalviNex.Core.Animation
{
    /// <summary>
    /// Draws skins over an animated sprite: after the animator sets a frame, a sprite with a swap pair is replaced
    /// by its skin. The pair added last wins when two skins swap the same sprite.
    /// </summary>
    public class AnimatorSpriteSheetSwapper : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer[] _spriteRenderers;

        private readonly List<SpriteSheetSwapPairAsset> _assets = new List<SpriteSheetSwapPairAsset>();
        private readonly Dictionary<Sprite, Sprite> _swapTable = new Dictionary<Sprite, Sprite>();
        private readonly Dictionary<SpriteRenderer, Sprite> _originals = new Dictionary<SpriteRenderer, Sprite>();

        private void Awake()
        {
            // With no renderers assigned, takes every SpriteRenderer in the children, inactive
            // ones included.
            if (_spriteRenderers == null || _spriteRenderers.Length == 0)
                _spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);
        }

        public void AddSwapPair(SpriteSheetSwapPairAsset asset)
        {
            if (asset == null)
                return;

            _assets.Add(asset);
            Rebuild();
        }

        public void RemoveSwapPair(SpriteSheetSwapPairAsset asset)
        {
            if (!_assets.Remove(asset))
                return;

            Rebuild();
            RestoreUnswapped();
        }

        private void Rebuild()
        {
            // Later assets overwrite earlier ones for the same source: if A maps S to X and B maps
            // S to Y, S maps to Y, and removing B gives S back X.
            _swapTable.Clear();
            foreach (var asset in _assets)
            {
                foreach (var pair in asset.Pairs)
                {
                    if (pair.Source != null)
                        _swapTable[pair.Source] = pair.Target;
                }
            }
        }

        /// <summary>
        /// Runs in LateUpdate, after the animator has written this frame's sprite, so the swap is
        /// what gets drawn.
        /// </summary>
        private void LateUpdate()
        {
            if (_spriteRenderers == null)
                return;

            foreach (var spriteRenderer in _spriteRenderers)
            {
                if (spriteRenderer == null)
                    continue;

                var current = spriteRenderer.sprite;
                if (current == null)
                    continue;

                // The animator writes the original frame again each time it changes frames.
                if (_swapTable.TryGetValue(current, out var target) && target != null)
                {
                    // Remembers the original frame so RestoreUnswapped can put it back; a pair
                    // whose target is null never reaches here.
                    _originals[spriteRenderer] = current;
                    spriteRenderer.sprite = target;
                }
            }
        }

        private void RestoreUnswapped()
        {
            foreach (var pair in _originals)
            {
                // Only originals that lost their swap are written back; the whole record is then
                // cleared, and LateUpdate fills it again from the next frames.
                if (pair.Key != null && !_swapTable.ContainsKey(pair.Value))
                    pair.Key.sprite = pair.Value;
            }

            _originals.Clear();
        }
    }
}
