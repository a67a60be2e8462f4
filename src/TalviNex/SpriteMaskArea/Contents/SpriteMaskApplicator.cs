using UnityEngine;

namespace TalviNex.SpriteMaskArea.Contents
{
    /// <summary>
    /// Applies a sprite mask interaction to the sprites under it (set by SpriteMaskArea or by its owner) and keeps
    /// the last one, so that things attached later (a broomstick) can take it over.
    /// </summary>
    public class SpriteMaskApplicator : MonoBehaviour, ISpriteMaskReceiver, IRecentSpriteMaskInteraction
    {
        [SerializeField] private SpriteRenderer[] _spriteRenderers;
        [SerializeField] private SpriteMaskInteraction _initialInteraction = SpriteMaskInteraction.None;

        public SpriteMaskInteraction RecentSpriteMaskInteraction { get; private set; }

        private void Awake()
        {
            RecentSpriteMaskInteraction = _initialInteraction;
        }

        public void SetSpriteMask(SpriteMaskInteraction spriteMaskInteraction)
        {
            RecentSpriteMaskInteraction = spriteMaskInteraction;

            var renderers = _spriteRenderers != null && _spriteRenderers.Length > 0
                ? _spriteRenderers
                : GetComponentsInChildren<SpriteRenderer>(true);
            foreach (var spriteRenderer in renderers)
            {
                if (spriteRenderer != null)
                    spriteRenderer.maskInteraction = spriteMaskInteraction;
            }
        }
    }
}
