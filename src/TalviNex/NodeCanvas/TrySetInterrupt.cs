/*
 * Condition task that reports whether PriorityInterruptInteraction.CanSetInterrupt allows an
 * interrupt for the fixed argument 0.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.UI;
using UnityEngine;
using UnityEngine.InputSystem.UI;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Input")]
    public class TrySetInterrupt : ConditionTask
    {
        protected override bool OnCheck()
        {
            return PriorityInterruptInteraction.CanSetInterrupt(0);
        }
    }
}
