/*
 * Moves a floating stone along paths that a FloatingStoneMover returns by index, driven by
 * transmitter signals, and only while the mover is in signal mode. ReceiveSignal keeps a count of
 * active transmitters. The first on-signal colours the stone and starts the start-to-end path, and
 * a count below one starts the end-to-start path. Moves start only while the stone has its mana
 * flame; if the flame comes on while a signal is held, RequestMove starts the forward move then.
 * Finalizing stops all signal handling and sends the stone to the last node of the finalize path
 * or the forward path.
 */
using System.Linq;
using TalviNex.Core.ContentDatabase.Puzzle;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Puzzles.StarSeaCave
{
    /// <summary>
    /// <see cref="SignalTransmitterBase"/>이 발신하는 신호를 입력받아 <see cref="FloatingStoneMover"/>를 이동시키는 컴포넌트입니다.
    /// </summary>
    public class FloatingStoneSignalReceiver : MonoBehaviour, ISignalReceivable
    {
        /// <summary>
        /// Used as the requester name when the circle is activated and later released, so both
        /// calls must pass the same name.
        /// </summary>
        private const string SIGNAL_RECEIVER_NAME = nameof(FloatingStoneSignalReceiver);
        private const int START_TO_END_PATH_INDEX = 0;
        private const int END_TO_START_PATH_INDEX = 1;
        /// <summary>
        /// Read only when _useFinalizePath is set.
        /// </summary>
        private const int FINALIZE_PATH_INDEX = 2;
        
        #region Serialized Fields

        [SerializeField, Label("송신기")]
        private SignalTransmitterBase[] _signalTransmitters;
        [SerializeField, Required]
        private FloatingStone _floatingStone;
        [SerializeField, Required]
        private FloatingStoneMover _floatingStoneMover;
        [FormerlySerializedAs("_usePathOnPuzzleComplete")]
        [SerializeField, Label("완료 상태 전용 경로 사용")]
        private bool _useFinalizePath;
        
        #endregion
        
        private bool _isFinalized;
        private int _currentCount;
        private bool _hasSignalOn;
        private SignalType _recentSignalType;
        
        private Coroutine _moveCoroutine;

        private void OnEnable()
        {
            if (_floatingStoneMover._moverMode != FloatingStoneMover.Mode.Signal)
            {
                return;
            }
            
            _floatingStone.OnTurnOnByManaFlameComplete += this.RequestMove;
            
            foreach (var signalTransmitter in _signalTransmitters)
            {
                if (!signalTransmitter)
                {
                    continue;
                }
                
                signalTransmitter.ConnectReceiver(this);
            }
        }

        private void OnDisable()
        {
            if (_floatingStoneMover._moverMode != FloatingStoneMover.Mode.Signal)
            {
                return;
            }
            
            _floatingStone.OnTurnOnByManaFlameComplete -= this.RequestMove;
            
            foreach (var signalTransmitter in _signalTransmitters)
            {
                if (!signalTransmitter)
                {
                    continue;
                }
                
                signalTransmitter.DisconnectReceiver(this);
            }

            if (_moveCoroutine != null)
            {
                this.StopCoroutine(_moveCoroutine);
                _moveCoroutine = null;
            }

            // Transmitters were just disconnected, so the count starts again from zero on the next
            // enable.
            _currentCount = 0;
            _hasSignalOn = false;

            if (_isFinalized)
            {
                this.MoveToFinalPositionImmediately();
                return;
            }
            
            if (!this.TryGetPathInfo(END_TO_START_PATH_INDEX, out var pathInfo))
            {
                return;
            }
            
            // A stone that is not finalized is placed on the last node of the end-to-start path,
            // its resting point.
            var endNode = pathInfo.Nodes.Last();
            _floatingStone.MovingPlatformTransform.position = endNode.Position;
        }

        public void ReceiveSignal(ISignalTransmittable transmitter, bool signalState, SignalType signalType)
        {
            if (_isFinalized)
            {
                return;
            }

            // Example: two transmitters turn on, and count 1 starts the forward move while count 2
            // does nothing. One turns off, leaving count 1 and still on. The other turns off, and
            // count 0 starts the return. Only the signal that brings the count to 1 sets the
            // colour.
            _currentCount += signalState ? 1 : -1;

            if (_hasSignalOn)
            {
                if (_currentCount < 1)
                {
                    _hasSignalOn = false;
                    this.Move(END_TO_START_PATH_INDEX, false);
                }
            }
            else if (_currentCount == 1)
            {
                _recentSignalType = signalType;
                _floatingStone.ApplySignalTypeColor(signalType);
                _hasSignalOn = true;
                this.Move(START_TO_END_PATH_INDEX, false);
            }
        }
        
        public void MoveToFinalPosition()
        {
            // The flag is set before moving, so every later ReceiveSignal is ignored even if the
            // move itself is skipped for lack of a flame.
            _isFinalized = true;
            var pathIndex = GetPathIndexForFinalize();
            this.Move(pathIndex, true);
        }

        public void MoveToFinalPositionImmediately()
        {
            _isFinalized = true;
            var pathIndex = GetPathIndexForFinalize();
            if (!this.TryGetPathInfo(pathIndex, out var pathInfo))
            {
                return;
            }

            var finalNode = pathInfo.Nodes.Last();
            _floatingStone.MovingPlatformTransform.position = finalNode.Position;
        }

        private int GetPathIndexForFinalize()
        {
            return _useFinalizePath ? FINALIZE_PATH_INDEX : START_TO_END_PATH_INDEX;
        }

        private void RequestMove(FloatingStone _)
        {
            // Without a held signal there is no forward move to start, so the flame coming on does
            // nothing.
            if (!_hasSignalOn)
            {
                return;
            }
            
            _floatingStone.ApplySignalTypeColor(_recentSignalType);
            this.Move(START_TO_END_PATH_INDEX, false);
        }

        private void Move(int pathIndex, bool isCompletion)
        {
            // Without a flame the call returns before stopping anything, so a running move
            // coroutine keeps going.
            if (!_floatingStone.HasManaFlame)
            {
                return;
            }
            
            if (_moveCoroutine != null)
            {
                this.StopCoroutine(_moveCoroutine);
            }

            _moveCoroutine = this.StartCoroutine(this.MoveInternal(pathIndex, isCompletion));
        }
        
        private System.Collections.IEnumerator MoveInternal(int pathIndex, bool isCompletion)
        {
            if (!this.TryGetPathInfo(pathIndex, out var pathInfo))
            {
                yield break;
            }
            
            // Nodes before the index from GetNearestNodeIndex are skipped, so a reversed move
            // starts from that node rather than from the path's first node.
            var index = _floatingStoneMover.GetNearestNodeIndex(pathInfo);
            var nodes = pathInfo.Nodes.Skip(index);
            
            // The circle is held for forward and completion moves and released only after a return
            // or completion move finishes, so it stays active between a forward move and its
            // return.
            if (pathIndex == START_TO_END_PATH_INDEX || isCompletion)
            {
                yield return _floatingStone.ActivateCircleManually(SIGNAL_RECEIVER_NAME);
            }

            yield return _floatingStoneMover.Move(
                nodes, 
                pathInfo.EntranceDirection, 
                pathInfo.FloatingStoneSwitch, 
                pathInfo.OnMoveToPathBegin, 
                pathInfo.OnMoveToPathComplete
                );
            
            if (pathIndex == END_TO_START_PATH_INDEX || isCompletion)
            {
                // This line is not reached if the coroutine is stopped during the move.
                _floatingStone.RequestDeactivateCircleManually(SIGNAL_RECEIVER_NAME);
            }
        }
        
        private bool TryGetPathInfo(int pathIndex, out FloatingStonePath pathInfo)
        {
            pathInfo = _floatingStoneMover.GetPathInfo(pathIndex);
            
            // A missing path is logged and reported as failure, and every caller then stops
            // without moving the stone.
            if (pathInfo == null)
            {
                Debug.LogError($"[{nameof(FloatingStoneSignalReceiver)}] 경로를 찾지 못하여 이동하지 못하였습니다.", this);
                return false;
            }

            return true;
        }
    }
}
