/*
 * Tooltip action that inserts a quantity the player picks of an item into the storage box, using
 * the base insert logic.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex;
using UnityEngine;
using UnityEngine.Localization;

public class ItemStorageBoxInsertQuantityBinding : ItemStorageBoxInsertBinding
{
    [SerializeField] private QuantitySelector _selector = null;

    public override InventoryTooltipMenuItems.TooltipItems TooltipItem =>
        InventoryTooltipMenuItems.TooltipItems.ItemStorageBoxInsertMore;

    public override void SetUp(ItemInfo itemInfo)
    {
        _selector.SetMinQuantity();
        // For a stack of 5, the player can pick from 1 to 5.
        _selector.SetRange(1, itemInfo.Amount);
    }

    public override void Action(ItemInfo itemInfo)
    {
        // Pairs the chosen quantity with the item, so the base insert moves only that many.
        ItemInfo insertItemInfo = (_selector.Quantity, itemInfo);
        base.Action(insertItemInfo);
    }
}
