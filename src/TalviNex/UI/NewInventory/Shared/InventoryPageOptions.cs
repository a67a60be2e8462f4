using System;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;

namespace TalviNex.UI.NewInventory.Shared
{
    [Serializable]
    public class InventoryPageOptions : IUIData
    {
        /// <summary>
        /// Says which of the three inventory panels an item check refers to.
        /// </summary>
        public enum InventoryType
        {
            /// <summary>
            /// The player's normal inventory
            /// </summary>
            PlayerInventory,
            /// <summary>
            /// The player's equipped items
            /// </summary>
            PlayerEquipment,
            /// <summary>
            /// This page trading inventory, or other inventory, or container that should be managed on this inventory page
            /// </summary>
            TradingInventory
        }


        /// <summary>
        /// Check if the ItemStack can be accepted from the given inventory from a player's point of view in <see cref="ItemStack"/> target of the UI
        /// </summary>
        /// <param name="inventoryType"></param>
        /// <param name="predicateTarget"></param>
        /// <returns></returns>
        public delegate bool PredicateAvailableItemCallback(InventoryType inventoryType, ItemStack predicateTarget);

        // Const/Readonly
        // Static
        protected static Func<InventoryPageOptions, InventoryPageOptions> _defaultOptionsMethod;
        /// <summary>
        /// Create options using the provided default factory
        /// </summary>
        /// <returns></returns>
        public static InventoryPageOptions CreateDefault()
        {
            // Returns null when no default factory has been set. The factory gets null here and
            // must build its own instance.
            return _defaultOptionsMethod?.Invoke(null);
        }
        
        /// <summary>
        /// <para>Create default with a custom subclass of <see cref="InventoryPageOptions"/></para>
        /// <para><inheritdoc cref="CreateDefault"/></para>
        /// </summary>
        /// <typeparam name="TOptions"></typeparam>
        /// <returns></returns>
        public static TOptions CreateDefault<TOptions>()
            where TOptions : InventoryPageOptions, new()
        {
            // The typed instance is built first and handed to the factory to fill in. With no
            // factory, the caller gets a plain new TOptions.
            var instance = new TOptions();
            if (_defaultOptionsMethod == null)
                return instance;

            // The as cast yields null if the factory returns an object that is not a TOptions, for
            // example a different instance of the base type.
            return _defaultOptionsMethod.Invoke(instance) as TOptions;
        }

        // Variables and properties
        /// <summary>
        /// Occurs when the page has been closed with back or close input
        /// </summary>
        public Action OnClose;

        /// <summary>
        /// Set to override and do your own available item predication check
        /// </summary>
        public PredicateAvailableItemCallback OnPredicateAvailableItem;

        /// <summary>
        /// Supply the player's inventory ItemCollection
        /// </summary>
        public ItemCollection PlayerInventoryItemCollection;
        /// <summary>
        /// Supply the player's equipment ItemCollection
        /// </summary>
        public ItemCollection PlayerEquipmentItemCollection;
        /// <summary>
        /// Supply the trading Inventory's ItemCollection
        /// </summary>
        public ItemCollection TradingInventoryItemCollection;

        /// <summary>
        /// The player's CurrencyCollection
        /// </summary>
        public CurrencyCollection PlayerCurrencyCollection;

        // Delegates and events
        // Methods
    }
}
