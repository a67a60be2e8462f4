/*
 * Condition task that asks GameLevel.IsSameGameLevel whether the agent's scene name belongs to the
 * same level as a given region name.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Input")]
    public class IsSameRegion : ConditionTask
    {
        public BBParameter<string> TargetRegion;

        protected override string info =>
            $"{agent?.gameObject}와 {TargetRegion.ShowMostUsefulBBParameterInfo()}이 같은 Region에 있는지 검사합니다";

        protected override bool OnCheck()
        {
            // Delegates to the static helper so other code can run the same test without a task
            // instance.
            return IsItSameRegion(agent.gameObject, TargetRegion.value);
        }

        public static bool IsItSameRegion(GameObject gameObject, string targetRegion)
        {
            // The region name is passed through unchanged, and only the object's scene name is
            // read.
            string currentRegion = targetRegion;
            return GameLevel.IsSameGameLevel(gameObject.scene.name, currentRegion);
        }
    }
}
