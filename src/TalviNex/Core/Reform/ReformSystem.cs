/*
 * Looks up reform data for an item across every reform table in the content database, decides
 * whether the item can be reformed, then performs the swap in the player's inventory. TryGetColumn
 * finds the item's row. HasVariants and TryGetTarget resolve that row to the source item's row, so
 * a variant and its source share one variation list. TryReform checks reformability, resolves the
 * target's ingredient cost and verifies the stock, and only then removes the ingredient and the
 * item and adds the new one. Tutorial mode and the two effect coroutines are static state that
 * OpenReformUI and TryReform read at call time.
 */
using System;
using System.Collections;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.NewInventory.Contents;
using TalviNex.UI.NewInventory.Shared;
using UnityEngine;

namespace TalviNex.Core.Reform
{
    /// <summary>
    /// Reforming the player's items: recolouring (colour reform tables) and changing a broomstick's type. An item
    /// is reformable when a reform table lists it with other variants; reforming spends the reform type's
    /// ingredient (none in tutorial mode) and swaps the item for the chosen variant.
    /// </summary>
    public static class ReformSystem
    {
        /// <summary>
        /// Keys passed to the root UI's Open: the root UI itself, the bag page used for picking,
        /// and the reform page opened on submit.
        /// </summary>
        private const string ROOT_UI_ID = "DefaultUI";
        private const string INVENTORY_UI_ID = "NewInventory";
        private const string REFORM_UI_ID = "NewDelivery";

        /// <summary>
        /// Effect coroutines handed unchanged to the reform page on each OpenReformUI; they stay
        /// null until set.
        /// </summary>
        private static IEnumerator _colorReformingEffect;
        private static IEnumerator _broomStickReformingEffect;
        /// <summary>
        /// Non-null while tutorial mode is on; IsTutorialMode and IsTutorialItem both read it.
        /// </summary>
        private static ItemDefinition _tutorialItem;

        public static bool IsTutorialMode => _tutorialItem != null;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            // Runs at subsystem registration, before any scene loads, so effects and tutorial mode
            // from an earlier play session do not carry over when the domain is not reloaded.
            _colorReformingEffect = null;
            _broomStickReformingEffect = null;
            _tutorialItem = null;
        }

        public static void SetColorReformingEffect(IEnumerator effect) => _colorReformingEffect = effect;

        public static void SetBroomStickReformingEffect(IEnumerator effect) => _broomStickReformingEffect = effect;

        /// <summary>
        /// Until DisableTutorialMode only the tutorial item can be reformed, and for free.
        /// </summary>
        public static void EnableTutorialMode(ItemDefinition tutorialItem) => _tutorialItem = tutorialItem;

        public static void DisableTutorialMode() => _tutorialItem = null;

        /// <summary>
        /// Returns the first table, in query order, that registers the ID and yields non-null
        /// columns. A table that registers the ID but returns null columns is passed over, so a
        /// later table can still answer.
        /// </summary>
        public static bool TryGetColumn<T>(uint itemDefinitionID, out T columns, out ReformDataTableBase<T> table)
            where T : ReformDataColumns
        {
            foreach (var candidate in ContentDatabaseHandler.QueryTable<ReformDataTableBase<T>>())
            {
                if (candidate == null || !candidate.IsRegistered(itemDefinitionID))
                    continue;

                columns = candidate.GetColumns(itemDefinitionID);
                if (columns == null)
                    continue;

                table = candidate;
                return true;
            }

            columns = null;
            table = null;
            return false;
        }

        public static bool TryGetColumn<T>(Item item, out T columns, out ReformDataTableBase<T> table)
            where T : ReformDataColumns
        {
            // A missing item or definition fails the same way as an unregistered ID, with both
            // outputs null.
            if (item == null || item.ItemDefinition == null)
            {
                columns = null;
                table = null;
                return false;
            }

            return TryGetColumn(item.ItemDefinition.ID, out columns, out table);
        }

        public static bool IsReformableItem(Item item, ReformType reformType)
        {
            if (item == null || item.ItemDefinition == null)
                return false;

            // In tutorial mode every other item is refused before any table is consulted.
            if (IsTutorialMode && !IsTutorialItem(item.ItemDefinition))
                return false;

            // Reform types without a case here are never reformable.
            return reformType switch
            {
                ReformType.Color => HasVariants<ColorReformDataColumns>(item),
                ReformType.BroomstickType => HasVariants<BroomstickTypeReformDataColumns>(item),
                _ => false,
            };
        }

        public static bool IsColorReformableItem(Item item) => IsReformableItem(item, ReformType.Color);

        /// <summary>
        /// True when any value of ReformType passes; each value repeats the tutorial check and the
        /// table lookups.
        /// </summary>
        public static bool IsReformableItem(Item item) =>
            Enum.GetValues(typeof(ReformType)).Cast<ReformType>().Any(type => IsReformableItem(item, type));

