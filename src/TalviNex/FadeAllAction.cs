/*
 * When triggered, this passes the assigned SpriteRenderers, EndValue and Duration to the FadeAll
 * extension method. Both numbers default to 1.
 */
using GameplayIngredients.Actions;
using UnityEngine;

namespace TalviNex
{
    public class FadeAllAction : ActionBase
    {
        public float EndValue = 1;
        public float Duration = 1;
        public SpriteRenderer[] SpriteRenderers;

        public override void Execute(GameObject instigator = null)
        {
            SpriteRenderers.FadeAll(EndValue, Duration);
        }
    }
}
