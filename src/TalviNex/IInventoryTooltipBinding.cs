/*
 * Contract for a child component tied to one tooltip flag, prepared for each target item and run
 * on submit.
 */
namespace TalviNex
{
    using Opsive.UltimateInventorySystem.Core.DataStructures;

    public interface IInventoryTooltipBinding
    {
        InventoryTooltipMenuItems.TooltipItems TooltipItem { get; }
        void SetUp(ItemInfo itemInfo);
        void Action(ItemInfo itemInfo);
    }
}