        /// <summary>
        /// Swaps one of the item for the variant with that key, spending the reform ingredient. Reformed is the new
        /// item; null (and false) when the item or variant is unknown or the ingredient is lacking.
        /// </summary>
        public static bool TryReform(ReformType reformType, ItemInfo itemInfo, uint variationKey, out ItemInfo? reformedItemInfo)
        {
            reformedItemInfo = null;
            var item = itemInfo.Item;
            // For this item this also means the source row exists and has a non-empty variation
            // list, which TryGetTarget relies on.
            if (!IsReformableItem(item, reformType))
                return false;

            int requiredAmount;
            switch (reformType)
            {
                case ReformType.Color:
                    if (!TryGetTarget<ColorReformDataColumns>(item, variationKey, out requiredAmount))
                        return false;
                    break;
                case ReformType.BroomstickType:
                    if (!TryGetTarget<BroomstickTypeReformDataColumns>(item, variationKey, out requiredAmount))
                        return false;
                    break;
                default:
                    return false;
            }

            // The variation key is used directly as an item definition ID.
            var variationDefinition = InventorySystemManager.GetItemDefinition(variationKey);
            if (variationDefinition == null)
                return false;

            var inventory = InventoryUtility.PlayerInventory;
            if (inventory == null)
                return false;

            ItemDefinition ingredient = null;
            // The ingredient is skipped in tutorial mode or when the cost is zero or less.
            // Otherwise a missing settings table, a missing ingredient or short stock fails before
            // anything is removed. Example: a cost of 3 with 2 in the bag returns false and the
            // bag is untouched.
            if (!IsTutorialMode && requiredAmount > 0)
            {
                var settings = ContentDatabaseHandler.GetTable<ReformTypeSettingsDataTableAsset>();
                if (settings == null || !settings.TryGetIngredient(reformType, out ingredient) || ingredient == null)
                    return false;

                if (InventoryUtility.GetItemCount(inventory, ingredient) < requiredAmount)
                    return false;
            }

            // ingredient stays null whenever the check above was skipped, so nothing is spent in
            // those cases.
            if (ingredient != null)
                InventoryUtility.RemoveItem(inventory, new ItemInfo(InventorySystemManager.CreateItem(ingredient), requiredAmount));

            // Removes one unit, naming the collection and stack the item was picked from.
            InventoryUtility.RemoveItem(inventory, new ItemInfo(item, 1, itemInfo.ItemCollection, itemInfo.ItemStack));
            var reformedItem = InventorySystemManager.CreateItem(variationDefinition);
            // The new item is added as a fresh ItemInfo of one, and the same item is returned to
            // the caller.
            InventoryUtility.AddItem(inventory, new ItemInfo(reformedItem, 1));
            reformedItemInfo = new ItemInfo(reformedItem, 1);
            return true;
        }

        /// <summary>
        /// Lets the player pick an item of the bag and opens the reform page for it; onClose runs when the player
        /// leaves the bag.
        /// </summary>
        public static void OpenReformUI(System.Action onClose)
        {
            var rootUI = UIManager.GetRootUI(ROOT_UI_ID);
            var options = InventoryPageOptions.CreateDefault<SubmitInventoryPageOptions>();
            // Only items reformable by at least one type are offered as available in the bag.
            options.OnPredicateAvailableItem = (_, itemStack) => itemStack != null && IsReformableItem(itemStack.Item);
            options.OnSubmit = (itemStack, isAvailable) =>
            {
                // Submitting an unavailable or empty slot does nothing.
                if (!isAvailable || itemStack == null || itemStack.Item == null)
                    return;

                // The reform page gets one unit of the chosen stack, a no-op exit callback and
                // whichever effect coroutines were set last, which may be null.
                rootUI.Open(REFORM_UI_ID, new ReformUISystemBridgeData
                {
                    ItemInfo = new ItemInfo(itemStack.Item, 1, itemStack.ItemCollection, itemStack),
                    ExitCallback = _ => { },
                    ColorReformEffectSequenceCoroutine = _colorReformingEffect,
                    BroomStickReformEffectSequenceCoroutine = _broomStickReformingEffect,
                });
            };
            // onClose is tied to cancelling the bag, not to leaving the reform page.
            options.OnCancel = onClose;

            rootUI.Open(INVENTORY_UI_ID, options);
        }

        private static bool IsTutorialItem(ItemDefinition definition)
        {
            if (_tutorialItem == null || definition == null)
                return false;

            // Matches by reference or by ID, so a different definition object with the tutorial
            // item's ID also counts.
            return definition == _tutorialItem || definition.ID == _tutorialItem.ID;
        }

        private static bool HasVariants<T>(Item item) where T : ReformDataColumns
        {
            if (!TryGetColumn(item, out T columns, out ReformDataTableBase<T> table))
                return false;

            // A variant row points back to its source row, so variants and their source share one
            // variation list. Example: if source 100 lists 101 and 102, item 101 resolves to row
            // 100 and counts as reformable.
            var source = columns.IsSourceItem ? columns : table.GetSourceKeyColumns(columns);
            return source != null && source.VariationInfos != null && source.VariationInfos.Count > 0;
        }

        private static bool TryGetTarget<T>(Item item, uint variationKey, out int requiredAmount) where T : ReformDataColumns
        {
            requiredAmount = 0;
            if (!TryGetColumn(item, out T columns, out ReformDataTableBase<T> table))
                return false;

            var source = columns.IsSourceItem ? columns : table.GetSourceKeyColumns(columns);
            if (source == null)
                return false;

            // The key may be the source itself or any listed variant, so a variant can be turned
            // back into its source.
            bool isVariant = source.Key == variationKey || source.VariationInfos.Any(x => x.VariationItemKey == variationKey);
            if (!isVariant)
                return false;

            var target = table.GetColumns(variationKey);
            // The cost comes from the target's own row when the table has one, otherwise from the
            // source row. Example: reforming to 102 whose row costs 2 needs 2, even if the source
            // row says 1.
            requiredAmount = target != null ? target.RequiredIngredientAmount : source.RequiredIngredientAmount;
            return true;
        }
    }
}
