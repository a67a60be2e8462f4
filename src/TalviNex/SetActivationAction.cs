/*
 * Chooses either the instigator or the assigned Target, then switches that object on or off
 * through a new ActivationSetter.
 */
using NaughtyAttributes;
using UnityEngine;
using GameplayIngredients.Actions;

namespace TalviNex
{
    public class SetActivationAction : ActionBase
    {
        [InfoBox("전달 받은 Instigator에 대해서 상태를 조정합니다.")]
        public bool UseInstigator;

        [InfoBox("Instigator를 사용하지 않는 경우에는 Target을 입력하세요.")]
        public GameObject Target;

        public ActivationSetter.State StateToSet;

        public override void Execute(GameObject instigator = null)
        {
            // When UseInstigator is set, Target is ignored even if the instigator is null.
            GameObject target = (UseInstigator) ? instigator : Target;
            ActivationSetter activationSetter = new ActivationSetter();
            activationSetter.SetStatus(target, StateToSet);
        }
        
    }
}
