/*
 * Tracks how much wear a water platform takes and removes it when worn out. Wear comes from
 * distance moved while the area is Pushed, from collisions with non-player objects, or from
 * either, each path gated by its own toggle and optionally by the camera. Every hit lowers
 * _currentDurability and picks a numbered Animator state. Going below zero, or sinking too deep
 * into another collider, runs a single destroy sequence. That sequence fades the water surface,
 * then asks the parent section manager to delete the platform. The _isDestroying flag keeps
 * repeated requests from running the sequence twice.
 */
using NaughtyAttributes;
using TalviNex.Interaction;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex
{
    public class WaterPlatformDurability : MonoBehaviour
    {
        [SerializeField] private InteractableWaterPlatformArea _interactableWaterPlatformArea;
        [SerializeField] private Interactable _interactable;
        [SerializeField] private Rigidbody2D _rigidbody;
        [SerializeField] private Animator _animator;
        [SerializeField] private SpriteRenderer _waterSurfaceBuffer;
        [SerializeField] private bool _useCameraCondition;
        [SerializeField] private bool _useColliderCondition;
        [SerializeField] private bool _useMovementCondition;
        [SerializeField, ShowIf("_useMovementCondition")] private float _decreaseDurabilityDistance;
        [SerializeField, ReadOnly] private float _movedDistance;
        [SerializeField] private bool _useAutoDestroy;
        [SerializeField, ShowIf("_useAutoDestroy")] private float _playerDistance;
        [SerializeField, ShowIf("_useAutoDestroy")] private float _removableDurability;
        [SerializeField] private float _waitNextColliderTime = 1f;
        [SerializeField] private int _maxDurability = 4;
        /// <summary>
        /// Runtime hit count. OnValidate resets it to _maxDurability, so the inspector default is
        /// overwritten.
        /// </summary>
        [SerializeField, ReadOnly] private int _currentDurability = 10;
        
        private Transform _player;
        private Vector2 _previousPosition;
        private bool _checkDistance;
        private bool _canCheckCollider = true;
        private bool _isDestroying;
        
        private Camera MainCamera => CameraManager.Instance.MainCamera;

        private void Start()
        {
            // The Animator state name is the number of hits already taken, for example "0" at full
            // durability.
            _animator.Play((_maxDurability - _currentDurability).ToString());
        }

        private void OnValidate()
        {
            _currentDurability = _maxDurability;
        }

        private void Update()
        {
            // 이동 조건 체크
            if (_useMovementCondition)
            {
                // 물 구름이 Pushed 상태일 때만 이동 체크
                if (_interactableWaterPlatformArea.CurrentState == WaterPlatformAreaState.Pushed)
                {
                    // Starts measuring once, on the first frame of a Pushed phase, with the
                    // distance counter reset.
                    if (!_checkDistance)
                    {
                        _checkDistance = true;
                        _movedDistance = 0;
                        _previousPosition = transform.position;
                        StartCoroutine(CheckMovedDistance());
                    }
                }
                else if (_checkDistance)
                {
                    // Clearing the flag also ends the CheckMovedDistance loop at its next
                    // iteration.
                    _checkDistance = false;
                    StopCoroutine(CheckMovedDistance());
                }
                
                // 물 구름이 흐르는 상태일 때 오브젝트 자동 파괴
                if (_interactableWaterPlatformArea.CurrentState == WaterPlatformAreaState.Roaming)
                {
                    // Auto-destroy applies only once durability has fallen to _removableDurability
                    // or below. It also needs _useAutoDestroy and the player farther away than
                    // _playerDistance.
                    if (_currentDurability > _removableDurability) return;
                    
                    if (!_player)
                        _player = PlayerCharacterFinder.GameObject.transform;

                    // This can run every Roaming frame, but DestroyObject exits at once after the
                    // first call.
                    if (_useAutoDestroy && Vector3.Distance(transform.position, _player.position) > _playerDistance)
                        StartCoroutine(DestroyObject());
                }
            }
        }

        private IEnumerator CheckMovedDistance()
        {
            while (_checkDistance)
            {
                Vector3 position = transform.position;
                // Adds the per-frame path length. With a threshold of 3 and 1 unit moved per
                // frame, the fourth frame reaches 4 and costs one durability.
                if (_previousPosition != (Vector2)position)
                {
                    float distance = Vector2.Distance(_previousPosition, position);
                    _movedDistance += distance;
                    _previousPosition = position;
                }
                
                if (_decreaseDurabilityDistance < _movedDistance)
                {
                    // Any distance beyond the threshold is dropped, not carried over.
                    _movedDistance = 0;
                    DecreaseDurability();
                }
                
                yield return null;
            }
        }
        
        // 물 구름끼리 충돌 시 호출
        public void OnCollisionEnter2D(Collision2D collision)
        {
            // 마지막에 자기 자신을 제거할 때 그 전에 내려가는 구름이랑은 반응하지 않도록
            if (_rigidbody.Distance(collision.collider).distance < -2)
            {
                // A negative ColliderDistance2D distance means overlap, so below -2 is a deep
                // overlap that removes this platform right away.
                StartCoroutine(DestroyObject());
            }
            
            // 같은 구름에 연속으로 부딪히지 않도록 체크
            if (!_canCheckCollider) return;
            
            // The cooldown is checked before this toggle, so a decrement from movement also pauses
            // collision wear.
            if (!_useColliderCondition) return;
            
            // 다른 구름과 부딪혔을 때
            if (!collision.transform.CompareTag("Player"))
                DecreaseDurability();
        }

        // 구름 내구도 감소 메서드
        public void DecreaseDurability()
        {
            // With the camera condition on, a hit counts only when MainCamera.Intersects reports
            // true for this position.
            if (_useCameraCondition)
            {
                if(MainCamera == null)
                {
                    Debug.LogWarning($"MainCamera를 찾을 수 없습니다.");
                    return;
                }
                
                if (!MainCamera.Intersects(transform.position))
                    return;
            }
            
            _currentDurability--;
            if (_currentDurability >= 0)
            {
                // This maps the remaining hits onto frames 0–5. With max 4, the step is 0.8; at 3
                // hits left, 5 − 3.75 = 1.25, which gives state "1". At 0 left it gives state "5".
                // Reaching -1 destroys instead.
                float durability = (5 - _currentDurability / (_maxDurability / 5f));
                _animator.Play(((int)durability).ToString());
                StartCoroutine(WaitNextColliderEnter());
            }
            else
            {
                StartCoroutine(DestroyObject());
            }
        }

        private IEnumerator WaitNextColliderEnter()
        {
            _canCheckCollider = false;
            
            yield return new WaitForSeconds(_waitNextColliderTime);
            
            _canCheckCollider = true;
        }
        
        // 내구도가 0 이하일 때 오브젝트 파괴
        private IEnumerator DestroyObject()
        {
            if (_isDestroying) yield break;
            _isDestroying = true;
            // Disabling the collider first stops further collisions during the fade.
            _interactable.Collider.enabled = false;
            _animator.Play("Tear_4");
            
            float fadeDuration = 1f;
            float t = fadeDuration;
            
            Color waterSurfaceSourceColor = _waterSurfaceBuffer.color;
            // Fades over one second from the current colour to transparent white. Color.Lerp
            // clamps any overshoot of the factor, and the assignment after the loop sets the exact
            // end value.
            while (t > 0f)
            {
                t -= UnityEngine.Time.deltaTime;
                _waterSurfaceBuffer.color = Color.Lerp(waterSurfaceSourceColor, new Color(1, 1, 1, 0), 1f - (t / fadeDuration));
                yield return new WaitForEndOfFrame();
            }
            _waterSurfaceBuffer.color = new Color(1, 1, 1, 0);
            
            // The platform is not destroyed here. The parent WaterPlatformAreaSectionManager
            // object gets a request, through ExecuteEvents, to delete the area's GameObject.
            ExecuteEvents.Execute<IWaterPlatformSectionMessageTarget>(transform.GetComponentInParent<WaterPlatformAreaSectionManager>().gameObject, null, (x, y) => x.DeleteWaterPlatformInSection(_interactableWaterPlatformArea.gameObject));
        }
    }

    /// <summary>
    /// Lets ExecuteEvents deliver removal requests to the section manager's components.
    /// </summary>
    public interface IWaterPlatformSectionMessageTarget : IEventSystemHandler
    {
        void DeleteWaterPlatformInSection(GameObject removeObject);
    }
}
