/*
 * Fires one UnityEvent when the Animator's Look X and Look Y float parameters move into a new
 * facing class, out of four cardinal and four diagonal directions. Each Update reads both
 * parameters and classifies them with the static Is predicates. It compares the class with that of
 * the last pair that raised an event. Only a change fires, and only then is the stored pair
 * replaced. The Animator must be assigned through the property before Update runs.
 */
using UnityEngine;

namespace TalviNex.Utility
{
    public class DirectionEvents : MonoBehaviour
    {
        private Animator _animator;

        public Animator Animator
        {
            get => _animator;
            set => _animator = value;
        }

        /// <summary>
        /// Last pair that raised an event. It starts at (0,0), which matches no predicate, so the
        /// first non-zero input always fires.
        /// </summary>
        float _lastX = 0f;
        float _lastY = 0f;

        /// <summary>
        /// Parameter hashes are computed once per instance, avoiding a string lookup each frame.
        /// </summary>
        readonly int _lookXHash = Animator.StringToHash("Look X");
        readonly int _lookYHash = Animator.StringToHash("Look Y");

        public UnityEngine.Events.UnityEvent OnLookingUp = new();
        public UnityEngine.Events.UnityEvent OnLookingRightUp = new();
        public UnityEngine.Events.UnityEvent OnLookingLeftUp = new();
        public UnityEngine.Events.UnityEvent OnLookingLeft = new();
        public UnityEngine.Events.UnityEvent OnLookingRight = new();
        public UnityEngine.Events.UnityEvent OnLookingDown = new();
        public UnityEngine.Events.UnityEvent OnLookingLeftDown = new();
        public UnityEngine.Events.UnityEvent OnLookingRightDown = new();

        public void Update()
        {
            CheckDirection();
        }

        public void CheckDirection()
        {
            var currentX = _animator.GetFloat(_lookXHash);
            var currentY = _animator.GetFloat(_lookYHash);

            // Cardinal tests come first and win over diagonals: (0.05, 1) satisfies both IsUp and
            // IsRightUp, and only OnLookingUp fires. Input matching no class, such as (0,0), fires
            // nothing and keeps the last pair.
            if (IsUp(currentX, currentY) && !IsUp(_lastX, _lastY))
            {
                _lastX = currentX;
                _lastY = currentY;
                OnLookingUp.Invoke();
            }
            else if (IsDown(currentX, currentY) && !IsDown(_lastX, _lastY))
            {
                _lastX = currentX;
                _lastY = currentY;
                OnLookingDown.Invoke();
            }
            else if (IsLeft(currentX, currentY) && !IsLeft(_lastX, _lastY))
            {
                _lastX = currentX;
                _lastY = currentY;
                OnLookingLeft.Invoke();
            }
            else if (IsRight(currentX, currentY) && !IsRight(_lastX, _lastY))
            {
                _lastX = currentX;
                _lastY = currentY;
                OnLookingRight.Invoke();
            }
            else if (IsLeftUp(currentX, currentY) && !IsCardinal(currentX, currentY)
                && (!IsLeftUp(_lastX, _lastY) || IsCardinal(_lastX, _lastY)))
            {
                _lastX = currentX;
                _lastY = currentY;
                OnLookingLeftUp.Invoke();
            }
            else if (IsLeftDown(currentX, currentY) && !IsCardinal(currentX, currentY)
                && (!IsLeftDown(_lastX, _lastY) || IsCardinal(_lastX, _lastY)))
            {
                _lastX = currentX;
                _lastY = currentY;
                OnLookingLeftDown.Invoke();
            }
            else if (IsRightUp(currentX, currentY) && !IsCardinal(currentX, currentY)
                && (!IsRightUp(_lastX, _lastY) || IsCardinal(_lastX, _lastY)))
            {
                _lastX = currentX;
                _lastY = currentY;
                OnLookingRightUp.Invoke();
            }
            else if (IsRightDown(currentX, currentY) && !IsCardinal(currentX, currentY)
                && (!IsRightDown(_lastX, _lastY) || IsCardinal(_lastX, _lastY)))
            {
                _lastX = currentX;
                _lastY = currentY;
                OnLookingRightDown.Invoke();
            }
        }

        /// <summary>
        /// Cardinal tests use a ±0.1 band on the cross axis and only the sign on the main axis. So
        /// (0.05, 0.01) is Up, while (0.05, 0) is Right because y = 0 fails both the Up and the
        /// Down test.
        /// </summary>
        public static bool IsUp(float x, float y)
        {
            return x < 0.1 && x > -0.1 && y > 0;
        }

        public static bool IsDown(float x, float y)
        {
            return x < 0.1 && x > -0.1 && y < 0;
        }

        public static bool IsLeft(float x, float y)
        {
            return x < 0 && y < 0.1 && y > -0.1;
        }

        public static bool IsRight(float x, float y)
        {
            return x > 0 && y < 0.1 && y > -0.1;
        }

        /// <summary>
        /// Diagonal tests are plain quadrant checks that overlap the cardinal bands, which is why
        /// CheckDirection excludes cardinal pairs with IsCardinal.
        /// </summary>
        public static bool IsLeftUp(float x, float y)
        {
            return x < 0 && y > 0;
        }

        public static bool IsRightUp(float x, float y)
        {
            return x > 0 && y > 0;
        }

        public static bool IsLeftDown(float x, float y)
        {
            return x < 0 && y < 0;
        }

        public static bool IsRightDown(float x, float y)
        {
            return x > 0 && y < 0;
        }

        private static bool IsCardinal(float x, float y)
        {
            return IsUp(x, y) || IsDown(x, y) || IsLeft(x, y) || IsRight(x, y);
        }
    }
}
