/*
 * Picks the target closest to a point by a linear scan, skipping null entries. Only a strictly
 * smaller distance replaces the best, so ties keep the earlier target. A null array or all-null
 * entries give null.
 */
using UnityEngine;

namespace TalviNex.Utility.Selector
{
    /// <summary>
    /// The adjusting spot of this object nearest to the one measuring (the player).
    /// </summary>
    public class NearestAdjustingTargetSelector : NearestSelector<AdjustingTarget>
    {
        public override AdjustingTarget SelectNearst(AdjustingTarget[] targets, Vector3 chooseTargetsFrom, bool using2D)
        {
            AdjustingTarget result = null;
            float closestDistance = float.MaxValue;
            if (targets == null)
                return null;

            foreach (var target in targets)
            {
                if (target == null)
                    continue;

                // In 2D mode both points are converted to Vector2, dropping z, so a difference in
                // depth doesn't count.
                float distance = using2D
                    ? Vector2.Distance(target.Position, chooseTargetsFrom)
                    : Vector3.Distance(target.Position, chooseTargetsFrom);
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    result = target;
                }
            }

            return result;
        }
    }
}
