/*
 * Consumes one item to raise the player's Fatigue status level by one, then shifts the fatigue
 * meter's max and current values by however much the fatigue limit grew. The item is removed and
 * the UI refreshed before the player or Fatigue component is checked, so a missing component still
 * consumes it.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.ItemActions;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex
{
    public class IncreaseFatigueAction : ItemAction
    {
        public IncreaseFatigueAction()
        {
            m_Name = "Increase Fatigue Limit";
        }

        protected override bool CanInvokeInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            return true;
        }

        protected override void InvokeActionInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            InventoryUIController inventoryUIController = UIManager.GetRootUI("DefaultUI").GetUIController<InventoryUIController>();

            itemInfo = (1, itemInfo);
            itemInfo.ItemCollection?.RemoveItem(itemInfo);

            inventoryUIController.Refresh();
            inventoryUIController.Cancel();

            GameObject player = PlayerCharacterFinder.GameObject;
            if (player == null) return;
        
            Fatigue fatigue = player.GetComponentInChildren<Fatigue>();
            if (fatigue == null)
            {
                Debug.LogError("[StaminaStatusLevelDataSet] Player에 Fatigue가 존재하지 않습니다.");
                return;
            }

            // Reading the limit before and after the level increase gives its growth. For example,
            // a limit rising from 100 to 120 gives diff 20, so a max of 80 becomes 100 and a
            // current of 50 becomes 70, both clamped to 0..120.
            fatigue.EvaluateLimitMaxFatigue(out float maxFatigueBefore);
            StatusLevelController.IncreaseStatusLevel("Fatigue", 1);
            fatigue.EvaluateLimitMaxFatigue(out float maxFatigueAfter);
            float diff = maxFatigueAfter - maxFatigueBefore;

            fatigue.EvaluateMaxValue(out float maxValueBefore);
            fatigue.MaxValue = Mathf.Clamp(maxValueBefore + diff, 0f, maxFatigueAfter);
            fatigue.CurrentValue = Mathf.Clamp(fatigue.CurrentValue + diff, 0f, maxFatigueAfter);
        }
    }
}
