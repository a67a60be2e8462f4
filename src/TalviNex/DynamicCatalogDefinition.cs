/*
 * Base class for merchant catalogs whose stock is generated on demand and kept across saves.
 * CreateSession asks the subclass for items and a data source, builds an ItemCatalog over the
 * merchant's item collection, stores a MerchantCatalogSession of the list, and tops up stock.
 * DestroySession clears the session and removes the collection. A nested savable component, added
 * in Awake, writes the session under a key built from the NPC ID and collection name, and rebuilds
 * the item list and catalog from it on load.
 */
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using PixelCrushers.QuestMachine;
using TalviNex.Core.ContentDatabase;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex
{
    public abstract class DynamicCatalogDefinition : MerchantCatalogDefinitionBase
    {
        [SerializeField, Required] private QuestGiver _questGiver;

        public bool CanCreate => _createCondition.IsTrue();
        /// <summary>
        /// True after a successful CreateSession, or after a load that restored a session, until
        /// DestroySession runs.
        /// </summary>
        public override bool CanSell => _session != null;

        [SerializeField] private MerchantCatalogCondition _createCondition;

        private class SessionSaver : AbstractMonoSavable
        {
            private DynamicCatalogDefinition _subject;
            /// <summary>
            /// Two merchants that share an NPC ID still get separate save entries when their
            /// collection names differ.
            /// </summary>
            private string _saveKey => $"{_subject._npcID}_Store_{_subject._itemCollectionName}";

            void Awake()
            {
                _subject = GetComponent<DynamicCatalogDefinition>();
            }

            /// <summary>
            /// A null session with an existing entry deletes that entry, so a destroyed session
            /// does not come back on the next load.
            /// </summary>
            public override System.Collections.IEnumerator Save()
            {
                //저장 데이터가 있는데, 세션이 비어 있으면
                if (SaveFunction.KeyExists(_saveKey) && _subject._session == null)
                {
                    SaveFunction.DeleteSaveData(_saveKey);
                }
                else
                {
                    SaveFunction.Save(_saveKey, _subject._session);
                }

                yield break;
            }

            public override System.Collections.IEnumerator Load()
            {
                // A failed load leaves the merchant with no session, so CanSell stays false until
                // CreateSession runs.
                if (!SaveFunction.Load(_saveKey, out _subject._session))
                {
                    _subject._session = null;
                    yield break;
                }

                if (_subject._session == null) yield break;

                // Each rebuilt item gets amount 1, whatever amount was saved. The data source is a
                // DynamicCatalogData over this list rather than the one the subclass produced.
                _subject._itemList = _subject._session._itemList.Select(x => new CatalogItem(x.ItemDefinition, 1)).ToList();

                var itemCollectionOfMerchant = _subject.GetOrCreateItemCollection();

                var info = ContentDatabaseHandler.QueryUniqueKeyTable<MerchantInfo>(kvp => kvp.Item1 == _subject._npcID).FirstOrDefault();

                var dataSource = new DynamicCatalogData(_subject._itemList);

                var itemContainer = new MerchantCatalogItemRegistry(itemCollectionOfMerchant, dataSource);

                var stockHandler = new InventoryStockHandler(_subject._inventoryOfMerchant);

                var constraintCollection = new ItemConstraintCollection();

                _subject._itemCatalog = new ItemCatalog(itemContainer, constraintCollection, stockHandler);
            }
        }

        private ItemCatalog _itemCatalog;
        protected abstract bool CreateSession(out List<CatalogItem> items, out ICatalogData catalogData);

        protected override IEnumerable<CatalogItem> _catalogItems => _itemList;

        protected string _npcID => _questGiver?.id.value;

        private void Awake()
        {
            // The guard keeps a savable that is already on the object from being added a second
            // time.
            if (!TryGetComponent<SessionSaver>(out var sessionSaver)) gameObject.AddComponent<SessionSaver>();
        }

        List<CatalogItem> _itemList;
        MerchantCatalogSession _session;

        public void CreateSession()
        {
            // An existing session is kept as is, so DestroySession must run before stock can be
            // regenerated.
            if (_session != null) return;

            // When the subclass returns false nothing here changes, which leaves no session and
            // CanSell false.
            if (!CreateSession(out var list, out var data))
            {
                return;
            }

            _itemList = list;

            var collection = GetOrCreateItemCollection();

            var registry = new MerchantCatalogItemRegistry(collection, data);

            var stockHandler = new InventoryStockHandler(_inventoryOfMerchant);

            var constraintCollection = new ItemConstraintCollection();
            _itemCatalog = new ItemCatalog(registry, constraintCollection, stockHandler);

            _session = new MerchantCatalogSession(_itemList);

            // Stock is topped up only after the catalog and session exist, because SetUpInventory
            // reads GetCatalog.
            SetUpInventory();
        }

        public virtual void DestroySession()
        {
            _session = null;

            var itemCollection = _inventoryOfMerchant.GetItemCollection(_itemCollectionName);

            if(itemCollection != null) _inventoryOfMerchant.RemoveItemCollection(itemCollection);
        }

        void SetUpInventory()
        {
            var itemCatalog = GetCatalog();

            var itemCollection = _inventoryOfMerchant.GetItemCollection(_itemCollectionName);

            // For each replenishable, listed item, the held amount is moved to the catalog amount.
            // A target of 1 with 3 held gives a diff of -2, so 2 are removed; a target of 1 with 0
            // held gives a diff of 1, so 1 is added.
            foreach (var catalogItem in _catalogItems)
            {
                var item = catalogItem.ItemAmount.Item;

                if (catalogItem.CanReplenish)
                {
                    if (!itemCatalog.IsListed(item)) continue;

                    int amount = itemCollection.GetItemAmount(item);
                    int diff = catalogItem.ItemAmount.Amount - amount;
                    int absDiff = Mathf.Abs(diff);
                    float sign = Mathf.Sign(diff);

                    if (sign == 0f) continue;

                    if (sign > 0f)
                    {
                        //부족하므로, 추가해줌
                        itemCollection.AddItem(item, absDiff);
                    }
                    else if (sign < 0f)
                    {
                        //너무 많으니까 제거해줌
                        itemCollection.RemoveItem(item, absDiff);
                    }
                }
            }
        }

        public override ItemCatalog GetCatalog() => _itemCatalog;
    }
}
