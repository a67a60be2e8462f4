/*
 * Installs a static factory that fills page options with the player's inventory, equipment and
 * currency collections, looking them up through InventoryUtility each time the factory runs rather
 * than once at startup.
 */
namespace TalviNex.UI.NewInventory.Contents
{
    using System;
    using UnityEngine;
    using TalviNex.UI.NewInventory.Shared;
    using Opsive.UltimateInventorySystem.Core.InventoryCollections;
    using Opsive.UltimateInventorySystem.Exchange;

    /// <summary>
    /// 일반적인 인벤토리 페이지 UI 옵션입니다.
    /// </summary>
    [Serializable]
    public class DefaultInventoryPageOptions : InventoryPageOptions
    {
        #region Inherited Implementation
        /// <summary>
        /// <inheritdoc/>
        /// <br/>
        /// 플레이어 인벤토리/퀵슬롯 컬렉션, 장착 컬렉션, 화폐 컬렉션을 설정합니다.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(loadType: RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void InitializeDefaultOptions()
        {
            // Registered at SubsystemRegistration, which Unity runs before the first scene loads,
            // so the factory is in place before any page asks for default options.
            _defaultOptionsMethod = static (options) =>
            {
                // NewInventory에서 조작할 컬렉션 설정
                var inventory = InventoryUtility.PlayerInventory;
                var equipment = InventoryUtility.PlayerEquipment;
                var currencyOwner = InventoryUtility.PlayerCurrencyOwner;

                // The conditional gives a null collection when no player inventory or equipment is
                // found, instead of reading a member from it.
                var inventoryItemCollection = inventory ? inventory.MainItemCollection : null;
                var equipmentItemCollection = equipment ? equipment.MainItemCollection : null;
                var currencyCollection = currencyOwner.CurrencyAmount;

                // With no options passed in, a fresh DefaultInventoryPageOptions is made; an
                // existing instance has its three collection fields overwritten and is returned as
                // it is.
                if (options == null)
                {
                    options = new DefaultInventoryPageOptions();
                }

                options.PlayerInventoryItemCollection = inventoryItemCollection;
                options.PlayerEquipmentItemCollection = equipmentItemCollection;
                options.PlayerCurrencyCollection = currencyCollection;

                return options;
            };
        }
        #endregion
    }
}
