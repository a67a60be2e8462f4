/*
 * Tells the StoreUIController of the DefaultUI root UI to refresh every merchant catalog. The
 * serialized stock flag, true by default, is passed along.
 */
using GameplayIngredients;
using GameplayIngredients.Actions;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace TalviNex
{
    public class RefreshStoreAction : ActionBase
    {
        [SerializeField] private bool _refreshStock = true;
        
        public override void Execute(GameObject instigator = null)
        {
            var storeUI = UIManager.GetRootUI("DefaultUI").GetUIController<StoreUIController>();
            storeUI.RefreshAllMerchantCatalogs(_refreshStock);
        }
    }
}
