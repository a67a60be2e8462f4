/*
 * Shows one recipe ingredient as an icon and a name, both taken from the item definition through
 * the default inventory rule. The icon is sized with the SetPixelNativeSize helper at 16.
 */
#region

using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace TalviNex.UI.BrewingFlowUI.Views
{
    public class BrewingRecipeIngredientUIView : UIView
    {
        [SerializeField]
        private Image _itemIconView;

        [SerializeField]
        private TextMeshProUGUI _itemNameView;

        public void SetContent(ItemDefinition item)
        {
            _itemIconView.sprite = InventoryPredefinedRule.Default.GetItemIcon(item);
            _itemIconView.SetPixelNativeSize(16);

            _itemNameView.text   = InventoryPredefinedRule.Default.GetItemName(item);
        }
    }
}
