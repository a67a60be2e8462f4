/*
 * Wraps four NodeCanvas blackboard variables (key, current, max, recover efficiency) as an
 * IManageable whose value can be raised or lowered within 0 to max. Reads go straight through to
 * the variables, so changes made on the blackboard are seen at once. One instance can be shared
 * globally through the static Context property. Recover writes the clamped value back to the
 * blackboard and raises change and completion events.
 */
using NodeCanvas.Framework;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    /// <summary>
    /// 관리 가능한 블랙 보드 변수 Context 클래스
    /// </summary>
    public class ManageableBBVariablesContext : IManageable
    {
        /// <summary>
        /// Holds the single globally shared instance; only the Context setter assigns it.
        /// </summary>
        private static ManageableBBVariablesContext _context;

        private Variable<string> _key;
        private Variable<float> _currentValue;
        private Variable<float> _maxValue;
        private Variable<float> _recoverEfficiency;

        /// <summary>
        /// 블랙보드 Context
        /// </summary>
        public static ManageableBBVariablesContext Context
        {
            get
            {
                // A missing context is logged as an error, but null is still returned, so callers
                // must handle null themselves.
                if (_context == null)
                {
                    Debug.LogError("[대화] ManageableBBVariablesContext의 Context이 설정되지 않았습니다.");
                }

                return _context;
            }
            set { _context = value; }
        }

        /// <summary>
        /// 관리 가능 Context 객체 생성자
        /// </summary>
        /// <param name="keyVariable">키 변수</param>
        /// <param name="currentValueVariable">현재값 변수</param>
        /// <param name="maxValueVariable">최대값 변수</param>
        /// <param name="recoverEfficiencyVariable">회복 효율 변수</param>
        public ManageableBBVariablesContext
        (
            Variable<string> keyVariable,
            Variable<float> currentValueVariable,
            Variable<float> maxValueVariable,
            Variable<float> recoverEfficiencyVariable
        )
        {
            _key = keyVariable;
            _currentValue = currentValueVariable;
            _maxValue = maxValueVariable;
            _recoverEfficiency = recoverEfficiencyVariable;
        }

        /// <summary>
        /// Recover efficiency is not part of this check.
        /// </summary>
        public bool IsAvailable => _key != null && _currentValue != null && _maxValue != null;
        public string Key => _key.value;
        public float CurrentValue => _currentValue.value;
        public float MaxValue => _maxValue.value;
        public float RecoverEfficiency => _recoverEfficiency.value;

        public event UnityAction OnRecoveryCompleted;
        public event UnityAction<IManageable> OnCurrentValueChanged;
        
        /// <summary>
        /// Example: current 8, max 10, value 5 gives 13, which is clamped to 10. A negative value
        /// lowers the current value but never below 0.
        /// </summary>
        public void Recover(float value)
        {
            float previousValue = CurrentValue;
            _currentValue.value = Mathf.Clamp(CurrentValue + value, 0f, MaxValue);
            // This fires on every call, even when clamping leaves the value unchanged.
            OnCurrentValueChanged?.Invoke(this);
            // Completion fires only when the value crosses into full, so a call made while already
            // at max does not raise it again.
            if (previousValue < MaxValue && CurrentValue >= MaxValue)
            {
                OnRecoveryCompleted?.Invoke();
            }
        }
    }
}
