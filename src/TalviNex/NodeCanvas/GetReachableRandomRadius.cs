/*
 * Picks a random point around the agent, at a distance between MinimumRadius and MaximumRadius,
 * that a ray on the Obstacle layer reaches without a hit. Up to RandomTestCount directions are
 * tried, and the first clear one is saved and the action succeeds. If none is clear, or the count
 * is zero or less, the agent's own position is saved and the action fails.
 */
using TalviNex.Layered2DSystem;
using NodeCanvas.Framework;
using UnityEngine;

namespace TalviNex.NodeCanvas {
    public class GetReachableRandomRadius : ActionTask<Transform> {
        public BBParameter<float> MinimumRadius;
        public BBParameter<float> MaximumRadius;
        public BBParameter<Vector3> SaveAs;
        public int RandomTestCount = 10;

        protected override void OnExecute() {
            Vector3 startPosition = agent.position;
            ContactFilter2D filter2D = new ContactFilter2D { useLayerMask = true, layerMask = 1 << LayerMask.NameToLayer("Obstacle") };

            for (int i = RandomTestCount; i > 0; i--) {
                float angle = Random.value * Mathf.PI * 2;
                // Example: Minimum 1, Maximum 3 and a random value of 0.5 give a radius of 2.
                float radius = MinimumRadius.value + Random.value * (MaximumRadius.value - MinimumRadius.value);
                Vector3 dir = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle));

                // The ray starts one contact offset out from the agent and is shortened by that
                // same amount, so its far end still lies exactly at the chosen radius.
                RaycastHit2D hit = Layered2DPhysics.Raycast(startPosition.z, startPosition + dir * Physics2D.defaultContactOffset, dir, filter2D, radius - Physics2D.defaultContactOffset);
                // Red rays hit an obstacle and green ones are clear. Each one shows for half a
                // second.
                Debug.DrawRay(startPosition, dir * radius, hit ? Color.red : Color.green, 0.5f);
                if (!hit) {
                    SaveAs.value = startPosition + dir * radius;
                    EndAction(true);
                    return;
                }
            }

            SaveAs.value = startPosition;
            EndAction(false);
        }
    }
}
