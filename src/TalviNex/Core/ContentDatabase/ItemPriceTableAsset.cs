using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// 가격을 string이나 index로 가지고 있어 규칙적이지 않고 가독성이 떨어져 분리 추가.
    /// </summary>
    public class ItemPriceTableAsset : ContentTableBase
    {
        [System.Serializable]
        private class EssentialItemPriceInfo
        {
            public ItemDefinition Item;
            public int PurchasePrice;
            public int SalePrice;

            /// <summary>
            /// An entry counts as valid if either of its prices is positive.
            /// </summary>
            public bool IsValid => PurchasePrice > 0 || SalePrice > 0;
        }
        
        [SerializeField]
        private List<EssentialItemPriceInfo> _priceInfos;
        
        /// <summary>
        /// ItemPriceTableAsset로부터 아이템 정의를 기반으로 구매 또는 판매 시 매매가를 가져오는 함수
        /// </summary>
        /// <param name="item">가격을 알고자하는 아이템의 정의</param>
        /// <param name="isPurchasePrice">true일 경우 구매시의 가격을 가져옴</param>
        /// <param name="saleMultiplier">판매가 배수</param>
        /// <returns>아이템의 구매 or 판매가</returns>
        public float GetItemPrice(ItemDefinition item, bool isPurchasePrice, float saleMultiplier)
        {
            // Items that are not in the list get a price of 0.
            var itemPrice = 0f;

            // 반복문 대신 딕셔너리 사용, 에디터 한정 혹은 성능적으로 문제 없는 범위에서 사용시 한정 LINQ도 활용
            if (Application.isPlaying)
            {
                CreateDictionaryIfNotInitialized();
                
                if (_priceInfoDictionary.TryGetValue(item, out var priceInfo))
                {
                    // A SalePrice of 0 means the sale price is derived as PurchasePrice ×
                    // saleMultiplier, e.g. 200 × 0.5 = 100.
                    itemPrice = isPurchasePrice ? priceInfo.PurchasePrice : (priceInfo.SalePrice != 0 ? priceInfo.SalePrice : priceInfo.PurchasePrice * saleMultiplier);
                }
            }
            else
            {
                // Edit mode scans the list on every call. Play mode builds the dictionary once and
                // does not see later edits to the list.
                var priceInfo = _priceInfos.Find((x) => x.Item == item);
                if (priceInfo != null)
                {
                    itemPrice = isPurchasePrice ? priceInfo.PurchasePrice : (priceInfo.SalePrice != 0 ? priceInfo.SalePrice : priceInfo.PurchasePrice * saleMultiplier);
                }
            }
            
            return itemPrice;
        }

        /// <summary>
        /// 아이템 정의를 기반으로 기본 구매가 및 판매가를 가져오는 함수
        /// </summary>
        /// <param name="itemDefinition">가격을 알고자하는 아이템의 정의</param>
        /// <param name="purchasePrice">구매 시 해당 아이템의 가격</param>
        /// <param name="salePrice">판매 시 해당 아이템의 가격</param>
        /// <returns>성공적으로 유효한 가격 추출 여부</returns>
        public bool TryGetItemBasePrice(ItemDefinition itemDefinition, out int purchasePrice, out int salePrice)
        {
            // 초기 구매가 및 판매가
            purchasePrice = 0;
            salePrice = 0;

            EssentialItemPriceInfo priceInfo;
            
            // 반복문 대신 딕셔너리 사용, 에디터 한정 혹은 성능적으로 문제 없는 범위에서 사용시 한정 LINQ도 활용
            if (Application.isPlaying)
            {
                CreateDictionaryIfNotInitialized();
                if (!_priceInfoDictionary.TryGetValue(itemDefinition, out priceInfo))
                {
                    return false;
                }
            }
            else
            {
                // Edit mode matches by ID, while play mode matches by definition reference.
                priceInfo = _priceInfos.FirstOrDefault((info) => info.Item.ID == itemDefinition.ID);
            }

            if (priceInfo == null)
            {
                return false;
            }
            
            purchasePrice = priceInfo.PurchasePrice;
            salePrice = priceInfo.SalePrice;
            // Both prices are output even when the entry is invalid. The return value says whether
            // either price is positive.
            return priceInfo.IsValid;
        }
        
        // 반복문 대신 딕셔너리 사용, 에디터 한정 혹은 성능적으로 문제 없는 범위에서 사용시 한정 LINQ도 활용
        private void CreateDictionaryIfNotInitialized()
        {
            if (_priceInfoDictionary is null)
            {
                // ToDictionary throws on a duplicate Item, so each item may appear only once in
                // _priceInfos.
                _priceInfoDictionary = _priceInfos.ToDictionary(x => x.Item, x => x);
            }
        }
        
        // 필드는 절대 사용금지, 반드시 CreateDictionaryIfNotInitialized 사용할 것
        private Dictionary<ItemDefinition, EssentialItemPriceInfo> _priceInfoDictionary;
    }
}
