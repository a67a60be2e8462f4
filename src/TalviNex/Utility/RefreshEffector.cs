/*
 * Plays a flash on a UI Image: the alpha fades up to a target, a serialized event fires at the
 * peak, the alpha holds, then it fades back to zero. RefreshEffect runs the caller's action right
 * after queuing the tween and returns a yield instruction, so a coroutine can wait for the flash
 * to end. ClearRefreshEffect snaps the image fully transparent and is also the first step of every
 * flash.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

using System;

using DG.Tweening;

using NaughtyAttributes;
namespace TalviNex.Utility
{
    public class RefreshEffector : MonoBehaviour
    {
        [BoxGroup("Refresh Effect")]
        [SerializeField]
        private float _fadeInTime = 0.125f;
        [BoxGroup("Refresh Effect")]
        [SerializeField]
        private float _fadeOutTime = 0.125f;
        [BoxGroup("Refresh Effect")]
        [SerializeField]
        private float _holdTime = 0.075f;
        [BoxGroup("Refresh Effect")]
        [SerializeField]
        private float _targetAlpha = .5f;
        [BoxGroup("Refresh Effect")]
        [SerializeField]
        private Ease _fadeInEase = Ease.OutSine;
        [BoxGroup("Refresh Effect")]
        [SerializeField]
        private Ease _fadeOutEase = Ease.OutSine;

        [SerializeField]
        private Image _refreshEffectImage;

        [SerializeField]
        private UnityEvent _OnRefresh;

        /// <summary>
        /// The callback runs synchronously, before the sequence has played a frame, so its work
        /// happens while the image is still transparent. Yielding the result waits for fade-in plus
        /// hold plus fade-out: 0.125 + 0.075 + 0.125 = 0.325 s with the defaults.
        /// </summary>
        public YieldInstruction RefreshEffect(Action callback)
        {
            // Resetting alpha and then killing this image's tweens without completing them makes a
            // second call in mid-flash restart from transparent rather than stack two fades.
            ClearRefreshEffect();

            DOTween.Kill(_refreshEffectImage, false);
            var sequence = DOTween.Sequence(_refreshEffectImage)
                .Append(DOTweenModuleUI.DOFade(_refreshEffectImage, _targetAlpha, _fadeInTime)
                                       .SetEase(_fadeInEase))
                .AppendCallback(_OnRefresh.Invoke)
                .AppendInterval(_holdTime)
                .Append(DOTweenModuleUI.DOFade(_refreshEffectImage, 0, _fadeOutTime)
                                       .SetEase(_fadeOutEase));

            callback.Invoke();

            return sequence.WaitForCompletion();
        }

        public void ClearRefreshEffect()
        {
            var color = _refreshEffectImage.color;
            color.a = 0;
            _refreshEffectImage.color = color;
        }
    }
}
