 using System.Linq;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Puzzles.StarSeaCave
{
    /// <summary>
    /// <see cref="FloatingStoneSwitch"/> 상호작용을 통해 <see cref="FloatingStone"/>을 이동시키는 컴포넌트입니다.
    /// </summary>
    public class FloatingStoneRemoteMover : MonoBehaviour
    {
        private const string NAMEOF_FLOATING_STONE_REMOTE_MOVER = nameof(FloatingStoneRemoteMover);

        private enum Mode
        {
            [InspectorName("시작에서 끝으로")]
            StartToEnd,
            [InspectorName("시작과 끝을 반복")]
            Loop
        }
        
        #region Serialized Fields

        [SerializeField, Label("이동 방식")]
        private Mode _mode;
        [SerializeField, Label("위치 초기화 사용")]
        private bool _useResetPosition;
        [SerializeField, Label("기본 부유석 스위치")]
        private FloatingStoneSwitch _defaultFloatingStoneSwitch;
        [SerializeField, Label("자식 부유석 스위치 목록"), ReadOnly]
        private FloatingStoneSwitch[] _floatingStoneSwitches;

        #endregion

        private readonly WaitForFixedUpdate _waitForFixedUpdate = new WaitForFixedUpdate();
        private FloatingStone[] _floatingStones;
        private FloatingStoneSwitch _recentFloatingStoneSwitch;

        private Coroutine _moveCoroutine;
        private Coroutine _waitForResetCoroutine;

        private bool _isNextTargetStart;
        
        private bool _hasPlayer;

        private bool _isResetInProgress;

        private bool _alreadyMoveStartedByAttach;

        #if UNITY_EDITOR
        private void OnValidate()
        {
            this.FindFloatingStoneSwitches();
        }
        
        [Button("부유석 스위치들 찾기")]
        private void FindFloatingStoneSwitches()
        {
            _floatingStoneSwitches = this.GetComponentsInChildren<FloatingStoneSwitch>(includeInactive: true);
        }
        #endif

        private void OnEnable()
        {
            foreach (var floatingStoneSwitch in _floatingStoneSwitches)
            {
                floatingStoneSwitch.OnActivate += this.FloatingStoneSwitch_OnActivate;
            }

            _floatingStones = _floatingStoneSwitches
                .SelectMany(x => x.Routes)
                .Select(x => x.FloatingStone)
                .Distinct()
                .ToArray();

            foreach (var floatingStone in _floatingStones)
            {
                floatingStone.OnPlayerAttached += this.MoveWhenPlayerAttached;
                floatingStone.OnPlayerExit += this.FloatingStone_OnPlayerExit;
                floatingStone.OnTurnOnByManaFlameComplete += this.MoveWhenPlayerAttached;
                floatingStone.OnPlayerDetached += this.ResetMoveFlag;
            }
        }
        
        private void OnDisable()
        {
            foreach (var floatingStoneSwitch in _floatingStoneSwitches)
            {
                floatingStoneSwitch.OnActivate -= this.FloatingStoneSwitch_OnActivate;
            }
            
            foreach (var floatingStone in _floatingStones)
            {
                floatingStone.OnPlayerAttached -= this.MoveWhenPlayerAttached;
                floatingStone.OnPlayerExit -= this.FloatingStone_OnPlayerExit;
                floatingStone.OnTurnOnByManaFlameComplete -= this.MoveWhenPlayerAttached;
                floatingStone.OnPlayerDetached -= this.ResetMoveFlag;
            }

            if (_moveCoroutine != null)
            {
                this.StopCoroutine(_moveCoroutine); 
                _moveCoroutine = null;
            }

            if (_waitForResetCoroutine != null)
            {
                this.StopCoroutine(_waitForResetCoroutine);
                _waitForResetCoroutine = null;
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (!this.IsValidCollider(other))
            {
                return;
            }
            
            if (_waitForResetCoroutine != null)
            {
                this.StopCoroutine(_waitForResetCoroutine);
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (!this.IsValidCollider(other))
            {
                return;
            }
            
            if (_useResetPosition)
            {
                _waitForResetCoroutine = this.StartCoroutine(this.WaitForReset());
            }
        }
        
        private System.Collections.IEnumerator WaitForReset()
        {
            while (_hasPlayer)
            {
                yield return _waitForFixedUpdate;
            }

            if (_recentFloatingStoneSwitch)
            {
                yield return this.MoveToReset(_recentFloatingStoneSwitch);
            }
        }

        private void MoveWhenPlayerAttached(FloatingStone floatingStone, Collider2D a)
        {
            if (!this.UseDefaultFloatingStoneSwitchIfNull())
            {
                return;
            }
            
            _hasPlayer = true;
            
            if (floatingStone.HasManaFlame)
            {
                this.MoveWhenPlayerAttached();
            }
        }

        private void MoveWhenPlayerAttached(FloatingStone a)
        {
            if (!this.UseDefaultFloatingStoneSwitchIfNull())
            {
                return;
            }
            
            if (_hasPlayer)
            {
                this.MoveWhenPlayerAttached();
            }
        }

        private bool UseDefaultFloatingStoneSwitchIfNull()
        {
            if (!_recentFloatingStoneSwitch)
            {
                if (_defaultFloatingStoneSwitch)
                {
                    _recentFloatingStoneSwitch = _defaultFloatingStoneSwitch;
                }
                else
                {
                    Debug.LogError($"[{nameof(FloatingStoneRemoteMover)}] 기본 부유석 스위치가 비어있습니다.", this);
                    return false;
                }
            }

            return true;
        }

        private void MoveWhenPlayerAttached()
        {
            if (_alreadyMoveStartedByAttach)
            {
                return;
            }

            _alreadyMoveStartedByAttach = true;
            
            if (_moveCoroutine != null)
            {
                this.StopCoroutine(_moveCoroutine);
            }
            
            switch (_mode)
            {
                case Mode.StartToEnd:
                    _moveCoroutine = this.StartCoroutine(this.WaitForFixedUpdateAndMove(_recentFloatingStoneSwitch));
                    break;
                case Mode.Loop:
                    Debug.LogError(
                        $"[{nameof(FloatingStoneRemoteMover)}] 시작과 끝을 반복하는 이동 방식에서는 탑승에 대한 동작이 고려되지 않았습니다.", this);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        private void ResetMoveFlag(FloatingStone a, Collider2D __)
        {
            _alreadyMoveStartedByAttach = false;
        }
        
        private System.Collections.IEnumerator WaitForFixedUpdateAndMove(FloatingStoneSwitch currentFloatingStoneSwitch)
        {
            foreach (var route in currentFloatingStoneSwitch.Routes)
            {
                yield return route.ActivateCircleManually();
            }

            yield return _waitForFixedUpdate;

            if (_hasPlayer)
            {
                foreach (var floatingStoneSwitch in _floatingStoneSwitches)
                {
                    floatingStoneSwitch.Deactivate();
                }

                if (_isNextTargetStart)
                {
                    yield return this.MoveToStart(currentFloatingStoneSwitch);
                }
                else
                {
                    yield return this.MoveToEnd(currentFloatingStoneSwitch);
                }   
            }
        }

        private void FloatingStone_OnPlayerExit(FloatingStone a, Collider2D __)
        {
            _hasPlayer = false;
            
            if (_moveCoroutine != null)
            {
                this.StopCoroutine(_moveCoroutine);
            }

            if (!_recentFloatingStoneSwitch)
            {
                return;
            }

            foreach (var route in _recentFloatingStoneSwitch.Routes)
            {
                route.RequestDeactivateCircleManually();
            }
        }
        
        private void FloatingStoneSwitch_OnActivate(FloatingStoneSwitch targetFloatingStoneSwitch)
        {
            foreach (var floatingStoneSwitch in _floatingStoneSwitches)
            {
                floatingStoneSwitch.Deactivate(); 
            }
            
            _recentFloatingStoneSwitch = targetFloatingStoneSwitch;

            if (_moveCoroutine != null)
            {
                this.StopCoroutine(_moveCoroutine);
            }  
            
            _moveCoroutine = _mode switch
            {
                Mode.StartToEnd => this.StartCoroutine(this.MoveToStart(targetFloatingStoneSwitch)),
                Mode.Loop => this.StartCoroutine(this.MoveLoop()),
                _ => _moveCoroutine
            };
        }

        private System.Collections.IEnumerator MoveToStart(FloatingStoneSwitch targetFloatingStoneSwitch)
        {
            _isNextTargetStart = false;

            foreach (var route in targetFloatingStoneSwitch.Routes)
            {
                route.MoveToStart();
            }

            foreach (var route in targetFloatingStoneSwitch.Routes)
            {
                yield return route.WaitForMove();
            }
        }

        private System.Collections.IEnumerator MoveToEnd(FloatingStoneSwitch targetFloatingStoneSwitch)
        {
            _isNextTargetStart = true;
            
            foreach (var route in targetFloatingStoneSwitch.Routes)
            {
                route.MoveToEnd();
            }

            foreach (var route in targetFloatingStoneSwitch.Routes)
            {
                yield return route.WaitForMove();
            }
        }

        private System.Collections.IEnumerator MoveToReset(FloatingStoneSwitch targetFloatingStoneSwitch)
        {
            foreach (var floatingStoneSwitch in _floatingStoneSwitches)
            {
                floatingStoneSwitch.Deactivate();
            }
            
            _isNextTargetStart = false;
            
            foreach (var route in targetFloatingStoneSwitch.Routes)
            {
                route.RequestDeactivateCircleManually();
                route.MoveToReset(targetFloatingStoneSwitch);
            }

            foreach (var route in targetFloatingStoneSwitch.Routes)
            {
                yield return route.WaitForMove();
            }
        }

        private System.Collections.IEnumerator MoveLoop()
        {
            var currentFloatingStoneSwitch = _recentFloatingStoneSwitch;
            
            this.StartCoroutine(this.WaitForFloatingStoneSwitchPressedAndResetPosition(currentFloatingStoneSwitch));
            
            var routes = currentFloatingStoneSwitch.Routes;

            foreach (var route in routes)
            {
                yield return route.FloatingStone.ActivateCircleManually(NAMEOF_FLOATING_STONE_REMOTE_MOVER);
            }

            var isTargetStart = true;

            while (true)
            {
                if (isTargetStart)
                {
                    foreach (var route in currentFloatingStoneSwitch.Routes)
                    {
                        route.MoveToStart();
                    }
                }
                else
                {
                    foreach (var route in currentFloatingStoneSwitch.Routes)
                    {
                        route.MoveToEnd();
                    }
                }
                
                routes = currentFloatingStoneSwitch.Routes;

                for (var i = 0; i < routes.Length; i++)
                {
                    var route = routes[i];
                    yield return route.WaitForMove();
                }

                isTargetStart = !isTargetStart;
            }
        }
        
        private System.Collections.IEnumerator WaitForFloatingStoneSwitchPressedAndResetPosition(
            FloatingStoneSwitch currentFloatingStoneSwitch
            )
        {
            while (currentFloatingStoneSwitch && currentFloatingStoneSwitch.IsPressed)
            {
                yield return _waitForFixedUpdate;
            }

            if (currentFloatingStoneSwitch)
            {
                currentFloatingStoneSwitch.Deactivate();
            }

            if (_moveCoroutine != null)
            {
                this.StopCoroutine(_moveCoroutine);
            }

            if (_useResetPosition)
            {
                _moveCoroutine = this.StartCoroutine(this.MoveToReset(currentFloatingStoneSwitch));
                yield return _moveCoroutine;   
            }
            
            foreach (var route in currentFloatingStoneSwitch.Routes)
            {
                route.FloatingStone.RequestDeactivateCircleManually(NAMEOF_FLOATING_STONE_REMOTE_MOVER);
            }
        }

        private bool IsValidCollider(Collider2D other)
        {
            if (other.isTrigger)
            {
                return false;
            }
            
            if (!other.attachedRigidbody || other.attachedRigidbody.gameObject != other.gameObject)
            {
                return false;
            }
            
            if (!other.CompareTag("Player"))
            {
                return false;
            }

            return true;
        }
    }
}
