/*
 * Runs a loose mana flame that can be grabbed, thrown into a jump and put out. A bottle calls Jump
 * to send it along a direction using a flee path. The flame fades when it lands on water, is
 * released over water or is snapped into a bottle. Disappear fires the animator trigger and starts
 * a coroutine that waits for the clip, then requests a respawn and destroys the object. Darkness
 * events from the light controller switch its interactor off and back on.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using Pathfinding;
using TalviNex.Core.Animation;
using TalviNex.Grabbing;
using TalviNex.Puzzles.StarSeaCave;
using TalviNex.Terrain;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace TalviNex
{
    public class ManaFlameController : MonoBehaviour, IDisappearObject, IManaFlameProp
    {
        // SERIALIZED FIELDS
        [SerializeField]
        [NaughtyAttributes.Label("점프 힘")]
        private float _jumpPower;
        [SerializeField]
        [NaughtyAttributes.Label("점프 지속시간")]
        private float _jumpDuration;
        [SerializeField]
        [NaughtyAttributes.Label("점프 최소 거리")]
        [NaughtyAttributes.MinValue(0)]
        private float _minJumpDistance;
        [SerializeField]
        [NaughtyAttributes.Label("점프 최대 거리")]
        [NaughtyAttributes.MinValue(0)]
        private float _maxJumpDistance;
        [SerializeField]
        [NaughtyAttributes.Label("점프 거리에 더하는 랜덤 범위")]
        [NaughtyAttributes.MinValue(0)]
        public float _jumpSpread;
        [SerializeField]
        [NaughtyAttributes.Label("점프 목표 정확도")]
        private float _jumpAimStrength;
        [SerializeField]
        private Seeker _seeker;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private GameObject _interactor;
        [SerializeField]
        private GameObject _manaFlameLight;
        [FormerlySerializedAs("_terrainScanner")]
        [SerializeField]
        private TerrainScanner _waterTerrainScanner;
        [SerializeField]
        private GrabbableObject _grabbableObject;
        [SerializeField]
        private ManaFlameLightController _manaFlameLightController;
        [SerializeField]
        private ManaFlameSpawnAnimator _spawnAnimator;


        // EVENTS
        public event Action OnGrab;
        public event Action RequestRespawn;
        public event Action RequestDisconnect;



        // PRIVATE FIELDS
        private Coroutine _disappearCoroutine;
        private readonly int _disappearHash = Animator.StringToHash("Disappear");
        private bool _isDisappeared;



        // PRIVATE METHODS
        private void OnEnable()
        {
            _grabbableObject.Event_OnGrab.AddListener(GrabbableObject_OnGrab);
            _grabbableObject.Event_OnRelease.AddListener(DisappearWhenWater);
            _manaFlameLightController.OnDarknessApply += DisableInteraction;
            _manaFlameLightController.OnDarknessRelease += EnableInteraction;
        }

        private void OnDisable()
        {
            _grabbableObject.Event_OnGrab.RemoveListener(GrabbableObject_OnGrab);
            _grabbableObject.Event_OnRelease.RemoveListener(DisappearWhenWater);
            _manaFlameLightController.OnDarknessApply -= DisableInteraction;
            _manaFlameLightController.OnDarknessRelease -= EnableInteraction;

            // Because the coroutine is stopped, a flame disabled mid-fade never requests a respawn
            // and never destroys itself.
            if (_disappearCoroutine != null)
            {
                StopCoroutine(_disappearCoroutine);
                _disappearCoroutine = null;
            }
        }

        public void OnSnap()
        {
            Disappear();
        }

        private void DisableInteraction(ManaFlameLightController _)
        {
            _interactor.SetActive(false);
        }

        private void EnableInteraction(ManaFlameLightController _)
        {
            // A flame that is fading keeps its interactor off even after darkness lifts.
            if (_isDisappeared)
            {
                return;
            }

            _interactor.SetActive(true);
        }

        private void GrabbableObject_OnGrab(ObjectGrabber _)
        {
            OnGrab?.Invoke();
        }

        /// <summary>
        /// A flame dropped over water fades; dropped anywhere else, it only asks to disconnect.
        /// </summary>
        private void DisappearWhenWater(ObjectGrabber _)
        {
            if (_waterTerrainScanner.Scan(transform.position))
            {
                Disappear();
                return;
            }

            RequestDisconnect?.Invoke();
        }



        // public METHODS
        public void Jump(Vector2 direction)
        {
            // The distance is scaled by 1000 and truncated, e.g. min 1 and max 3 may give 2471.
            // The flee point is the position minus the direction, so direction (1, 0) flees a
            // point one unit to the left and heads right.
            var distance = (int)Random.Range(_minJumpDistance * 1000, _maxJumpDistance * 1000);
            var destination = transform.position;
            var path = FleePath.Construct(destination, destination - (Vector3)direction, distance);

            path.aimStrength = _jumpAimStrength;
            path.spread = (int)(_jumpSpread * 1000);
            _seeker.StartPath(path, OnPathComplete);
        }

        private void OnPathComplete(Path p)
        {
            if (!p.error)
            {
                // Only the path's last point is used: the flame jumps there in a single arc
                // instead of walking the waypoints.
                var i = p.vectorPath.Last();

                _ = transform
                    .DOJump(i, _jumpPower, 1, _jumpDuration)
                    .OnComplete(() =>
                    {
                        // Landing on water puts the flame out.
                        if (_waterTerrainScanner.Scan(transform.position))
                        {
                            Disappear();
                        }
                    });
            }
            else
            {
                Debug.LogError("[ManaFlameController] 점프할 경로를 찾지 못했습니다.", this);
            }
        }

        public void PlaySpawnAnimation()
        {
            _spawnAnimator.PlaySpawnAnimation();
        }

        /// <summary>
        /// The guard means repeated calls from snap, release or landing start only one fade.
        /// </summary>
        public void Disappear()
        {
            if (_isDisappeared)
            {
                return;
            }

            _isDisappeared = true;
            _interactor.SetActive(false);
            _manaFlameLight.SetActive(false);
            _animator.SetTrigger(_disappearHash);
            _disappearCoroutine = StartCoroutine(CWaitForDisappear());
        }

        public void DisappearImmediately()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Lets callers wait for the fade. Before Disappear the field is null, and yielding null
        /// waits only one frame.
        /// </summary>
        public IEnumerator WaitForDisappear()
        {
            yield return _disappearCoroutine;
        }

        private IEnumerator CWaitForDisappear()
        {
            // Updating with zero time makes the animator process the trigger before the wait
            // begins.
            _animator.Update(0f);
            yield return _animator.WaitForCompletion(_disappearHash);

            RequestRespawn?.Invoke();
            Destroy(gameObject);
        }
    }
}
