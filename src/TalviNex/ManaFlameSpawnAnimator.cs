/*
 * Fades a set of 2D lights from zero up to their stored intensities when a prop spawns, keeping an
 * interactor object disabled until the fade ends. Target intensities are captured in the editor by
 * OnValidate or the button and kept index for index with _spawnAnimationLight2Ds. Disabling after
 * an animation has started stops the coroutine and restores the lights and the interactor at once.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace TalviNex
{
    public class ManaFlameSpawnAnimator : MonoBehaviour
    {
        [SerializeField]
        [Label("사용될 라이트2D")]
        private Light2D[] _spawnAnimationLight2Ds;

        [SerializeField]
        [Label("스폰될 때 걸리는 시간")]
        private float _spawnAnimationDuration = 0.5f;

        [SerializeField]
        [Label("스폰 애니메이션의 Ease")]
        private Ease _spawnAnimationEase = Ease.Linear;

        [SerializeField]
        [Label("상호작용")]
        private GameObject _interactor;

        [SerializeField]
        [ReadOnly]
        [Label("원본 밝기")]
        private float[] _originIntensities;

        private Coroutine _spawnAnimationCoroutine;

        private void OnValidate()
        {
            if (Application.isPlaying)
            {
                return;
            }

            CacheOriginAlphas();
        }

        [Button("원본 밝기 저장")]
        private void CacheOriginAlphas()
        {
            _originIntensities = _spawnAnimationLight2Ds.Select(x => x.intensity).ToArray();
        }

        private void OnDisable()
        {
            // The handle is only cleared here, so this restore runs on any disable after
            // PlaySpawnAnimation was called, even if the fade had already finished.
            if (_spawnAnimationCoroutine != null)
            {
                StopCoroutine(_spawnAnimationCoroutine);
                _spawnAnimationCoroutine = null;

                // 원본 밝기로 되돌림
                for (int i = 0; i < _spawnAnimationLight2Ds.Length; i++)
                {
                    _spawnAnimationLight2Ds[i].intensity = _originIntensities[i];
                }

                _interactor.SetActive(true);
            }
        }

        public void PlaySpawnAnimation()
        {
            _spawnAnimationCoroutine = StartCoroutine(PlaySpawnAnimationRoutine());
        }

        private IEnumerator PlaySpawnAnimationRoutine()
        {
            _interactor.SetActive(false);

            var sequence = DOTween.Sequence();

            for (int i = 0; i < _spawnAnimationLight2Ds.Length; i++)
            {
                var light2D = _spawnAnimationLight2Ds[i];
                light2D.intensity = 0f;

                // The target is read from _originIntensities when the tween is built; light2D is a
                // per-iteration local, so each lambda drives its own light.
                var tweener = DOTween.To
                (
                    () => light2D.intensity,
                    value => light2D.intensity = value,
                    _originIntensities[i],
                    _spawnAnimationDuration
                );

                // Join runs all tweens in parallel, so the sequence lasts _spawnAnimationDuration
                // rather than a multiple of it.
                sequence.Join(tweener);
            }

            yield return sequence.WaitForCompletion();

            _interactor.SetActive(true);
        }
    }
}
