/*
 * Action that asks the Holdable agent for the current stage's fatigue usage for a given total, and
 * stores that result in a blackboard variable.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex;
using static TalviNex.Tool;
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex
{
    public class GetCurrentStageFatigueUsage : ActionTask<Holdable>
    {
        public BBParameter<int> TotalFatigueUsage;

        public BBParameter<float> CurrentStageFatigueUsage;

        protected override void OnExecute()
        {
            int fatigueUsage = agent.GetCurrentStageFatigueUsage(TotalFatigueUsage.value);
            // The int result widens implicitly to the float parameter.
            CurrentStageFatigueUsage.SetValue(fatigueUsage);
            EndAction();
        }
    }
}
