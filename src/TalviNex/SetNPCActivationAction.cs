/*
 * Activates or deactivates an NPC by name through NPCActivator, reusing ActivationSetter's State
 * enum to choose the direction.
 */
using System;
using NaughtyAttributes;
using UnityEngine;
using GameplayIngredients.Actions;

namespace TalviNex
{
    public class SetNPCActivationAction : ActionBase
    {
        [InfoBox("NPC_까지 입력하세요")]
        public string NPCNameToFind;
        
        public ActivationSetter.State State;
        public override void Execute(GameObject instigator = null)
        {
            switch (State)
            {
                case ActivationSetter.State.Activate:
                NPCActivator.Activate(NPCNameToFind);
                break;
                case ActivationSetter.State.Deactivate:
                NPCActivator.Deactivate(NPCNameToFind);
                break;
                default:
                // Any State value outside the two known ones throws.
                throw new ArgumentOutOfRangeException();
            }
        }
        
    }
}
