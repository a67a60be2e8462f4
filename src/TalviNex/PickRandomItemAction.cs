/*
 * Opens a random box item after checking that the player's main collection has an empty stack. It
 * looks up the box's RandomItemPoolID attribute in the RandomBoxItemPoolTable, draws a random
 * ItemDefinition and shows it in a RandomItemBoxPopup, then logs the use and removes one box.
 * Props and recipes get a popup carrying a prop's sub-category and thumbnail, resolved through
 * PropDatabase, while other categories show only the icon. Each early return in the invoke path
 * comes before the removal, so it leaves the box in the inventory.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.ItemActions;
using TalviNex.Core.CollectiblesCraftingSystem;
using TalviNex.Core.ContentDatabase;
using TalviNex.GridBuildingSystem;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Serialization;

namespace TalviNex
{
    public class PickRandomItemAction : ItemAction
    {
        /// <summary>
        /// Popup prefab passed to every RandomItemBoxPopup.Show call.
        /// </summary>
        [SerializeField]
        private RandomItemBoxPopup _randomItemBoxPopup;

        /// <summary>
        /// Fetched from ContentDatabaseHandler on the first invoke and reused afterwards.
        /// </summary>
        private RandomBoxItemPoolTable _randomBoxItemPoolTable;
        /// <summary>
        /// Reassigned from ContentDatabaseHandler on each recipe result rather than cached.
        /// </summary>
        private CollectiblesCraftingRecipeDataTableAsset _collectiblesCraftingRecipeDataTable;

        /// <summary>
        /// Compared with the drawn definition's Category.ID to choose which popup to show.
        /// </summary>
        private const uint PROP_ITEM_CATEGORY_ID = 3370104515;
        private const uint RECIPE_ITEM_CATEGORY_ID = 1563256356;

        public PickRandomItemAction()
        {
            m_Name = "PickRandomItem";
        }

        protected override bool CanInvokeInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            return true;
        }

        protected override void InvokeActionInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            Initialize(false);

            // 인벤토리에 빈 칸이 없을 경우
            if (!InventoryUtility.HasEmptyStack(InventoryUtility.PlayerInventory.MainItemCollection))
            {
                // The notice is resolved from the UI table, and nothing is drawn or removed.
                LocalizedString msg = new LocalizedString("UI", "SM_NotEnoughSlot");
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.Urgent, new SystemMessageFormat(msg.GetLocalizedString()));
                return;
            }

            if (_randomBoxItemPoolTable == null)
                _randomBoxItemPoolTable = ContentDatabaseHandler.GetTable<RandomBoxItemPoolTable>();

            InventoryUIController inventoryUIController = UIManager.GetRootUI("DefaultUI").GetUIController<InventoryUIController>();

            // Narrowed to one so the final RemoveItem takes a single box.
            itemInfo = (1, itemInfo);
            
            inventoryUIController.Refresh();
            inventoryUIController.Cancel();

            // 뽑기
            if (!itemInfo.Item.ItemDefinition.TryGetAttributeValue(ContentDatabaseKeys.ItemDefinition.RandomItemPoolID, out string droptableID, true))
                Debug.LogError("[PickRandomItemAction] " + itemInfo.Item.name + " 의 ItemDefinition에 " + ContentDatabaseKeys.ItemDefinition.RandomItemPoolID + " 어트리뷰트가 존재하지 않습니다.");
            // A missing pool logs and returns, leaving the box unconsumed.
            if (!_randomBoxItemPoolTable.TryFindRandomBoxItemPool(droptableID, out RandomBoxItemPool dropTable))
            {
                Debug.LogError("[PickRandomItemAction] " + droptableID + " 와 같은 ID를 가진 RandomBoxItemPool이 존재하지 않습니다.");
                return;
            }

            ItemDefinition item = dropTable.GetRandomItem();
            // The drawn item's weight group is handed to the popup; if none matches, the action
            // returns without removing the box.
            if (!dropTable.TryGetWeightGroup(item, out RandomBoxItemPool.WeightGroup groupData))
                return;

            Sprite itemIcon = InventoryPredefinedRule.Default.GetItemIcon(item);
            if (item.Category.ID == PROP_ITEM_CATEGORY_ID)
                ShowPropItemResultPopup(item, groupData, itemIcon);
            else if (item.Category.ID == RECIPE_ITEM_CATEGORY_ID)
            {
                if (CollectiblesCraftingSystemManager.TryGetRecipeDataByRecipeItemDefinition(item, out CollectiblesCraftingRecipeData recipeData, false))
                {
                    // Requires recipe data whose Output is set; otherwise no popup is shown, but
                    // the box is still logged and removed.
                    if (recipeData?.Output)
                        ShowRecipeItemResultPopup(item, groupData, itemIcon);
                }
            }
            else // 그 외에는 스프라이트만 표시한다.
                RandomItemBoxPopup.Show(true, item, groupData, itemIcon, false, null, default(ThumbnailData), _randomItemBoxPopup);
            
            if (itemInfo.Item != null)
                LogManager.Write(new Log_UseItem(itemInfo.Item.name, itemInfo.Item.Category.name));

            // Removal happens last, after the popup is shown and the use is logged.
            itemInfo.ItemCollection?.RemoveItem(itemInfo);
        }

        private void ShowPropItemResultPopup(ItemDefinition itemDefinition, RandomBoxItemPool.WeightGroup groupData, Sprite itemIcon)
        {
            // Without a PropID attribute or a known prop, no popup appears.
            if (itemDefinition.TryGetAttributeValue("PropID", out string propID, true))
            {
                if (!PropDatabase.TryGet(propID, out IGridBuildingAsset propData))
                    return;

                RandomItemBoxPopup.Show(true, itemDefinition, groupData, itemIcon, true, propData.SubCategoryGUID, propData.ThumbnailData, _randomItemBoxPopup);
            }
        }
        
        private void ShowRecipeItemResultPopup(ItemDefinition itemDefinition, RandomBoxItemPool.WeightGroup groupData, Sprite itemIcon)
        {
            // Finds the recipe whose recipe item is this definition, then shows the thumbnail of
            // the prop its Output unlocks, alongside the recipe item's own definition and icon.
            _collectiblesCraftingRecipeDataTable = ContentDatabaseHandler.GetTable<CollectiblesCraftingRecipeDataTableAsset>();
            
            if (!_collectiblesCraftingRecipeDataTable.TryGetRecipeByRecipeItem(itemDefinition, out CollectiblesCraftingRecipeData recipeData))
                return;

            if (recipeData.Output.TryGetAttributeValue("PropID", out string propID, true))
            {
                if (!PropDatabase.TryGet(propID, out IGridBuildingAsset propData))
                    return;

                RandomItemBoxPopup.Show(true, itemDefinition, groupData, itemIcon, true, propData.SubCategoryGUID, propData.ThumbnailData, _randomItemBoxPopup);
            }
        }
    }
}
