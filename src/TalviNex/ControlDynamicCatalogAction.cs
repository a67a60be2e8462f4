/*
 * Creates or destroys a merchant's dynamic catalog on the StoreUIController of the DefaultUI root
 * UI. The merchant is identified by the actor name chosen through the Dialogue System actor popup.
 */
using System;
using GameplayIngredients.Actions;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace TalviNex
{
    public class ControlDynamicCatalogAction : ActionBase
    {
        /// <summary>
        /// InspectorName gives each value its display label in the inspector. The switch in Execute
        /// has no default branch, so any other value does nothing.
        /// </summary>
        private enum Action
        {
            [InspectorName("생성")]
            Create,

            [InspectorName("파괴")]
            Destroy
        }

        [SerializeField, ActorPopup(false)]
        private string _actorName;
        [SerializeField]
        private Action _actionType;
        
        public override void Execute(GameObject instigator = null)
        {
            // The controller is looked up again on every Execute rather than cached.
            StoreUIController storeUI = UIManager.GetRootUI("DefaultUI").GetUIController<StoreUIController>();
            
            switch (_actionType)
            {
                case Action.Create:
                storeUI.CreateMerchantDynamicCatalog(_actorName);
                break;
                case Action.Destroy:
                storeUI.DestroyMerchantDynamicCatalog(_actorName);
                break;
            }
        }
    }
}
