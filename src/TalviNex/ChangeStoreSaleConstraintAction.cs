/*
 * This action is marked obsolete. It gets the StoreUIController from the DefaultUI root UI and
 * looks up the chosen actor in the Dialogue System master database. If that actor has a store
 * merchant object, it applies the serialized item categories as that merchant's constraint.
 */
using System;
using GameplayIngredients;
using GameplayIngredients.Actions;
using Opsive.UltimateInventorySystem.Core;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace TalviNex
{
    [Obsolete("지금은 쓰지 맙시다.")]
    public class ChangeStoreSaleConstraintAction : ActionBase
    {
        [SerializeField, ActorPopup(false)]
        private string _actorName;
        [SerializeField]
        private ItemCategory[] _constraintCategories;

        public override void Execute(GameObject instigator = null)
        {
            // The store UI is fetched before the database check, so this lookup runs even when the
            // method returns right after it.
            StoreUIController storeUI = UIManager.GetRootUI("DefaultUI").GetUIController<StoreUIController>();
            if (DialogueManager.masterDatabase == null)
                return;
            
            var actor = DialogueManager.masterDatabase.GetActor(_actorName);
            // If the actor is not found or has no merchant object, nothing changes.
            if (actor != null && storeUI.TryGetStoreMerchantObject(actor, out var storeMerchantObject))
            {
                storeMerchantObject.SetConstraint(_constraintCategories);
            }
        }
    }
}
