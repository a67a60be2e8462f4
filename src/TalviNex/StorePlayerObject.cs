/*
 * Builds the player side of a trade: a Player over the inventory's main collection, a catalog view
 * sized by the inventory's maximum amount, and a wallet backed by the CurrencyOwner. Each
 * Initialize call replaces the Player and the catalog. RefreshCatalog, SetCurrencyType and
 * SetStoreMerchantName all work on that catalog, so Initialize must run before them.
 */
using Opsive.UltimateInventorySystem.Exchange;
using UnityEngine;
using TalviNex.Commerce;
using TalviNex.Core.ContentDatabase;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;

namespace TalviNex
{
    public class StorePlayerObject : MonoBehaviour
    {
        #region Inspector
        [SerializeField] Inventory _inventory;
        [SerializeField] CurrencyOwner _currencyOwner;
        [SerializeField] PlayerCatalogDefinition _catalogDefinition;
        #endregion

        PlayerItemCatalog _itemCatalog;

        public Player Player { get; private set; }
        public void Initialize(Currency[] currencies)
        {
            Player = CreatePlayer();

            #region LocalMethod
            // The main collection is cast with as, so a collection that is not a
            // FixedSizeItemCollection gives the view a null collection.
            Player CreatePlayer()
            {
                // view는 바뀔 수 있습니다.
                var itemCollectionView = new FixedSizeCatalogView(_inventory.MainItemCollection as FixedSizeItemCollection, _inventory.MaxItemAmount);
                
                _itemCatalog = new PlayerItemCatalog(
                    itemCollectionView,
                    _catalogDefinition.GetCatalog());

                var player = new Player(
                    _inventory,
                    _inventory.MainItemCollection,
                    _itemCatalog,
                     new CurrencyOwnerWallet(_currencyOwner));
                // Payment currencies are set once, here, for each new Player.
                player.SetPayableCurrency(currencies);
                return player;
            }
            #endregion
        }
        public void RefreshCatalog()
        {
            // PlayerCatalogDefinition returns the catalog it built on its first call, so this
            // passes in the same instance again.
            _itemCatalog.SetCatalog(_catalogDefinition.GetCatalog());
        }
        public void SetCurrencyType(CurrencyAlias currencyType)
        {
            // Changes only the player's catalog. The Player created in Initialize keeps its
            // payable currencies.
            _itemCatalog.CurrencyType = currencyType;
        }

        public void SetStoreMerchantName(string storeMerchantName)
        {
            _itemCatalog.SetStoreMerchantName(storeMerchantName);
        }
    }
}
