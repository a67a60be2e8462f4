/*
 * Serializable slot entries that store a currency or item definition reference as an ID string and
 * resolve it through InventorySystemManager on each read. Every entry exposes an Amount through
 * ISlotItem. The weight entry reports 0 there and carries a Weight multiplier instead, which
 * SlotWithQuantitySelector applies to the selected quantity.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Exchange;
using System;
using UnityEngine;
using Opsive.UltimateInventorySystem.Core;

namespace TalviNex
{
    public interface ISlotItem
    {
        int Amount { get; }
    }

    [Serializable]
    public class SlotCurrencyAmount : ISlotItem
    {
        [SerializeField, Currency] private string _currencyID;
        [SerializeField] private int _amount;

        public Currency Currency
        {
            get
            {
                // An ID string that does not parse as an unsigned integer, such as "12a", falls
                // back to ID 0 before the lookup.
                if (!uint.TryParse(_currencyID, out var id))
                {
                    id = 0;
                }
                return InventorySystemManager.GetCurrency(id);
            }
            set
            {
                // Stores the ID as decimal text so the getter's parse reads it back; for example,
                // ID 42 is stored as "42".
                _currencyID = value.ID.ToString();
            }
        }

        public int Amount
        {
            get => _amount;
            set => _amount = value;
        }
    }

    [Serializable]
    public class SlotItemAmount : ISlotItem
    {
        [SerializeField, ItemDefinition] private string _itemDefinitionID;
        /// <summary>
        /// Defaults to 1, so a new entry represents a single item.
        /// </summary>
        [SerializeField] private int _amount = 1;

        public ItemDefinition ItemDefinition
        {
            get
            {
                if (!uint.TryParse(_itemDefinitionID, out var id))
                {
                    id = 0;
                }
                return InventorySystemManager.GetItemDefinition(id);
            }
            set
            {
                _itemDefinitionID = value.ID.ToString();
            }
        }

        public int Amount
        {
            get => _amount;
            set => _amount = value;
        }
    }

    [Serializable]
    public class SlotItemWeight : ISlotItem
    {
        [SerializeField, ItemDefinition] private string _itemDefinitionID;
        public int Weight;

        public ItemDefinition ItemDefinition
        {
            get
            {
                if (!uint.TryParse(_itemDefinitionID, out var id))
                {
                    id = 0;
                }
                return InventorySystemManager.GetItemDefinition(id);
            }
            set
            {
                _itemDefinitionID = value.ID.ToString();
            }
        }

        /// <summary>
        /// Always 0; SlotWithQuantitySelector shows a holding amount for this entry instead.
        /// </summary>
        public int Amount => 0;
    }
}
