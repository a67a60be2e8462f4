namespace TalviNex.UI.NewInventory.Contents
{
    using System;
    using UnityEngine.Localization;
    using TalviNex.UI.NewInventory.Shared;
    using Opsive.UltimateInventorySystem.Core.InventoryCollections;
    using Opsive.UltimateInventorySystem.Exchange;

    /// <summary>
    /// 획득 아이템 선택창 페이지 UI 옵션입니다.
    /// </summary>
    [Serializable]
    public class BasicItemReceiverInventoryPageOptions : StorageInventoryPageOptions
    {
        /// <summary>
        /// 테이블 타이틀(현지화 키)입니다.
        /// </summary>
        public LocalizedString TableTitle = default;
    }
}
