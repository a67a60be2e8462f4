using System.Collections.Generic;
using System.Linq;
using Opsive.Shared.Utility;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.MailSystem;
using TalviNex.Utilities;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 고정형 창고에서 아이템을 (큐브 우편함을 통해) 수신(Send) 하기 위한 스크립트
    /// </summary>
    public class StaticStorageItemSender : MonoBehaviour
    {
        [SerializeField] private ItemStorageBox[] _staticStorages;
        [SerializeField] private MailAsset _mailAssetToSendItems;

        public void SendMail()
        {
            var itemListToSend = new List<ItemDefinitionNameWithAmount>();
            
            // NOTE: 모든 고정형 창고를 순환하며 안에 들어 있는 아이템을 수집
            foreach (var staticStorage in _staticStorages)
            {
                // Every listed box must be set; a null entry throws before any mail is sent.
                var inventory = staticStorage.Inventory;

                // NOTE: 인벤토리의 서랍(ItemCollection) 하나씩 순환하며 아이템 정보 수집
                foreach (var inventoryItemCollection in inventory.ItemCollectionsReadOnly)
                {
                    // The pooled array is handed back after the collection is emptied; ToArray
                    // copies the infos first, so clearing does not affect the loop.
                    var pooledList = GenericObjectPool.Get<ItemInfo[]>();

                    // NOTE: 서랍에서 아무것도 들어 있지 않은 빈칸을 제외하고 아이템 정보들을 순환
                    foreach (var itemInfo in inventoryItemCollection.GetAllItemInfos(ref pooledList).ToArray().Where(x => x.Item != null))
                    {
                        // NOTE: 아이템 타입(정의)가 같은 것을 찾는다
                        var i = itemListToSend.FindIndex(x => x.GetItemDefinition() == itemInfo.Item.ItemDefinition);

                        // Amounts are merged per item definition, so the same item across boxes
                        // and slots arrives as one entry, e.g. 3 + 5 wood becomes 8.
                        if (i >= 0) // NOTE: 이미 등록된 아이템 타입(정의)라면 수량을 추가
                        {
                            var itemInMail = itemListToSend[i];
                            itemInMail.Amount += itemInfo.Amount;
                        }
                        else // NOTE: 처음 등록되는 아이템 타입(정의)라면 리스트에 추가
                        {
                            var itemInMail = new ItemDefinitionNameWithAmount(itemInfo.Item.ItemDefinition.name, itemInfo.Amount);
                            itemListToSend.Add(itemInMail);
                        }
                    }
                    
                    // NOTE: 인벤토리의 서랍에 들어 있는 아이템을 모두 버린다
                    inventoryItemCollection.RemoveAll(true);

                    GenericObjectPool.Return(pooledList);
                }
            }

            // NOTE: 전송할 아이템이 있다면 전송
            if (itemListToSend.Count > 0)
            {
                MailBoxData.SendMail(_mailAssetToSendItems.name, itemListToSend.ToArray(), null);
            }
        }
    }
}
