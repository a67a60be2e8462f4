/*
 * Picks the sellable catalog definitions on this GameObject and its children, in hierarchy order.
 * It returns either the first sellable one or all of them. Each call refills the shared
 * _definitions list and then yields lazily from it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    public class MerchantCatalogSelector : MonoBehaviour
    {
        enum SelectMode
        {
            Single,
            Multiple
        }

        #region Inspector
        [Header("True일 경우, 트랜스폼 하이어라키에서 가장 위에 있는 아이템 판매 목록 하나만 선택됩니다. False일 경우, 조건을 만족하는 모든 아이템 판매 목록을 선택합니다.")]
        [SerializeField] private bool _selectJustSingleCatalog = true;
        #endregion

        #region Field
        /// <summary>
        /// Reused buffer. The list overload of GetComponentsInChildren clears it and refills it on
        /// each call.
        /// </summary>
        List<MerchantCatalogDefinitionBase> _definitions = new();
        #endregion

        public IEnumerable<MerchantCatalogDefinitionBase> GetSellableCatalogs()
        {
            if (_selectJustSingleCatalog)
            {
                // Single mode yields the first definition in hierarchy order whose CanSell is
                // true, or nothing if none can be sold.
                transform.GetComponentsInChildren<MerchantCatalogDefinitionBase>(_definitions);
                foreach (var def in _definitions)
                    if (def.CanSell)
                    {
                        yield return def;
                        yield break;
                    }
            }
            else
            {
                foreach (var def in FindMultipleSellableCatalog())
                    yield return def;
            }
        }
        IEnumerable<MerchantCatalogDefinitionBase> FindMultipleSellableCatalog()
        {
            transform.GetComponentsInChildren<MerchantCatalogDefinitionBase>(_definitions);
            foreach (MerchantCatalogDefinitionBase def in _definitions)
                if (def.CanSell)
                    yield return def;
        }
    }
}
