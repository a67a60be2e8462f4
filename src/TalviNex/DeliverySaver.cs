using Opsive.Shared.Inventory;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.SaveSystem;
using TalviNex.Core.ContentDatabase;


namespace TalviNex
{
    /// <summary>
    /// 납품 인벤토리의 저장 및 로드를 담당하는 클래스입니다.
    /// <br /> <see cref="FixedSizeInventoryAndItemCollectionSaver"/>를 상속받아 납품 인벤토리에 대한 저장을 담당합니다.
    /// </summary>
    public class DeliverySaver : FixedSizeInventoryAndItemCollectionSaver
    {
        /// <summary>
        /// The prefix keeps delivery saves apart from other inventory saves. For example, m_Key
        /// "Shop" gives "Delivery_Shop".
        /// </summary>
        public override string FullKey => $"{_saveKeyPrefix}_{m_Key}";
        private const string _saveKeyPrefix = "Delivery";
    }
}
