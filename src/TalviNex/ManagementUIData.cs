using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.UI.NewDelivery.Shared.Models;

namespace TalviNex
{
    /// <summary>
    /// 관리 UI 데이터 클래스
    /// </summary>
    public class ManagementUIData : NewDeliverySystemBridgeData
    {
        /// <summary>
        /// 관리 대상 객체
        /// </summary>
        public IManageable Target { get; }

        /// <summary>
        /// 관리 데이터
        /// </summary>
        public ManagementData ManagementData { get; }

        /// <summary>
        /// 유저 인벤토리
        /// </summary>
        public Inventory UserInventory { get; }

        /// <summary>
        /// 관리 UI 데이터 생성자
        /// </summary>
        public ManagementUIData(ManagementData data, IManageable target, Inventory userInventory)
        {
            // The stored values are taken as given; null data, target or inventory are accepted
            // here and only surface when the screen reads them.
            ManagementData = data;
            Target = target;
            UserInventory = userInventory;
        }
    }

    /// <summary>
    /// 빗자루 관리 UI 데이터 클래스
    /// </summary>
    public class BroomStickManagementUIData : ManagementUIData
    {
        /// <summary>
        /// 성공 연출 시퀀스 코루틴
        /// </summary>
        public System.Collections.IEnumerator SuccessEffect { get; }

        /// <summary>
        /// 관리 UI 데이터 생성자
        /// </summary>
        public BroomStickManagementUIData
        (
            ManagementData data,
            IManageable target,
            Inventory userInventory,
            System.Collections.IEnumerator successEffectSequence
        ) : base(data, target, userInventory)
        {
            // The success effect is kept as the enumerator itself, so the screen that runs it
            // consumes that instance.
            this.SuccessEffect = successEffectSequence;
        }
    }

    /// <summary>
    /// 냄비 관리 UI 데이터 클래스
    /// </summary>
    public class PotManagementUIData : ManagementUIData
    {
        /// <summary>
        /// 냄비 이름
        /// </summary>
        public string PotName { get; }

        /// <summary>
        /// 종료 시 호출되는 콜백
        /// </summary>
        public System.Action ExitCallback { get; }

        /// <summary>
        /// 관리 UI 데이터 생성자
        /// </summary>
        public PotManagementUIData(
            ManagementData data, 
            IManageable target,
            Inventory userInventory,
            string potName,
            System.Action exitCallback) : base(data, target, userInventory)
        {
            PotName = potName;
            // This callback takes no argument, unlike the Action<bool> result that
            // OpenManagementUI assigns through ExitCallback on the broom data.
            ExitCallback = exitCallback;
        }
    }
}
