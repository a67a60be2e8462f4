/*
 * Ties a merchant's dialogue actor, inventory, category constraint and purchase limiter into one
 * Merchant, whose catalog combines the catalogs selected below this transform. Initialize must run
 * before RefreshCatalog and SetConstraint, because they use the catalog and the Merchant it
 * creates. RefreshCatalog clears the combined catalog and rebuilds it from each direct child's
 * MerchantCatalogSelector, optionally restocking first. Dynamic catalogs are created and destroyed
 * by separate calls. The currency comes from the content database, matched on the actor name.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;
using PixelCrushers.DialogueSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using TalviNex.Commerce;
using TalviNex.Core.ContentDatabase;
using UnityEngine;

namespace TalviNex
{
    public class StoreMerchantObject : MonoBehaviour
    {
        #region Inspector
        [Header("상인이 판매할 수 있는 아이템 목록과 조건은 항상 이 객체의 트랜스폼 하이어라키 하위에 존재해야합니다.")]
        [Space]
        [SerializeField] DialogueActor _dialogueActor;

        [SerializeField] MerchantDialoguePack _dialoguePack;


        [SerializeField] Inventory _merchantInventory;

        [SerializeField]
        List<ItemCategory> _allowedCategories = new();

        [SerializeField] PurchaseLimiter _purchaseLimiter;
        #endregion

        /// <summary>
        /// A new delegate is built on each read. If the list is empty it is null. Otherwise it
        /// returns true only for items that fall in none of the listed categories, and null entries
        /// are ignored. Example: with categories [A], an item in A gives false and any other item
        /// gives true.
        /// </summary>
        Func<Item, bool> _constraint
        {
            get
            {
                if (_allowedCategories.Count <= 0)
                    return null; // 제약 조건이 없으면 모든 아이템 허용

                return (item) => !_allowedCategories.Any(category =>
                {
                    //null 체크 && 개인적으로 제약조건에 맞지 않는 아이템 카테고리가 상위 카테고리에 포함되는 지 확인.
                    return category && category.InherentlyContains(item, true);
                });
            }
        }

        public PurchaseLimiter PurchaseLimiter => _purchaseLimiter;

        public Merchant Merchant { get; private set; }
        MerchantItemCatalog _merchantItemCatalog;

        public string ActorName => _dialogueActor.actor;
        public RuntimeAnimatorController PortraitAnimatorController => _dialogueActor.standardDialogueUISettings.portraitAnimatorController;
        public Currency Currency
        {
            get
            {
                // Uses the first MerchantInfo whose Item1 equals the actor name. If there is none,
                // the result is null.
                var merchantInfo = ContentDatabaseHandler.QueryUniqueKeyTable<MerchantInfo>(x => x.Item1 == _dialogueActor.actor).FirstOrDefault();
                var currency = merchantInfo?.Currency;
                return currency != null ? currency : null;
            }
        }

        /// <summary>
        /// The catalog and the Merchant are each created only once. A later call leaves both as
        /// they are, so the currencies passed then are not applied.
        /// </summary>
        public void Initialize(Currency[] currencies)
        {
            if (_merchantItemCatalog == null)
            {
                // Without a currency, the alias falls back to value 0.
                var currencyType = Currency != null
                  ? ContentDatabaseHandler.GetTable<CurrencyInfoTableAsset>().GetCurrencyAlias(Currency)
                  : (CurrencyAlias)0;

                _merchantItemCatalog = new(new MultipleCatalogSequenceOrderView(), currencyType);
            }

            if (Merchant == null)
                Merchant = CreateMerchant();

            // A local function, so it can use the currencies argument. The Merchant pays from an
            // InfiniteWallet and takes the constraint as it reads at this moment.
            Merchant CreateMerchant()
            {
                var merchant = new Merchant(
                    _merchantInventory,
                    _dialoguePack,
                    _merchantItemCatalog,
                    new InfiniteWallet(),
                    _constraint,
                    _purchaseLimiter);
                merchant.SetPayableCurrency(currencies);
                return merchant;
            }
        }

        /// <summary>
        /// Only direct children are visited, and each one is expected to have a
        /// MerchantCatalogSelector.
        /// </summary>
        public void RefreshCatalog(bool refreshStock)
        {
            // 기존의 카탈로그 데이터 모두 제거
            _merchantItemCatalog.ClearCatalog();
            // 자식을 순회하며 판매 목록을 추가
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                var selector = child.GetComponent<MerchantCatalogSelector>();
                foreach (var catalogDefinition in selector.GetSellableCatalogs())
                {
                    // Only MerchantCatalogDefinition instances are restocked, and this happens
                    // before their catalogs are added. Other definitions are added as they are.
                    if (refreshStock)
                    {
                        (catalogDefinition as MerchantCatalogDefinition)?.Restock();
                    }
                    _merchantItemCatalog.AddCatalog(catalogDefinition.GetCatalog());
                }
                    
            }
        }

        /// <summary>
        /// Restocks the catalogs of one named direct child without rebuilding the combined catalog.
        /// </summary>
        public void RefreshCatalogStock(string selectorName)
        {
            var child = transform.Find(selectorName);
            var selector = child.GetComponent<MerchantCatalogSelector>();
            foreach (var catalogDefinition in selector.GetSellableCatalogs())
            {
                (catalogDefinition as MerchantCatalogDefinition)?.Restock();
            }
        }

        /// <summary>
        /// 동적 아이템 판매 목록을 생성
        /// </summary>
        public void CreateDynamicCatalog()
        {
            // GetComponentsInChildren skips inactive objects by default, so disabled dynamic
            // catalogs are left out. A session is created only where CanCreate holds.
            var arr = GetComponentsInChildren<DynamicCatalogDefinition>();
            foreach (var catalog in arr)
                if (catalog.CanCreate)
                    catalog.CreateSession();
        }
        /// <summary>
        /// 동적 아이템 판매 목록을 파괴
        /// </summary>
        public void DestroyDynamicCatalog()
        {
            // Every active dynamic catalog is asked to destroy its session, whether or not one was
            // created.
            var arr = GetComponentsInChildren<DynamicCatalogDefinition>();
            foreach (var catalog in arr)
                catalog.DestroySession();
        }

        // 리스트를 순회하며 아이템을 비교하며 중복여부를 살핌
        void ExamineDuplication()
        {
            // Searches the whole hierarchy below this object, not only the selected catalogs.
            // Items are compared with IsItemStackableEquivalent, and every repeat after the first
            // occurrence is logged with the catalog it came from.
            var catalogDefinitionBases = transform.GetComponentsInChildren<MerchantCatalogDefinitionBase>();

            var seenItems = new HashSet<Item>(new IsItemStackableEquivalent());
            foreach (var catalogDefinitionBase in catalogDefinitionBases)
            {
                foreach (var orderInfo in catalogDefinitionBase.GetCatalog().ItemInfos)
                {

                    if (seenItems.Contains(orderInfo.Item))
                    {
                        Debug.LogWarning($"{catalogDefinitionBase.name}에 포함된 {orderInfo.Item.name}이 다른 아이템 판매 목록과 겹쳤습니다. 아이템 판매 목록을 확인하여 중복을 제거해주세요.",
                            catalogDefinitionBase);
                    }
                    else
                    {
                        seenItems.Add(orderInfo.Item);
                    }
                }
            }
            seenItems.Clear();
        }
        public void SetConstraint(IEnumerable<ItemCategory> constraints)
        {
            _allowedCategories.Clear();
            _allowedCategories.AddRange(constraints);
            // The getter builds a new delegate from the updated list, so it must be assigned
            // again. Merchant is only set by Initialize.
            Merchant.Constraint = _constraint;
        }
    }
}
