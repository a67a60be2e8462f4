/*
 * An action in the Time callable group that only calls PauseController.ForceResume; it has no
 * fields or checks of its own.
 */
using System;
using GameplayIngredients;
using GameplayIngredients.Actions;
using UnityEngine;

namespace TalviNex
{
    [Callable("Time")]
    [AddComponentMenu("Gameplay Ingredients/System/Force Resume Action")]
    public class ForceResumeAction : ActionBase
    {
        public override void Execute(GameObject instigator = null)
        {
            PauseController.ForceResume();
        }
    }
}
