/*
 * Moves a transform by direction × speed × frame time, capped per call, as a command. Both
 * constructors clamp the speed. The Rigidbody2D overload uses the body only to find its transform,
 * and Execute moves that transform directly.
 */
using UnityEngine;

namespace TalviNex
{
    public struct MoveCommand : ICommand
    {
        private static float _maxSpeed = 100;
        private static float _maxMovementMagnitude = 0.6f;
        
        private Transform _transform;
        private Rigidbody2D _rigidbody2D;
        private Vector2 _moveDirection;
        private float _speed;

        public MoveCommand(Rigidbody2D rigidbody2D, Vector2 moveDirection, float speed)
        {
            _transform = rigidbody2D.transform;
            
            _rigidbody2D = rigidbody2D;
            _moveDirection = moveDirection;
            // Negative speeds become 0 and speeds above 100 become 100.
            _speed = Mathf.Clamp(speed, 0, _maxSpeed);
        }

        public MoveCommand(Transform transform, Vector2 moveDirection, float speed)
        {
            _transform = transform;

            _rigidbody2D = null;
            _moveDirection = moveDirection;
            _speed = Mathf.Clamp(speed, 0, _maxSpeed);
        }

        public void Execute()
        {
            // Each step is capped at 0.6 units, e.g. unit direction at speed 100 with deltaTime
            // 0.02 gives 2 units, clamped to 0.6; Translate moves in the transform's local space
            // by default.
            Vector3 moveAmount = Vector2.ClampMagnitude(_moveDirection * (_speed * UnityEngine.Time.deltaTime), _maxMovementMagnitude);
            
            _transform.Translate(moveAmount);
        }
    }
}
