/*
 * Unlocks the all-tools achievement once the player character's tool controller reports that the
 * wand, mop and watering can are all available.
 */
using UnityEngine;

namespace TalviNex.StatsAndAchievement {
    public class EquipAllToolsAchievementUnlocker : IAchievementsUnlocker {
        public void Unlock(StatsAndAchievementManager manager) {
            var toolController = PlayerCharacterFinder.GetComponentOfPC<TalviNex.ToolController>();
            // If the player character has no tool controller, the unlock is skipped instead of
            // throwing.
            if (toolController != null
                && toolController.IsAvailableTool(Tool.Type.Wand)
                && toolController.IsAvailableTool(Tool.Type.Mop)
                && toolController.IsAvailableTool(Tool.Type.WateringCan)) {
                manager.UnlockAchievement("ACH_EQUIP_ALL_WITCHTOOL");
            }
        }
    }
}
