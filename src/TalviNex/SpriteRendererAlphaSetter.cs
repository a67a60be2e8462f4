using UnityEngine;

/// <summary>
/// A class that handles alpha values on designated spriteRenderers
/// </summary>
namespace TalviNex
{
    public class SpriteRendererAlphaSetter : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer[] _spriteRenderers;

        public void SetAlpha(float alpha)
        {
            foreach (var spriteRenderer in _spriteRenderers)
            {
                // Color is a struct copy, so the changed value must be assigned back to take
                // effect.
                var spriteColor = spriteRenderer.color;

                spriteColor.a = alpha;
                spriteRenderer.color = spriteColor;
            }
        }
    }
}
