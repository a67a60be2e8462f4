/*
 * A savable that is marked obsolete. It requires StoreMerchantObject and
 * StoreMerchantInventorySaver on the same GameObject and caches both in Awake. Its Save and Load
 * coroutines end at once without reading or writing anything.
 */
using System;
using System.Collections;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.SaveSystem;
using TalviNex.Core.ContentDatabase;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TalviNex
{
    // @note #Deprecated
    // 인벤토리의 ItemCollection이 하나의 아이템 판매 목록을 저장하기 때문에, 이러한 방식의 저장은 필요하지 않습니다.
    [Obsolete(@"인벤토리의 ItemCollection이 하나의 아이템 판매 목록을 저장하기 때문에, 이러한 방식의 저장은 필요하지 않습니다.")]
    [RequireComponent(typeof(StoreMerchantObject))]
    [RequireComponent(typeof(StoreMerchantInventorySaver))]
    public class StoreMerchantObjectSaver : TalviNex.Save.AbstractMonoSavable
    {
        [Serializable]
        struct StoreMerchantSaveData
        {
            public string CatalogKey;
        }

        StoreMerchantObject _merchantObject;
        StoreMerchantInventorySaver _inventorySaver;
        void Awake()
        {
            // RequireComponent makes sure both components exist, so these lookups find them.
            _merchantObject = GetComponent<StoreMerchantObject>();
            _inventorySaver = GetComponent<StoreMerchantInventorySaver>();
        }

        /// <summary>
        /// Ends on its first step, so nothing is saved.
        /// </summary>
        public override IEnumerator Save()
        {
            yield break;
        }


        /// <summary>
        /// Ends on its first step, so nothing is loaded.
        /// </summary>
        public override IEnumerator Load()
        {
            yield break;
        }
    }
}
