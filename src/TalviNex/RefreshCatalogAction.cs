/*
 * Tells the StoreUIController under the DefaultUI root UI to refresh the catalog of the merchant
 * chosen in the actor popup. The _refreshStock flag, which defaults to true, is passed through
 * unchanged.
 */
using GameplayIngredients.Actions;
using GameplayIngredients;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace TalviNex
{
    public class RefreshCatalogAction : ActionBase
    {
        [SerializeField, ActorPopup(false)]
        private string _actorName;
        [SerializeField]
        private bool _refreshStock = true;
        
        public override void Execute(GameObject instigator = null)
        {
            var storeUI = UIManager.GetRootUI("DefaultUI").GetUIController<StoreUIController>();
            storeUI.RefreshMerchantCatalog(_actorName, _refreshStock);
        }
    }
}
