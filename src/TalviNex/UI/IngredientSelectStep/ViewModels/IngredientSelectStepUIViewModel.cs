/*
 * Fills one ingredient row with the item's icon and a localized line that takes the item's name as
 * its only argument. Both are looked up through InventoryPredefinedRule.Default.
 */
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.Core.UVMP;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace TalviNex.UI.IngredientSelectStep.ViewModels
{
    public class IngredientSelectStepUIViewModel : UIViewModel
    {
        [SerializeField] private LocalizedString _itemSelectLocalizeString;
        [SerializeField] private Image _itemIconViewModel;
        [SerializeField] private TextMeshProUGUI _ingredientSelectTextView;

        protected override void BindViews() { }

        protected override void UnbindViews() { }

        public void SetContent(ItemDefinition itemDefinition)
        {
            _itemIconViewModel.sprite = InventoryPredefinedRule.Default.GetItemIcon(itemDefinition);
            
            string itemName = InventoryPredefinedRule.Default.GetItemName(itemDefinition);
            
            // A null name becomes an empty string, so the format still gets its one argument. The
            // argument is set before GetLocalizedString reads it.
            _itemSelectLocalizeString.Arguments = new object[] { itemName ?? "" };
            _ingredientSelectTextView.text = _itemSelectLocalizeString.GetLocalizedString();
        }
    }
}
