/*
 * Picks one of four inventory icon sprites by how full the player's main item collection is. It
 * recomputes on enable and after every collection update until disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core.DataAsset;
using TalviNex.UI.Core;
using TalviNex.UI.Core.UVMP.Helpers;
using DG.Tweening;
using PixelCrushers;
using UnityEngine.Events;
using UVMP = TalviNex.UI.Core.UVMP;


namespace TalviNex.UI.Contents.ViewModels
{
    public class InventoryIconHUDController : HUDBase
    {
        [SerializeField] private IndexedSpritesAsset _sprites; // 0 : 1/3 이하, 1 : 1/3 ~ 2/3, 2 : 2/3 ~ 1, 3 : 가득참.
        [SerializeField] private Image _inventoryIcon;

        /// <summary>
        /// Re-read on each access. The main collection must be a FixedSizeItemCollection, since the
        /// as-cast yields null otherwise.
        /// </summary>
        private FixedSizeItemCollection _playerMainItemCollection
            => InventoryUtility.PlayerInventory.MainItemCollection as FixedSizeItemCollection;

        private void OnEnable()
        {
            SetInventoryIcon();
            _playerMainItemCollection.OnItemCollectionUpdate += SetInventoryIcon;
        }

        private void OnDisable()
        {
            _playerMainItemCollection.OnItemCollectionUpdate -= SetInventoryIcon;
        }

        private void SetInventoryIcon()
        {
            IReadOnlyList<ItemStack> itemCollection = _playerMainItemCollection.GetAllItemStacks();
            // Fixed-size collections return one stack per slot, empty ones included. That is why
            // occupancy counts only stacks whose Item is set.
            int slotCount = itemCollection.Count;
            if (slotCount == 0)
            {
                Debug.LogError("플레이어 인벤토리 슬롯이 0개입니다. 인벤토리 설정을 확인해주세요.");
                return;
            }

            // With 10 slots: 3 filled gives 0.3 and sprite 0, 5 gives 0.5 and sprite 1, 9 gives
            // 0.9 and sprite 2, and all 10 give 1.0 and sprite 3. The first two bounds are
            // inclusive, and only a full collection reaches the last sprite.
            float percentage = (float)itemCollection.Count(x => x.Item != null) / slotCount;
            if (percentage <= 1f / 3f)
            {
                _inventoryIcon.sprite = _sprites[0];
            }
            else if (percentage <= 2f / 3f)
            {
                _inventoryIcon.sprite = _sprites[1];
            }
            else if (percentage < 1f)
            {
                _inventoryIcon.sprite = _sprites[2];
            }
            else
            {
                _inventoryIcon.sprite = _sprites[3];
            }
            _inventoryIcon.SetPixelNativeSize(16f);
        }
    }
}
