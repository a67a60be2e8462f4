/*
 * Switches a wall drawing from its mana-flammable look to its default look and fades both writing
 * sprites to full alpha, either over time through a coroutine or at once.
 * ManaFlameTorchPuzzleManager calls Show and then waits with WaitForShow, or calls ShowImmediately
 * when loading a solved state.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace TalviNex
{
    public class WallDrawing : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem _particleEffect;

        [SerializeField]
        private GameObject _manaFlammableSpriteGroup;

        [SerializeField]
        private GameObject _defaultSpriteGroup;

        [SerializeField]
        private SpriteRenderer _writingColorSpriteRenderer;

        [SerializeField]
        private SpriteRenderer _writingLightSpriteRenderer;

        private Coroutine _showCoroutine;

        internal void Show(float writingFadeInDuration, Ease writingFadeInEase)
        {
            _showCoroutine = StartCoroutine(ShowRoutine(writingFadeInDuration, writingFadeInEase));
        }
        
        internal IEnumerator WaitForShow()
        {
            // Yielding a Coroutine waits until it ends; before Show has run the field is null,
            // which waits a single frame.
            yield return _showCoroutine;
        }
        
        private IEnumerator ShowRoutine(float writingFadeInDuration, Ease writingFadeInEase)
        {
            _particleEffect.Stop();
            _manaFlammableSpriteGroup.SetActive(false);
            _defaultSpriteGroup.SetActive(true);
            
            // Both tweens are created before either wait, so the two fades run at the same time
            // and the second wait ends almost at once.
            var waitForColorFadeIn = _writingColorSpriteRenderer
                .DOFade(1f, writingFadeInDuration)
                .SetEase(writingFadeInEase)
                .WaitForCompletion();
            var waitForLightFadeIn = _writingLightSpriteRenderer
                .DOFade(1f, writingFadeInDuration)
                .SetEase(writingFadeInEase)
                .WaitForCompletion();
            
            yield return waitForColorFadeIn;
            yield return waitForLightFadeIn;
        }

        internal void ShowImmediately()
        {
            _particleEffect.Stop();
            _manaFlammableSpriteGroup.SetActive(false);
            _defaultSpriteGroup.SetActive(true);
            
            SetAlphaImmediately(_writingColorSpriteRenderer, 1f);
            SetAlphaImmediately(_writingLightSpriteRenderer, 1f);
        }
        /// <summary>
        /// Copies the color struct, changes only alpha and writes it back, since Color is a value
        /// type and its alpha cannot be set through the property directly.
        /// </summary>
        private void SetAlphaImmediately(SpriteRenderer spriteRenderer, float alpha)
        {
            var color = spriteRenderer.color;
            color.a = alpha;
            spriteRenderer.color = color;
        }
    }
}
