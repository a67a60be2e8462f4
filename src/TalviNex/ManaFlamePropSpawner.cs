/*
 * Keeps one mana flame prop at this spawn point and cleans everything up when the point vanishes.
 * Spawn only raises the animator's HasProp flag; the prefab is instantiated later in
 * AnimationEvent_Spawn, which subscribes to the prop's grab, respawn and disconnect requests.
 * Grabbing clears HasProp, a respawn request spawns again, and a disconnect request replaces the
 * prop once it is carried far enough away. Flames coming from props are tracked and capped at
 * _manaFlameLimit, oldest first. Disappear and BlockSpawn stop further spawning.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using TalviNex.Puzzles.StarSeaCave;
using UnityEngine;

namespace TalviNex
{
    public class ManaFlamePropSpawner : MonoBehaviour, IDisappearObject
    {
        [SerializeField]
        private GameObject _manaFlamePropPrefab;

        [SerializeField]
        [Label("마력 불꽃 최대 개수")]
        [Min(1f)] private float _manaFlameLimit = 3f;

        [SerializeField]
        [Label("연결 끊어짐을 판단할 거리")]
        private float _disconnectionThreshold = 16f;

        [SerializeField]
        [Label("마력 불꽃 초기 존재 여부")]
        private bool _hasInitialManaFlame;

        [SerializeField]
        [Label("사라질 오브젝트")]
        private DisappearObject _disappearObject;

        [SerializeField]
        [Label("애니메이터")]
        private Animator _animator;

        [SerializeField]
        [Label("스프라이트 사라질 때 걸리는 시간")]
        private float _spriteDisappearDuration = 1f;

        /// <summary>
        /// Live flames in creation order; index 0 is the oldest and is the first one removed by
        /// TrimManaFlameList.
        /// </summary>
        private readonly List<ManaFlameController> _manaFlameControllers = new List<ManaFlameController>();
        /// <summary>
        /// Every prop ever instantiated, including ones already disconnected, so Disappear can
        /// still reach them; it is only emptied by Disappear.
        /// </summary>
        private readonly List<MonoBehaviour> _spawnedManaFlameProps = new List<MonoBehaviour>();

        private readonly int _hasPropHash = Animator.StringToHash("HasProp");

        private bool _isDisappeared;
        private bool _isSpawnBlocked;

        /// <summary>
        /// The prop currently bound to this spawner. It is tested with Unity's bool conversion,
        /// which also treats a destroyed object as missing.
        /// </summary>
        private MonoBehaviour _manaFlamePropInstance;

        private void OnEnable()
        {
            // True on the first enable and after OnDisable destroyed the prop, so re-enabling
            // requests a fresh one.
            if (_manaFlamePropInstance == false)
            {
                Spawn();
            }
        }

        private void OnDisable()
        {
            if (_manaFlamePropInstance && _manaFlamePropInstance.gameObject)
            {
                UnregisterEvent();
                // Unsubscribing first keeps the destroyed prop's events from calling back into
                // this spawner. The field keeps pointing at the destroyed object, which OnEnable
                // then treats as empty.
                Destroy(_manaFlamePropInstance.gameObject);
            }
        }

        public void BlockSpawn()
        {
            _isSpawnBlocked = true;
        }

        [Button("사라지기")]
        public void Disappear()
        {
            if (_isDisappeared)
            {
                return;
            }

            _isDisappeared = true;

            _disappearObject.Disappear();

            if (_manaFlamePropInstance)
            {
                UnregisterEvent();
                if (_manaFlamePropInstance is IDisappearObject disappearObject)
                {
                    disappearObject.Disappear();
                }
                else
                {
                    Debug.LogWarning
                    (
                        $"[{nameof(ManaFlamePropSpawner)}] {_manaFlamePropInstance}는 {nameof(IDisappearObject)}가 구현되지 않았습니다. ",
                        this
                    );
                }
            }

            foreach (var item in _manaFlameControllers)
            {
                if (item)
                {
                    item.Disappear();
                }
            }

            _manaFlameControllers.Clear();

            // Entries that do not implement IDisappearObject are skipped silently here, unlike the
            // current prop, which logs a warning.
            foreach (var item in _spawnedManaFlameProps)
            {
                if (item)
                {
                    if (item is IDisappearObject disappearObject)
                    {
                        disappearObject.Disappear();
                    }
                }
            }

            _spawnedManaFlameProps.Clear();
        }

        public IEnumerator WaitForDisappear()
        {
            yield return _disappearObject.WaitForDisappear();
        }

        /// <summary>
        /// Skips the _isDisappeared guard and handles only the spawner's own object and the current
        /// prop; tracked flames and earlier props are not touched.
        /// </summary>
        public void DisappearImmediately()
        {
            _isDisappeared = true;
            _disappearObject.DisappearImmediately();
            if (_manaFlamePropInstance)
            {
                UnregisterEvent();
                if (_manaFlamePropInstance is IDisappearObject disappearObject)
                {
                    disappearObject.DisappearImmediately();
                    return;
                }

                Debug.LogWarning
                (
                    $"[{nameof(ManaFlamePropSpawner)}] {_manaFlamePropInstance}는 {nameof(IDisappearObject)}가 구현되지 않았습니다. ",
                    this
                );
            }
        }

        /// <summary>
        /// Called when the prop requests a disconnect. While the prop is closer than
        /// _disconnectionThreshold (2D distance, z ignored) nothing happens; at 16 units or more
        /// the prop is released where it is and a new one is requested.
        /// </summary>
        private void Disconnect()
        {
            if (_manaFlamePropInstance == false)
            {
                Debug.LogWarning
                (
                    $"[{nameof(ManaFlamePropSpawner)}] 이미 연결이 끊어진 상태입니다.",
                    this
                );
            }
            else
            {
                if (Vector2.Distance(transform.position, _manaFlamePropInstance.transform.position) < _disconnectionThreshold)
                {
                    return;
                }
                UnregisterEvent();

                _manaFlamePropInstance = null;
            }

            Spawn();
        }
        private void UnregisterEvent()
        {
            if (_manaFlamePropInstance == false)
            {
                return;
            }

            var manaFlameProp = (_manaFlamePropInstance as IManaFlameProp);
            manaFlameProp.OnGrab -= DeactivateCircle;
            manaFlameProp.RequestRespawn -= Spawn;
            manaFlameProp.RequestDisconnect -= Disconnect;

            // Mirrors the condition under which AnimationEvent_Spawn subscribed to
            // OnManaFlameSpawned.
            if (_hasInitialManaFlame)
            {
                if (manaFlameProp is ManaFlameBottleController manaFlameBottleController)
                {
                    manaFlameBottleController.OnManaFlameSpawned -= AddAndManageManaFlame;
                }
            }
        }

        /// <summary>
        /// Only raises the animator flag; no object exists until AnimationEvent_Spawn runs.
        /// </summary>
        private void Spawn()
        {
            if (_isSpawnBlocked || _isDisappeared)
            {
                return;
            }

            _animator.SetBool(_hasPropHash, true);
        }

        public void AnimationEvent_Spawn()
        {
            if (_isSpawnBlocked || _isDisappeared)
            {
                return;
            }

            var manaFlameProp = Instantiate(_manaFlamePropPrefab, transform)
                .GetComponent<IManaFlameProp>();
            manaFlameProp.PlaySpawnAnimation();

            manaFlameProp.OnGrab += DeactivateCircle;
            manaFlameProp.RequestRespawn += Spawn;
            manaFlameProp.RequestDisconnect += Disconnect;
            
            // A bottle gets the initial-flame flag and, when it starts with a flame, reports the
            // flame it spawns; a prop that is itself a flame is tracked at once.
            if (manaFlameProp is ManaFlameBottleController manaFlameBottleController)
            {
                manaFlameBottleController.HasFlame = _hasInitialManaFlame;

                if (_hasInitialManaFlame)
                {
                    manaFlameBottleController.OnManaFlameSpawned += AddAndManageManaFlame;
                }
            }
            else if (manaFlameProp is ManaFlameController manaFlameController)
            {
                AddAndManageManaFlame(manaFlameController);
            }

            _manaFlamePropInstance = (MonoBehaviour)manaFlameProp;
            _spawnedManaFlameProps.Add(_manaFlamePropInstance);
        }

        /// <summary>
        /// Runs on grab and unsubscribes itself, so only the first grab clears HasProp.
        /// </summary>
        private void DeactivateCircle()
        {
            if (_manaFlamePropInstance)
            {
                (_manaFlamePropInstance as IManaFlameProp).OnGrab -= DeactivateCircle;
            }

            _animator.SetBool(_hasPropHash, false);
        }

        private void AddAndManageManaFlame
        (ManaFlameBottleController manaFlameBottleController, ManaFlameController manaFlameController)
        {
            // One-shot: the bottle handler detaches after the first flame it reports.
            manaFlameBottleController.OnManaFlameSpawned -= AddAndManageManaFlame;
            AddAndManageManaFlame(manaFlameController);
        }

        private void AddAndManageManaFlame(ManaFlameController manaFlameController)
        {
            AddManaFlame(manaFlameController);
            TrimManaFlameList();
        }

        private void AddManaFlame(ManaFlameController manaFlameController)
        {
            _manaFlameControllers.Add(manaFlameController);
        }

        private void TrimManaFlameList()
        {
            // Walks backwards so RemoveAt does not shift entries not yet visited; it drops flames
            // that were destroyed elsewhere.
            for (int i = _manaFlameControllers.Count - 1; i >= 0; i--)
            {
                if (_manaFlameControllers[i] == false)
                {
                    _manaFlameControllers.RemoveAt(i);
                }
            }

            // Example with a limit of 3 and 4 live flames: the oldest at index 0 is told to
            // disappear and removed, leaving 3.
            while (_manaFlameControllers.Count > _manaFlameLimit)
            {
                _manaFlameControllers[0].Disappear();
                _manaFlameControllers.RemoveAt(0);
            }
        }
    }
}
