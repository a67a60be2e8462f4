/*
 * Starts DOTween alpha fades on groups of sprite renderers, given as an array or gathered from
 * under a transform; the transform version can filter them by tag.
 */
using DG.Tweening;
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex
{
    public static class DOTweenExtension
    {
        //Sprite Renderer
        public static void FadeAll(this SpriteRenderer[] spriteRenderers, float endValue, float duration)
        {
            // Each renderer gets its own fade tween, and any tweens already running on it are left
            // alive.
            foreach (SpriteRenderer renderer in spriteRenderers)
            {
                renderer.DOFade(endValue, duration);
            }
        }

        public static void FadeAllChildren(this Transform transform, float endValue, float duration, string findTag = null)
        {
            SpriteRenderer[] renderers = transform.GetComponentsInAllChildren<SpriteRenderer>();

            // A null or empty tag means no filtering, so every gathered renderer fades through
            // FadeAll.
            if (string.IsNullOrEmpty(findTag))
            {
                FadeAll(renderers, endValue, duration);
                return;
            }

            foreach (SpriteRenderer renderer in renderers)
            {
                if (renderer.CompareTag(findTag))
                {
                    // Killing the renderer's existing tweens first keeps an earlier fade from
                    // competing with this one.
                    renderer.DOKill();
                    renderer.DOFade(endValue, duration);
                }
            }
        }
    }
}
