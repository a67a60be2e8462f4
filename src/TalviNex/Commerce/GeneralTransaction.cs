/*
 * Moves an item amount from a seller to a buyer and the matching currency the other way, after a
 * chain of checks that each map to one FailReason. TryTransaction runs every check before touching
 * either party, so a failed check returns a report and leaves both sides unchanged. Only after all
 * checks pass does it transfer the item and money, update currency achievements when the seller is
 * the Player, and let the buyer recompute its purchase limit. Any exception thrown along the way,
 * such as Player's location check, is logged and turned into a failed report with reason Unknown.
 */
using Opsive.UltimateInventorySystem.Core;
using TalviNex.StatsAndAchievement;
using UnityEngine;


namespace TalviNex.Commerce
{
    public class GeneralTransaction
    {
        public enum FailReason
        {
            Unknown,
            CurrencyIssue,
            ItemLocationNotValid,
            StockIssue,
            InventoryIssue,
            PurchaseLimit,
        }

        /// <summary>
        /// Result of one TryTransaction call. On success FailReason is left at Unknown, so callers
        /// must read IsSucceed first.
        /// </summary>
        public struct TransactionReport
        {
            public bool IsSucceed;
            public FailReason FailReason;

            public static readonly TransactionReport INVALID = new TransactionReport()
            {
                IsSucceed = false,
                FailReason = FailReason.Unknown,
            };
        }

        private IStoreBuyer _buyer;
        private IStoreSeller _seller;

        public GeneralTransaction(IStoreBuyer buyer, IStoreSeller seller)
        {
            _buyer = buyer;
            _seller = seller;
        }
        
        public TransactionReport TryTransaction(ItemLocation itemLocation, int amount)
        {
            try
            {
                var sellerCatalog = _seller.Catalog;
                // One report is shared by every early return, and each branch sets only the
                // reason.
                var failedResult = new TransactionReport(){IsSucceed = false};

                if (!itemLocation.IsValid() || itemLocation.GetItem() == null)
                {
                    failedResult.FailReason = FailReason.ItemLocationNotValid;
                    return failedResult;
                }
                // Negative amounts are clamped to zero before the seller, the buyer or the price
                // sees them.
                amount = Mathf.Max(0, amount);
                
                var item = itemLocation.GetItem();
                if (!_seller.CanGiveAway(itemLocation, amount))
                {
                    failedResult.FailReason = FailReason.StockIssue;
                    return failedResult;
                }

                if (!_buyer.CanEarn(item, amount))
                {
                    failedResult.FailReason = FailReason.InventoryIssue;
                    return failedResult;
                }
                
                // The unit price comes from the seller's catalog, so the same item can cost
                // differently depending on who sells it.
                var unitPrice = sellerCatalog.GetPrice(item);
                // Price.Multiply counts amounts below one as one: a unit price of 30 with amount 4
                // gives 120, and with amount 0 gives 30.
                var currencyTransfer = unitPrice.Multiply(amount);

                if (!_buyer.CanPay(currencyTransfer))
                {
                    failedResult.FailReason = FailReason.CurrencyIssue;
                    return failedResult;
                }

                // Both the payer and the receiver must accept the currency, and a refusal from
                // either side is reported as CurrencyIssue.
                if (!_seller.CanEarn(currencyTransfer))
                {
                    failedResult.FailReason = FailReason.CurrencyIssue;
                    return failedResult;
                }
                
                // 구매 횟수가 제한됬다.. ?
                if (_buyer.IsPurchaseLimited(currencyTransfer, item, amount))
                {
                    failedResult.FailReason = FailReason.PurchaseLimit;
                    return failedResult;
                }
                
                // 판매처는 물건을 건녛줌...
                _seller.GiveAway(itemLocation, amount);

                // 구매처는 물건을 줌..
                _buyer.Earn(item, amount);
                

                // 구매처는 돈을 냄
                _buyer.Pay(currencyTransfer);
                
                
                // 판매처는 돈을 받음.
                _seller.Earn(currencyTransfer);

                // 구입 시
                if (_seller is Player)
                {
                    // Read after the seller has earned, so the total already includes this sale's
                    // proceeds.
                    int playerRubyGold = InventoryUtility.GetCurrency(currencyTransfer.Currency.name);

                    StatsAndAchievementManager statsAndAchievement = GameplayIngredients.Manager.Get<StatsAndAchievementManager>();
                    // Worked thresholds for Money: a total of 7000 unlocks only the 5000
                    // achievement, 12000 unlocks both, and 4000 unlocks none. WitchMoney uses the
                    // same thresholds with its own achievements, and any other currency unlocks
                    // nothing.
                    switch (currencyTransfer.Currency.name)
                    {
                        case "Money":
                            if (playerRubyGold < 5000)
                            {
                                break;
                            }
                            else if (playerRubyGold >= 10000)
                            {
                                statsAndAchievement.UnlockAchievement("ACH_HAVE_GOLD_10000");
                            }
                            statsAndAchievement.UnlockAchievement("ACH_HAVE_GOLD_5000");
                            break;

                        case "WitchMoney":
                            if (playerRubyGold >= 5000)
                            {
                                if (playerRubyGold >= 10000)
                                {
                                    statsAndAchievement.UnlockAchievement("ACH_HAVE_LUNACOIN_10000");
                                }
                                statsAndAchievement.UnlockAchievement("ACH_HAVE_LUNACOIN_5000");
                            }
                            break;
                    }
                }
                
                // 구입자는 가격을 결정함.
                _buyer.CalculatePurchaseLimit(currencyTransfer, item, amount);

                
                var successReport = new TransactionReport()
                {
                    IsSucceed = true,
                    FailReason = FailReason.Unknown
                };
                return successReport;
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                var errorReport = new TransactionReport()
                {
                    IsSucceed = false,
                    FailReason = FailReason.Unknown
                };
                return errorReport;
            }
        }
    }
}
