namespace TalviNex.UI.NewInventory.Contents
{
    using System;
    using Opsive.UltimateInventorySystem.Core.DataStructures;
    using TalviNex.UI.NewInventory.Shared;

    /// <summary>
    /// isAvailable is the page's own predicate result; a stack the predicate rejects is still
    /// reported so the caller decides what to do.
    /// </summary>
    [Serializable]
    public class SubmitInventoryPageOptions : InventoryPageOptions
    {
        // 올바르지 않은 정보라면, itemStack.GetItem()의 반환값은 null이 됩니다.
        public delegate void SubmitCallback(ItemStack itemStack, bool isAvailable);
        /// <summary>
        /// 제출될 경우 실행될 콜백입니다.
        /// </summary>
        public SubmitCallback OnSubmit;
        /// <summary>
        /// 취소 시 실행될 콜백입니다.
        /// </summary>
        public System.Action OnCancel;
    }
}
