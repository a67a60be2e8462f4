/*
 * Calls the FadeAllChildren extension on a Transform, passing the end value, the duration and the
 * FindTag filter.
 */
using GameplayIngredients.Actions;
using UnityEngine;


namespace TalviNex
{
    public class FadeAllChildrenAction : ActionBase
    {
        public float EndValue = 1;
        public float Duration = 1;
        public Transform Transform;
        public string FindTag = string.Empty;

        private void OnValidate()
        {
            // In the editor, an unassigned Transform falls back to this component's own transform.
            if (Transform == default)
                Transform = transform;
        }

        public override void Execute(GameObject instigator = null)
        {
            Transform.FadeAllChildren(EndValue, Duration, FindTag);
        }
    }
}
