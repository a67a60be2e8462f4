/*
 * Condition task that compares the agent's current movement input vector with a blackboard
 * Vector2. The input source is looked up once on the agent's GameObject during initialization.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using TalviNex.Input;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Movement")]
    public class CheckMovementInputAmount : ConditionTask<Transform>
    {
        public BBParameter<Vector2> Value;
        
        /// <summary>
        /// Cached IMoveInput from the agent. It stays null if no component implements it.
        /// </summary>
        private IMoveInput _moveInput;

        protected override string info =>
            $"Movement Input == {Value}";

        protected override string OnInit()
        {
            // The lookup runs only once, so later checks reuse the same component.
            if (_moveInput == null)
                _moveInput = agent.GetComponent<IMoveInput>();
            return null;
        }

        protected override void OnEnable()
        {
        }

        protected override void OnDisable()
        {
        }

        protected override bool OnCheck()
        {
            // Unity's Vector2 == tolerates tiny floating-point differences, so near-identical
            // vectors count as equal.
            if (_moveInput.MovementInputAmount == Value.value)
                return true;
            return false;
        }
    }
}
