/*
 * Shared base for any party that trades with a store, acting as both buyer and seller. Currency
 * handling is concrete here: a party may pay or receive only the currencies listed through
 * SetPayableCurrency, and amounts reach its Wallet through one reused single-element array. Item
 * handling and the catalog are left to subclasses, and the purchase-limit hooks default to no
 * limit and no update.
 */
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;

namespace TalviNex.Commerce
{
    public abstract class StoreContracter : IStoreBuyer, IStoreSeller
    {
        /// <summary>
        /// Starts empty, so CanPay and CanEarn(Price) return false until SetPayableCurrency is
        /// called.
        /// </summary>
        private List<Currency> _payableCurrency = new List<Currency>();
        /// <summary>
        /// Holds the amount for the current wallet call, and each call overwrites slot 0.
        /// </summary>
        private CurrencyAmount[] _cacheArray = new CurrencyAmount[1];

        public readonly Wallet Wallet;
        public abstract IStoreCatalog Catalog { get; }
        
        protected StoreContracter(Wallet wallet)
        {
            this.Wallet = wallet;
        }

        public virtual void SetPayableCurrency(Currency[] currencies)
        {
            // Replaces the previous list rather than appending to it.
            _payableCurrency.Clear();
            _payableCurrency.AddRange(currencies);
        }
        
        /// <summary>
        /// Checks only that the currency is accepted, not any wallet limit.
        /// </summary>
        public virtual bool CanEarn(Price price)
        {
            if (!CheckPayableCurrency(price.Currency))
                return false;
            
            return true;
        }
        /// <summary>
        /// The wallet's bool result is discarded, here and in Pay.
        /// </summary>
        public virtual void Earn(Price price) => AddMoney(new CurrencyAmount(price.Currency, price.Amount));
        public virtual bool CanPay(Price price)
        {
            if (!CheckPayableCurrency(price.Currency))
                return false;

            // For example, a price of 80 passes with 100 of that currency in the wallet and fails
            // with 50.
            return HasEnoughMoney(new CurrencyAmount(price.Currency, price.Amount));
        }

        public virtual void Pay(Price price) => SubtractMoney(new CurrencyAmount(price.Currency, price.Amount));
        
        /// <summary>
        /// 일반적으로 NPC 상인은 구매 제한이 없습니다. 플레이어는 특정 횟수 이상 구매하지 않습니다.
        /// </summary>
        public virtual bool IsPurchaseLimited(Price price, Item item, int amount) => false;
        
        /// <summary>
        /// 거래가 완료된 뒤 구매한 아이템의 가격을 갱신할 수 있습니다.
        /// 아이템을 팔 때마다 가격이 일정비율 올라가게 하고 싶거나,
        /// 팔수록 할인 해주고 싶은 경우 사용합니다.
        /// </summary>
        public virtual void CalculatePurchaseLimit(Price price, Item item, int amount)
        {
            // Do nothing...
        }

        #region Store Transaction - Items
        // Buy or Sell
        public abstract bool CanGiveAway(ItemLocation itemLocation, int amount);
        public abstract void GiveAway(ItemLocation itemLocation, int amount);
        public abstract bool CanEarn(Item item, int amount);
        public abstract void Earn(Item item, int amount);
        #endregion

        #region Store Transaction - Currency
        public CurrencyAmount GetMoney(Currency currency) => Wallet.Get(currency);
        
        /// <summary>
        /// Matches by currency ID, and a null currency is never payable.
        /// </summary>
        public bool CheckPayableCurrency(Currency currency)
        {
            if (currency == null) return false;
            foreach (var payableCurrency in _payableCurrency)
                if (payableCurrency.ID == currency.ID)
                    return true;

            return false;
        }

        /// <summary>
        /// All three helpers route through UseCache, so the wallet receives the same array object
        /// on every call.
        /// </summary>
        private bool HasEnoughMoney(CurrencyAmount money) => Wallet.HasEnough(UseCache(money));
        private bool SubtractMoney(CurrencyAmount money) => Wallet.Pay(UseCache(money));
        private bool AddMoney(CurrencyAmount money) => Wallet.Add(UseCache(money));

        private CurrencyAmount[] UseCache(CurrencyAmount amount)
        {
            _cacheArray[0] = amount;
            return _cacheArray;
        }
        #endregion
    }
}
