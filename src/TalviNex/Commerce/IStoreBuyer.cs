using Opsive.UltimateInventorySystem.Core;

namespace TalviNex.Commerce
{
    /// <summary>
    /// Buyer side of a trade: receiving items and paying money.
    /// </summary>
    public interface IStoreBuyer
    {
        bool CanEarn(Item item, int amount);
        void Earn(Item item, int amount);
        bool CanPay(Price price);
        // 이 메서드가 유효한 역할을 하려면 사전에 CanPay 검사를 반드시 통과해야 함
        void Pay(Price price);
        
        // 하나의 아이템에 구매 시 얼마나 구매할 수 있는지 확인
        bool IsPurchaseLimited(Price price, Item item, int amount);
        // 하나의 아이템에 대해 특정 수량으로 구매 시 알마나 구매할 수 있는지 계산
        void CalculatePurchaseLimit(Price price, Item item, int amount);
    }
}
