/*
 * While enabled, polls a Dialogue System Lua variable every half second and reports it on the
 * first poll and on each change. A report runs OnIdentical if the variable equals _targetValue and
 * OnDifferent otherwise.
 */
using GameplayIngredients;
using GameplayIngredients.Events;
using GameplayIngredients.Variables;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace TalviNex
{
    public class OnCheckBooleanDialogueVariable : EventBase
    {
        [SerializeField] private bool _targetValue = true;

        [SerializeField] [VariablePopup(false)]
        private string _variableName;

        public Callable[] OnIdentical;
        public Callable[] OnDifferent;

        private bool _previousValue;
        private bool _isFirst;
        
        private void Awake()
        {
            _previousValue = false;
            // These are set only in Awake, so disabling and re-enabling the component does not
            // force a new report unless the value changed.
            _isFirst       = true;
        }

        private void OnEnable()
        {
            // The first check runs without delay, and later checks follow every 0.5 seconds until
            // OnDisable cancels them.
            InvokeRepeating(nameof(CheckVariable),0f ,0.5f);
        }

        private void OnDisable()
        {
            CancelInvoke(nameof(CheckVariable));
        }

        private void CheckVariable()
        {
            var variableValue = Lua.Run($"return Variable['{_variableName}']").AsBool;

            // Example: with a previous value of false, a new read of false fires nothing, and a
            // read of true fires exactly once.
            if (!_isFirst && _previousValue == variableValue)
                return;

            // Builds a test such as Variable['x'] == true. bool.ToString gives "True", so it is
            // lowercased to form Lua's literal.
            if (Lua.IsTrue($"Variable['{_variableName}'] == {_targetValue.ToString().ToLower()}"))
            {
                Callable.Call(OnIdentical);
            }
            else
            {
                Callable.Call(OnDifferent);
            }

            _isFirst = false;

            _previousValue = variableValue;
        }
    }
}
