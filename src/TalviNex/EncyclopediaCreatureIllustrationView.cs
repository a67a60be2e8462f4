/*
 * Shows a creature illustration in the encyclopedia by putting one sprite into both a silhouette
 * image and an illustration image. A dissolve effect on the illustration hides it when Lock sets
 * the factor to 1 and shows it when Unlock sets it to 0, or UnlockAnimation tweens it to 0.
 */
using Coffee.UIEffects;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    public class EncyclopediaCreatureIllustrationView : MonoBehaviour
    {
        [SerializeField]
        private Image _silhouetteImage;

        [SerializeField]
        private Image _illustrationImage;

        [SerializeField]
        private UIDissolve _illustrationDissolve;

        [SerializeField]
        private GameObject _updateIndicator;

        /// <summary>
        /// Both images take the sprite's native size. The update indicator is shown only when
        /// isUpdated is true.
        /// </summary>
        public void SetUp(Sprite illustration, bool isUpdated)
        {
            _silhouetteImage.sprite = illustration;
            _silhouetteImage.SetNativeSize();

            _illustrationImage.sprite = illustration;
            _illustrationImage.SetNativeSize();

            _updateIndicator.SetActive(isUpdated);
        }

        public void Unlock()
        {
            _illustrationDissolve.effectFactor = 0f;
        }

        public void Lock()
        {
            _illustrationDissolve.effectFactor = 1f;
        }

        /// <summary>
        /// Tweens the dissolve factor from its current value to 0 after the delay. Calling Lock
        /// first makes it a full reveal from 1. The caller gets the tween to chain or kill.
        /// </summary>
        public Tween UnlockAnimation(float duration, float delay)
        {
            return DOTween.To(
                    () => _illustrationDissolve.effectFactor,
                    x => _illustrationDissolve.effectFactor = x,
                    0f, duration)
                .SetDelay(delay);
        }
    }

}
