/*
 * Shows and hides a highlighted fishing spot by switching its GameObject on and off and fading its
 * sprite's alpha with DOTween. Activate enables the object, then fades in from fully transparent;
 * Deactivate fades out and disables the object in the tween's completion callback, or at once when
 * no renderer is assigned.
 */
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 하이라이트 낚시 스팟의 스프라이트 렌더러를 활성화하는 스크립트입니다.
    /// </summary>
    public class FishingAttractionSpot : FishingZone
    {
        #region Unity Event Methods
        #endregion
        
        [Header("낚시 스팟 설정")]
        [SerializeField, Label("스프라이트 렌더러")]
        private SpriteRenderer _spriteRenderer;

        /// <summary>
        /// Both durations are passed to DOFade as the tween length.
        /// </summary>
        [SerializeField, Label("페이드 인 시간")]
        private float _fadeInAnimationTime = 0.5f;
        [SerializeField, Label("페이드 아웃 시간")]
        private float _fadeOutAnimationTime = 0.5f;

        #region MonoBehaviour Methods
        #endregion

        #region Getters and Setters
        #endregion

        #region Public Methods

        /// <summary>
        /// 낚시 스팟을 활성화합니다.
        /// </summary>
        public void Activate()
        {
            gameObject.SetActive(true);
            if (_spriteRenderer)
            {
                // Alpha is forced to zero first, so the fade-in starts from invisible even if an
                // earlier fade-out was left partway.
                var color = _spriteRenderer.color;
                color.a = 0f;
                _spriteRenderer.color = color;
                _spriteRenderer.DOFade(1f, _fadeInAnimationTime);
            }
        }

        /// <summary>
        /// 낚시 스팟을 비활성화합니다.
        /// </summary>
        public void Deactivate()
        {
            if (_spriteRenderer)
            {
                // Disabling waits for the fade so the fade-out stays visible.
                _spriteRenderer.DOFade(0f, _fadeOutAnimationTime)
                    .OnComplete(() =>
                    {
                        gameObject.SetActive(false);
                    });
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        #endregion

        #region Private Methods
        #endregion
    }
}
