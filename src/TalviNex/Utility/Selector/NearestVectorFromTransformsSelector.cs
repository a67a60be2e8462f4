/*
 * Returns the array point closest to a given position, measuring either in the XY plane or in full
 * 3D.
 */
using UnityEngine;

namespace TalviNex.Utility.Selector
{
    public class NearestVectorFromTransformsSelector : NearestSelector<Vector3>
    {
        public override Vector3 SelectNearst(Vector3[] targets, Vector3 chooseTargetsFrom, bool using2D)
        {
            Vector3 result = Vector3.zero;
            // Starting at MaxValue lets the first finite distance replace it; an empty array
            // returns Vector3.zero.
            float closestDistance = float.MaxValue;

            foreach (Vector3 vector in targets)
            {
                float distance;
                // 2차원 거리 계산
                if (using2D)
                {
                    // Converting both points to Vector2 drops z, so (0,0,9) and (0,0,0) count as
                    // distance 0 apart.
                    distance = Vector2.Distance(vector, chooseTargetsFrom);
                }
                // 3차원 거리 계산
                else
                {
                    distance = Vector3.Distance(vector, chooseTargetsFrom);
                }

                // Strict less-than keeps the earlier target when two are equally close.
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    result = vector;
                }
            }
            return result;
        }
    } 


}
