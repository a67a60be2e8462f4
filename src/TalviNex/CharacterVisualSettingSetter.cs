using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Changes how the character's sprites draw (e.g. hidden behind or shown only inside a sprite mask).
    /// </summary>
    public class CharacterVisualSettingSetter : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer[] _spriteRenderers;

        public void SetSpriteMask(SpriteMaskInteraction spriteMaskInteraction)
        {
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
