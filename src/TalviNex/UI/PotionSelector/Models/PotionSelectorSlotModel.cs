using System;
using System.Collections.Generic;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.UI.Inventory;
using Opsive.UltimateInventorySystem.UI.Panels;
using Opsive.UltimateInventorySystem.UI.Views.Inventories;
using Opsive.UltimateInventorySystem.UI.Views.Inventories.Panels;
using TalviNex.Input;
using TalviNex.LevelTheme;
using UnityEngine;
using Opsive.Shared.Utility;
using TalviNex.Core.PotionUsage;

namespace TalviNex.UI.PotionSelector.Models
{
    /// <summary>
    /// 각 슬롯별로 표시되는 정보 클래스.
    /// 현재 플레이어가 슬롯을 선택하고 결정 버튼을 눌러도
    /// 사용할 수 없는 상태일 수 있는데, 이러한 경우를 다른 쪽에서 검사하기 위해 나누어 쥔다.
    /// </summary>
    [Serializable]
    public class PotionSelectorSlotModel
    {
        /// <summary>
        /// 슬롯에 표시되는 포션 정의.
        /// </summary>
        public ItemDefinition PotionDefinition;

        /// <summary>
        /// 소지 수량(하위 포션 포함).
        /// </summary>
        public int Amount;

        /// <summary>
        /// 포션을 본 것(수집한 것)이 표시 조건이 될 수 있다.
        /// </summary>
        public bool IsUnlocked;

        /// <summary>
        /// 현재 상황에서 사용해도 괜찮은지(PotionUsageRestrictionManager) 여부.
        /// </summary>
        public bool IsAvailable;

        /// <summary>
        /// 투척 아이템 여부.
        /// </summary>
        public bool IsThrowable;



        /// <summary>
        /// A null definition resets the slot instead of loading it, so stale data from a previous
        /// theme never survives.
        /// </summary>
        public void LoadInfo(ItemDefinition sourcePotionDefinition, Inventory owner, string currentSceneName)
        {
            if(!sourcePotionDefinition)
            {
                Clear();
                return;
            }

            PotionDefinition = sourcePotionDefinition;
            // This is the parent's own count at first; LoadChildInfo then adds each child's count,
            // so Amount is the total across the family.
            Amount = owner.GetItemCount(sourcePotionDefinition);
            IsUnlocked = TalviNex.Encyclopedia.IsUnlocked(sourcePotionDefinition.name);
            IsAvailable = PotionUsageRestrictionManager.IsAvailable(currentSceneName, sourcePotionDefinition);
            
            LoadChildInfo(owner);
        }
        public void Clear()
        {
            // IsThrowable is not reset here; UpdateContent sets it again for every slot it loads.
            ChildPotionDefinitions.Clear();
            PotionDefinition = null;
            Amount = 0;
            IsUnlocked = false;
            IsAvailable = false;
        }
        /// <summary>
        /// The child list is rebuilt each load, in the order GetAllChildren returns, which
        /// View_Submit then follows when picking a child to use.
        /// </summary>
        private void LoadChildInfo(Inventory owner)
        {
            ChildPotionDefinitions.Clear();

            var children = GenericObjectPool.Get<ItemDefinition[]>();

            int childrenCount = PotionDefinition.GetAllChildren(ref children, false);
            if(childrenCount == 0)
            {
                // The pooled array is returned on both exit paths.
                GenericObjectPool.Return(children);
                return;
            }

            ItemDefinition childPotionDefinition;
            for(int i = 0; i < childrenCount; i++)
            {
                childPotionDefinition = children[i];
                Amount += owner.GetItemCount(childPotionDefinition);
                ChildPotionDefinitions.Add(childPotionDefinition);
            }

            GenericObjectPool.Return(children);
        }

        /// <summary>
        /// 하위 포션 정의 목록.
        /// </summary>
        public List<ItemDefinition> ChildPotionDefinitions = new List<ItemDefinition>();
    }
}
