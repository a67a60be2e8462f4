/*
 * Branches on the instigator's name. An exact, case-sensitive match with _checkName runs _onTrue,
 * and any other name runs _onFalse. Both lists receive the instigator.
 */
using GameplayIngredients;
using GameplayIngredients.Logic;
using UnityEngine;

namespace TalviNex
{
    public class CheckGameObjectNameLogic : LogicBase
    {
        [SerializeField] private string _checkName;

        [SerializeField] private Callable[] _onTrue;
        [SerializeField] private Callable[] _onFalse;
        
        public override void Execute(GameObject instigator = null)
        {
            // A null instigator runs neither list.
            if (instigator == null)
                return;

            if (instigator.name.Equals(_checkName))
            {
                Callable.Call(_onTrue, instigator);
            }
            else
            {
                Callable.Call(_onFalse, instigator);
            }
        }
    }
}
