/*
 * Moves a floating stone along configured paths with speed-based DOTween moves on its rigidbody.
 * In Manual mode, each completed circle activation sends the stone along the next path and then
 * requests deactivation. In Auto mode, once the stone is lit or loaded as lit, a loop repeats
 * activate, move, deactivate and wait. Every leg locks the stone (release, floating, escape,
 * entrance direction) under one owner name, tweens it, then unlocks it with the path's entrance
 * direction. Paths are used round-robin, starting from a wrapped initial index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace TalviNex.Puzzles.StarSeaCave {
    /// <summary>
    /// Immutable description of one leg; Speed is units per second because the tween is
    /// speed-based.
    /// </summary>
    public class MoveData {
        public MoveData(Vector3 position, float speed, Ease ease, FloatingStone.EntranceDirection entranceDirection,
            Action onMoveBegin = null, Action onMoveComplete = null) {
            Position = position;
            Speed = speed;
            Ease = ease;
            EntranceDirection = entranceDirection;
            OnMoveBegin = onMoveBegin;
            OnMoveComplete = onMoveComplete;
        }

        public Vector3 Position { get; }
        public float Speed { get; }
        public Ease Ease { get; }
        public FloatingStone.EntranceDirection EntranceDirection { get; }
        public Action OnMoveBegin { get; }
        public Action OnMoveComplete { get; }
    }

    /// <summary>
    /// Execution order -91 runs this component's callbacks ahead of scripts with the default order
    /// of 0.
    /// </summary>
    [DefaultExecutionOrder(-91)]
    public class FloatingStoneMover : MonoBehaviour {
        /// <summary>
        /// Owner name passed with every lock and request made on the stone; Unblock releases under
        /// the same name.
        /// </summary>
        private const string NAMEOF_FLOATING_STONE_MOVER = "FloatingStoneMover";
        private readonly WaitForFixedUpdate _waitForFixedUpdate = new();

        [SerializeField] private FloatingStonePath[] _pathInfos;
        [SerializeField] private int _initialPathIndex;
        [SerializeField] private Mode _mode;
        [SerializeField] private float _intervalTime;
        [SerializeField] private FloatingStone _floatingStone;

        /// <summary>
        /// Index of the path the parameterless GetPathInfo returns next.
        /// </summary>
        private int _pathIndex;

        private Coroutine _animationCoroutine;
        private Coroutine _moveInternalCoroutine;

        internal Mode _moverMode => _mode;
        
        /// <summary>
        /// Editor-time sync: Manual makes the circle activate on press by itself, while Auto,
        /// Signal and Switch make it wait for explicit activation; None leaves it as it is.
        /// </summary>
        private void OnValidate() {
            if (!_floatingStone) {
                Debug.LogError("[FloatingStoneMover] FloatingStone이 Null입니다.");
                return;
            }

            var floatingStoneCircle = _floatingStone.GetComponentInChildren<FloatingStoneCircle>();

            switch (_mode) {
                case Mode.None:
                    break;
                case Mode.Manual:
                    if (floatingStoneCircle) {
                        floatingStoneCircle.UseManualActivation = false;
                    }

                    break;
                case Mode.Auto:
                case Mode.Signal:
                case Mode.Switch:
                    if (floatingStoneCircle) {
                        floatingStoneCircle.UseManualActivation = true;
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void Awake() {
            // Mathf.Repeat wraps the start index into range; with 3 paths, 5 becomes 2 and -1
            // becomes 2.
            _pathIndex = (int) Mathf.Repeat(_initialPathIndex, _pathInfos.Length);
        }

        private void OnEnable() {
            // Subscribed regardless of mode; each handler checks `_mode` itself.
            _floatingStone.OnActivateCircleComplete += MoveToCurrentPath;

            _floatingStone.OnTurnOnByManaFlameComplete += MoveAutomatically;
            _floatingStone.OnLoadTurnOnCompletedManaFlame += MoveAutomatically;
        }

        private void OnDisable() {
            _floatingStone.OnActivateCircleComplete -= MoveToCurrentPath;

            _floatingStone.OnTurnOnByManaFlameComplete -= MoveAutomatically;
            _floatingStone.OnLoadTurnOnCompletedManaFlame -= MoveAutomatically;

            // Both coroutines are stopped because the per-leg move coroutine runs separately from
            // the path coroutine that waits on it.
            if (_animationCoroutine != null) {
                StopCoroutine(_animationCoroutine);
                _animationCoroutine = null;
            }

            if (_moveInternalCoroutine != null) {
                StopCoroutine(_moveInternalCoroutine);
                _moveInternalCoroutine = null;
            }
        }

        /// <summary>
        /// The path is taken, and the index advanced, before the coroutine starts, so a restarted
        /// animation uses the following path.
        /// </summary>
        private void MoveToCurrentPath(FloatingStone floatingStone) {
            if (_mode != Mode.Manual) { return; }

            if (_animationCoroutine != null) {
                StopCoroutine(_animationCoroutine);
            }

            var pathInfo = GetPathInfo();

            _animationCoroutine = StartCoroutine(IE_PlayPatch());

            IEnumerator IE_PlayPatch() {
                yield return Move(pathInfo);

                // Deactivating after arrival lets the next press complete a new activation and
                // trigger the next path.
                _floatingStone.RequestDeactivateCircleManually(NAMEOF_FLOATING_STONE_MOVER);
            }
        }

        /// <summary>
        /// Handler for both the lit and loaded-as-lit events; only Auto mode starts the loop.
        /// </summary>
        private void MoveAutomatically(FloatingStone floatingStone) {
            if (_mode == Mode.Auto) {
                MoveAutomatically();
            }
        }

        private void MoveAutomatically()
        {
            if (_animationCoroutine != null)
            {
                StopCoroutine(_animationCoroutine);
            }

            _animationCoroutine = StartCoroutine(IE_AutomaticPlayPatch());

            IEnumerator IE_AutomaticPlayPatch()
            {
                // Runs until the coroutine is stopped by OnDisable or a new MoveAutomatically.
                // Each cycle activates the circle and waits for it, moves along the next path,
                // requests deactivation, then waits `_intervalTime` seconds.
                while (true)
                {
                    yield return _floatingStone.ActivateCircleManually(NAMEOF_FLOATING_STONE_MOVER);

                    var pathInfo = GetPathInfo();

                    yield return Move(pathInfo);

                    _floatingStone.RequestDeactivateCircleManually(NAMEOF_FLOATING_STONE_MOVER);

                    yield return new WaitForSeconds(_intervalTime);
                }
            }
        }

        public IEnumerator Move(FloatingStonePath floatingStonePath) {
            yield return Move(floatingStonePath.Nodes, floatingStonePath.EntranceDirection,
                floatingStonePath.FloatingStoneSwitch, floatingStonePath.OnMoveToPathBegin,
                floatingStonePath.OnMoveToPathComplete);
        }

        /// <summary>
        /// Visits nodes in order, one leg each, all sharing the path's entrance direction; the
        /// switch and the complete callback follow the last node. With no nodes, the callbacks and
        /// switch still run but nothing moves.
        /// </summary>
        public IEnumerator Move(IEnumerable<FloatingStonePath.Node> nodes,
            FloatingStone.EntranceDirection entranceDirection, FloatingStoneSwitch floatingStoneSwitch = null,
            Action onMoveToPathBeginCallback = null, Action onMoveToPathCompleteCallback = null) {
            onMoveToPathBeginCallback?.Invoke();

            foreach (var node in nodes) {
                var moveData = new MoveData(node.Position, node.Speed, node.Ease, entranceDirection, node.OnMoveBegin,
                    node.OnMoveComplete);

                yield return Move(moveData);
            }

            if (floatingStoneSwitch) {
                floatingStoneSwitch.ActivateManually(true);
            }

            onMoveToPathCompleteCallback?.Invoke();
        }

        /// <summary>
        /// Order matters: lock the stone, tween, unlock with the leg's direction, then run the node
        /// callback, so that callback sees the stone free again.
        /// </summary>
        public IEnumerator Move(MoveData moveData) {
            moveData.OnMoveBegin?.Invoke();

            _floatingStone.BlockRelease(NAMEOF_FLOATING_STONE_MOVER);
            _floatingStone.StopFloating(NAMEOF_FLOATING_STONE_MOVER);
            // Direction stays Undefined while moving; Unblock sets the real one afterwards.
            _floatingStone.SetEntranceDirection(FloatingStone.EntranceDirection.Undefined);
            _floatingStone.RestrictEscape(NAMEOF_FLOATING_STONE_MOVER);
            _floatingStone.BlockChangeEntranceDirection(NAMEOF_FLOATING_STONE_MOVER);

            // Keeps at most one tween coroutine running on the rigidbody.
            if (_moveInternalCoroutine != null) {
                StopCoroutine(_moveInternalCoroutine);
            }

            _moveInternalCoroutine = StartCoroutine(MoveInternal(moveData));

            yield return _moveInternalCoroutine;

            FloatingStone.EntranceDirection entranceDirection = moveData.EntranceDirection;

            Unblock(entranceDirection);

            moveData.OnMoveComplete?.Invoke();
        }

        /// <summary>
        /// Kills the rigidbody tween and releases the locks with the given direction, outside the
        /// normal leg flow.
        /// </summary>
        public void Stop(FloatingStone.EntranceDirection entranceDirection) {
            if (_moveInternalCoroutine != null) {
                StopCoroutine(_moveInternalCoroutine);
            }

            _floatingStone.MovingPlatformRigidbody.DOKill();

            Unblock(entranceDirection);
        }

        private void Unblock(FloatingStone.EntranceDirection entranceDirection) {
            _floatingStone.UnblockRelease(NAMEOF_FLOATING_STONE_MOVER);
            _floatingStone.UnblockChangeEntranceDirection(NAMEOF_FLOATING_STONE_MOVER);
            _floatingStone.RequestStartFloating(NAMEOF_FLOATING_STONE_MOVER);
            _floatingStone.SetEntranceDirection(entranceDirection);
            _floatingStone.RequestLiberateEscape(NAMEOF_FLOATING_STONE_MOVER);
        }

        private IEnumerator MoveInternal(MoveData moveData) {
            var stoneRigidbody = _floatingStone.MovingPlatformRigidbody;

            // Clears any tween left on the rigidbody so two moves never fight, then waits one
            // physics step before starting.
            stoneRigidbody.DOKill();

            yield return _waitForFixedUpdate;

            // Speed-based, so the second argument is a rate: 6 units at speed 2 takes 3 seconds;
            // the tween runs on fixed update.
            yield return stoneRigidbody.DOMove(moveData.Position, moveData.Speed)
                .SetSpeedBased()
                .SetEase(moveData.Ease)
                .SetUpdate(UpdateType.Fixed)
                .WaitForCompletion();

            // The target z is written to the platform transform after the tween ends.
            SetPositionZ(moveData.Position.z);

            // One more physics step before the caller unlocks the stone.
            yield return _waitForFixedUpdate;
        }

        /// <summary>
        /// Range-checked lookup that does not advance the round-robin index; it logs and returns
        /// null when out of range.
        /// </summary>
        public FloatingStonePath GetPathInfo(int index) {
            if (index < 0 || index >= _pathInfos.Length) {
                Debug.LogError("[FloatingStoneMover] 인덱스가 범위를 벗어났습니다.", this);
                return null;
            }

            return _pathInfos[index];
        }

        /// <summary>
        /// With 3 paths and index 2, this returns path 2 and wraps the index to 0.
        /// </summary>
        private FloatingStonePath GetPathInfo() {
            var path = _pathInfos[_pathIndex];

            _pathIndex = (_pathIndex + 1) % _pathInfos.Length;

            return path;
        }

        /// <summary>
        /// Returns -1 for an empty path; distances are 2D because both points convert to Vector2,
        /// and the strict comparison keeps the lower index on ties.
        /// </summary>
        public int GetNearestNodeIndex(FloatingStonePath path) {
            var nodes = path.Nodes;

            if (nodes.Length == 0) {
                return -1;
            }

            var currentPosition = _floatingStone.MovingPlatformRigidbody.position;

            var nearestDistance = Vector2.Distance(nodes[0].Position, currentPosition);
            var nearestIndex = 0;

            for (var i = 0; i < nodes.Length; i++) {
                var distance = Vector2.Distance(nodes[i].Position, currentPosition);

                if (distance < nearestDistance) {
                    nearestDistance = distance;
                    nearestIndex = i;
                }
            }

            return nearestIndex;
        }

        /// <summary>
        /// Changes only z and keeps the x and y the tween produced.
        /// </summary>
        private void SetPositionZ(float z) {
            var tr = _floatingStone.MovingPlatformTransform;
            var pos = tr.position;
            pos.z = z;
            tr.position = pos;
        }

        #region Enum

        /// <summary>
        /// In this class, Signal and Switch only affect OnValidate; movement is handled for Manual
        /// and Auto.
        /// </summary>
        internal enum Mode {
            [InspectorName("없음")] None,
            [InspectorName("수동")] Manual,
            [InspectorName("자동")] Auto,
            [InspectorName("신호")] Signal,
            [InspectorName("스위치")] Switch
        }

        #endregion
    }
}
