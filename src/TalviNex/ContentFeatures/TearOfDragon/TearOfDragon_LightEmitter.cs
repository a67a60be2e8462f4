/*
 * Drives a child Light2D that brightens as the player nears this object's collider, and flares
 * briefly when the player touches it or an attached Interactable raises its target event. On
 * enable the light is detached to the scene root and is placed each frame at an offset from a
 * chosen transform. Its intensity follows a smoothed distance, from the authored intensity at
 * _minDistance down to zero at _maxDistance. DOTween tweens take over the intensity for bursts and
 * for the fade-out, and the per-frame update stands aside while one runs.
 */
using DG.Tweening;

using NaughtyAttributes;

using TalviNex.Interaction;

using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace TalviNex.ContentFeatures.TearOfDragon
{
    [RequireComponent(typeof(Collider2D))]
    public class TearOfDragon_LightEmitter : MonoBehaviour
    {
        [SerializeField]
        [InfoBox("컴포넌트가 부착 된 오브젝트의 레이어를 Event로, 콜라이더를 트리거로 설정해주세요.\n" +
                 "하지만 Interactable에 부착하면 별도의 설정이 필요하지 않습니다.")]
        [InfoBox("연출에 사용 할 조명은 반드시 활성화 된 상태로 이 오브젝트의 자식으로 넣어주세요.\n" +
                 "조명에 설정한 밝기가 최소 거리만큼 플레이어가 가까워졌을 때의 밝기가 됩니다.")]
        [Label("연출에 사용 할 조명")]
        private Light2D _emittingLight;

        [SerializeField]
        [Label("최소 거리 (조명 초기 밝기)")]
        private float _minDistance = 0.5f;

        [SerializeField]
        [Label("최대 거리 (조명 밝기 0)")]
        private float _maxDistance = 2.5f;

        [SerializeField]
        [Label("닿았을 때 순간 밝기")]
        private float _triggerSparkIntensity = 2f;

        [SerializeField]
        [Label("플레이어 대상")]
        private bool _isPlayerTarget;
        [SerializeField]
        [HideIf(nameof(_isPlayerTarget))]
        [Label("조명이 위치 할 트랜스폼")]
        private Transform _lightPositionTarget;

        [SerializeField]
        [Label("조명 위치 오프셋")]
        private Vector2 _lightOffset;

        private Interactable _interactable;
        private Collider2D _collider;
        private Transform _playerTransform;

        /// <summary>
        /// The light's authored intensity, captured once. It is the brightness at _minDistance and
        /// the resting value after a burst.
        /// </summary>
        private float _maxIntensity;
        private float _smoothDistance;

        private Tweener _lightTweener;

        private bool IsInstancesAvailable()
        {
            // Unity's bool conversion is false for destroyed objects, so this also catches a
            // destroyed component or light inside tween callbacks.
            return this
                && _emittingLight
                && _lightPositionTarget
                && _collider
                && _playerTransform;
        }

        private void OnEnable()
        {
            if (PlayerCharacterFinder.GameObject == false)
            {
                gameObject.SetActive(false);
                return;
            }

            // 최초 1회만
            if (_collider == false)
            {
                _collider = GetComponent<Collider2D>();
            };
            // 최초 1회만
            if (_interactable || TryGetComponent(out _interactable))
            {
                // Added on each enable and removed in OnDisable, so repeated enable cycles keep a
                // single subscription.
                _interactable.TargetEvent.AddListener(Interactable_Targeted);
            }

            _playerTransform = PlayerCharacterFinder.GameObject.transform;

            // 플레이어를 대상으로 할 경우
            if (_isPlayerTarget)
            {
                _lightPositionTarget = _playerTransform;
            }

            // 에셋 트랜스폼을 대상으로 하거나 다른 트랜스폼을 대상으로 할 경우
            if (_lightPositionTarget == null)
            {
                _lightPositionTarget = this.transform;
            }

            // 조명 컨테이너는 항상 최상위 계층에 있습니다,
            _emittingLight.transform.SetParent(null, true);

            // 최초 1회만
            if (_maxIntensity == 0)
            {
                _maxIntensity = _emittingLight.intensity;
                _emittingLight.intensity = 0;

                // 테라리아의 타임랩스와 최대한 비슷하게
                _emittingLight.falloffIntensity = 0.5f;
            }

            KillLightTween();

            // Seeds the smoothed distance from the current brightness so the intensity carries on
            // without a jump; intensity 0 gives _maxDistance, which is 2.5 with the defaults.
            _smoothDistance = InverseDistanceFromIntensity(_emittingLight.intensity);
        }

        private void Update()
        {
            if (IsInstancesAvailable() == false)
            {
                return;
            }

            UpdateLightPosition();
            UpdateLightIntensity();
        }

        private void UpdateLightPosition()
        {
            // src:  https://forum.unity.com/threads/how-to-rotate-and-reposition-offset-in-local-space.530093/#post-4830573
            _emittingLight.transform.position = _lightPositionTarget.TransformPoint(_lightOffset);
        }

        private void UpdateLightIntensity()
        {
            // 진행 중인 기존 트윈이 있으면 중첩을 방지하기 위해 건너뜁니다.
            if (_lightTweener is not null && _lightTweener.IsActive())
            {
                return;
            }

            Vector2 playerPosition = _playerTransform.position;

            // src: https://youtu.be/k-xvrLHBOT8?t=21
            Vector2 closestPoint = _collider.ClosestPoint(playerPosition);
            Vector2 difference = playerPosition - closestPoint;
            float distance = difference.magnitude;

            // 대상 거리 갱신
            _smoothDistance = this.ExponentialDecay(_smoothDistance, distance, UnityEngine.Time.deltaTime, 8);

            float actualDistance = _smoothDistance - _minDistance;
            float actualLength = _maxDistance - _minDistance;

            // 0 ~ 1로 클램프
            float dist = Mathf.Clamp01(actualDistance / actualLength);

            // 조명 강도 설정
            _emittingLight.intensity = Mathf.Lerp(this._maxIntensity, 0, dist);
        }

        private void Interactable_Targeted(GameObject sender)
        {
            PlayBurstTween();
        }

        private void OnTriggerEnter2D(Collider2D collider)
        {
            Rigidbody2D worldSide = collider.attachedRigidbody;

            // Accepts only a Player-tagged collider whose attached rigidbody sits on the player
            // transform found at enable.
            if (collider.CompareTag("Player") == false ||
                worldSide == false ||
                worldSide.transform != _playerTransform)
            {
                return;
            }

            PlayBurstTween();
        }

        private void PlayBurstTween()
        {
            // Rises to the spark intensity in 0.1 s, then settles to the captured intensity in 0.2
            // s. The second tween starts from the first one's completion callback.
            PlayLightTween(_emittingLight.intensity, _triggerSparkIntensity, 0.1f, onComplete: () =>
            {
                PlayLightTween(_triggerSparkIntensity, _maxIntensity, 0.2f)
                    .SetEase(Ease.InQuart);
            }).SetEase(Ease.OutQuart);
        }

        private void OnDisable()
        {
            // 실행 중 이미 없어진 오브젝트라면 무시
            if (_interactable)
            {
                _interactable.TargetEvent.RemoveListener(Interactable_Targeted);
            }

            PlayLightTween(_emittingLight.intensity, 0, 0.75f, onComplete: () =>
            {
                // 조명을 제자리에 돌려보냅니다.
                _emittingLight.transform.SetParent(this.transform);
            }).SetEase(Ease.InSine);
        }

        private void OnDestroy()
        {
            KillLightTween();

            // While enabled, the light lives at the scene root, so it would not be destroyed
            // together with this object.
            if (_emittingLight)
            {
                Destroy(_emittingLight.gameObject);
            }
        }

        private float InverseDistanceFromIntensity(float intensity)
        {
            if (_emittingLight == false)
            {
                return _maxDistance;
            }

            // The reverse of the intensity mapping: _maxIntensity gives _minDistance, and zero
            // gives _maxDistance.
            return Mathf.Lerp(_maxDistance, _minDistance, Mathf.Clamp01(intensity / this._maxIntensity));
        }

        private float ExponentialDecay(float a, float b, float deltaTime, float decay = 8)
        {
            // https://www.reddit.com/r/Unity3D/comments/48ankl/a_better_lerp/
            return b + (a - b) * Mathf.Exp(-decay * deltaTime);
        }

        private void KillLightTween()
        {
            if (_lightTweener == null || _lightTweener.IsActive() == false)
            {
                return;
            }

            _lightTweener.Kill();
        }

        private Tweener PlayLightTween(float from, float to, float duration, TweenCallback onComplete = null)
        {
            KillLightTween();

            _lightTweener = DOVirtual.Float(from, to, duration, (evaluated) =>
            {
                if (IsInstancesAvailable() == false)
                {
                    return;
                }

                // 조명 강도에 맞춰 조명을 흔듭니다.
                UpdateLightPosition();
                _emittingLight.intensity = evaluated;
            }).SetAutoKill()
            .OnComplete(() =>
            {
                // 스무딩
                _smoothDistance = InverseDistanceFromIntensity(to);

                if (IsInstancesAvailable() == false)
                {
                    return;
                }

                // Skipped when the component or the light is gone, so a chained tween or the
                // reparenting never touches destroyed objects.
                onComplete?.Invoke();
            });

            return _lightTweener;
        }
    }
}
