/*
 * Base component for bodies on ice: it holds the body, speed and direction, and raises the slip
 * start and stop callbacks when IsSlipping changes. IcyRoadArea calls Create, then the derived
 * BindTarget, then Initialize, and later clears IsSlipping before destroying the component.
 */
using TalviNex.Input;
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using TalviNex.Layered2DSystem;
using TalviNex.Grabbing;

namespace TalviNex.Puzzles.StarSeaCave
{
    public abstract class IcyRoadMoverBase : MonoBehaviour
    {
        private float _speed;
        private bool _isSlipping;

        /// <summary>
        /// Per-step displacement: direction (1,0), speed 5 and fixedDeltaTime 0.02 give (0.1,0).
        /// </summary>
        protected Vector2 _moveDelta => _direction * (_speed * UnityEngine.Time.fixedDeltaTime);

        protected Rigidbody2D _rigidbody;
        protected Vector2 _direction;
        protected Action _slipStarted;
        protected Action _slipStopped;

        public bool IsSlipping
        {
            get => _isSlipping;
            internal set
            {
                // Acts only on a real change, so setting false twice fires the stopped callback
                // once.
                if (_isSlipping == value)
                {
                    return;
                }
                
                _isSlipping = value;

                if (_isSlipping)
                {
                    _slipStarted?.Invoke();
                }
                else
                {
                    _slipStopped?.Invoke();
                }

                // The hook runs after the callbacks, with the new value already stored.
                OnSlippingChanged();
            }
        }

        internal void Initialize(Rigidbody2D attachedBody, float speed)
        {
            _rigidbody = attachedBody;
            _speed = speed;
        }

        protected virtual void OnSlippingChanged()
        {
        }

        /// <summary>
        /// Reuses an existing T on the target or adds one; the callbacks are overwritten on every
        /// call.
        /// </summary>
        public static T Create<T>(GameObject target, Action slipStarted, Action slipStopped) where T : IcyRoadMoverBase
        {
            if (!target.TryGetComponent(out T mover))
            {
                mover = target.AddComponent<T>();
            }

            ((IcyRoadMoverBase)mover)._slipStarted = slipStarted;
            ((IcyRoadMoverBase)mover)._slipStopped = slipStopped;
            
            return mover;
        }
    }
}
