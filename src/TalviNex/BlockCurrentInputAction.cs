/*
 * Calls GameInputManager.BlockInputActionMap, passing along the names serialized in _exceptions.
 */
using GameplayIngredients.Actions;
using UnityEngine;

namespace TalviNex
{
    public class BlockCurrentInputAction : ActionBase
    {
        [SerializeField]
        private string[] _exceptions;
        
        public override void Execute(GameObject instigator = null)
        {
            GameInputManager.BlockInputActionMap(_exceptions);
        }
    }
}
