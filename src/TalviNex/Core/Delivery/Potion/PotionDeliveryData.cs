/*
 * A ScriptableObject describing one kind of potion delivery: its level theme, difficulty, offering
 * selection rules, localized texts, the quest givers it belongs to, and reward values per giver.
 * CreateOfferingList rolls the requested items and binds the asset to the quest's data container,
 * so OfferingList reads through to that container. Rewards are paid by a nested
 * PotionDeliveryReward, which finds the paying giver and merchant next to the client object. The
 * reward is either a multiple of the offered items' sale prices or a flat amount. OnValidate keeps
 * one reward row per owning giver ID.
 */
using System.Linq;
using System.Collections.Generic;
using NaughtyAttributes;
using TalviNex.Core.ContentDatabase;
using TalviNex.LevelTheme;
using TalviNex.Utility;
using UnityEngine;
using UnityEngine.Localization;
using PixelCrushers;
using Opsive.UltimateInventorySystem.Exchange;

namespace TalviNex.Core.Delivery.Potion
{
    [CreateAssetMenu(menuName = "TalviNex/Etc/PotionDeliveryData", order = -200)]
    public class PotionDeliveryData : DeliveryData
    {
        [SerializeField, Label("레벨 테마")]
        private LevelThemeType _levelThemeType;

        [SerializeField, Label("난이도")]
        private PotionDeliveryDifficulty _difficulty;

        [SerializeField, Label("납품 목록 생성 조건")]
        private OfferingItemSelectConditionSet[] _offeringItemSelectConditionSets;

        [SerializeField, Label("퀘스트 이름")]
        private StringField _questName;

        [SerializeField, Label("퀘스트 시놉시스")]
        private LocalizedString _questSynopsysText;

        [SerializeField, Label("납품 보상 데이터")]
        private RewardValue[] _rewardValues;

        /// <summary>
        /// A mask over the listed giver IDs, all three set by default; IsContainsQuestGiver and
        /// OnValidate both read it.
        /// </summary>
        [SerializeField, StringMaskData("Diane", "Aurea", "WitchCatalog"), Label("퀘스트 제공자 목록")]
        private StringMask _ownerQuestGiverIDs = new StringMask(new string[] { "Diane", "Aurea", "WitchCatalog", });

        /// <summary>
        /// Stays null until CreateRewardInformation runs, so RewardInformation returns null before
        /// then.
        /// </summary>
        private DeliveryData.RewardData _rewardData;

        /// <summary>
        /// Set by CreateOfferingList, and each call replaces it, so OfferingList returns the list
        /// of the container passed most recently.
        /// </summary>
        internal PotionDeliveryQuestDataContainer _questDataContainer;

        /// <summary>
        /// Built once, on the first read of RewardList, and reused afterwards.
        /// </summary>
        private IDeliveryReward[] _rewardList;

        public LevelThemeType LevelThemeType => _levelThemeType;

        public PotionDeliveryDifficulty Difficulty => _difficulty;

        public override ISlotItem[] OfferingList
        {
            get
            {
                if (_questDataContainer != null)
                {
                    return _questDataContainer.OfferingList;
                }

                return null;
            }
        }

        public StringField QuestName => _questName;

        public string QuestSynopsysText
        {
            get
            {
                if (!_questSynopsysText.IsEmpty)
                {
                    return _questSynopsysText.GetLocalizedString();
                }

                return string.Empty;
            }
        }

        public override DeliveryData.RewardData RewardInformation => _rewardData;

        public void CreateRewardInformation(string npcID)
        {
            // The currency shown for the reward is looked up by the NPC ID passed in.
            var currencyInfo = ContentDatabaseHandler.GetTable<CurrencyInfoTableAsset>().GetCurrencyInfo(npcID);

            _rewardData = new DeliveryData.RewardData()
            {
                Name = currencyInfo.Name,
                Description = currencyInfo.Description,
                Icon = currencyInfo.Icon_20x20,
                ResultIcon = currencyInfo.DeliveryResultIcon,
            };
        }

        public override IDeliveryReward[] RewardList
        {
            get
            {
                if (_rewardList is null)
                {
                    _rewardList = new IDeliveryReward[] { new PotionDeliveryReward(_rewardValues), };    
                }

                return _rewardList;
            }
        }

        private void OnValidate()
        {
            if (_rewardValues is null)
            {
                return;
            }

            // The old rows are copied so that their values can be carried over after the array is
            // replaced.
            PotionDeliveryData.RewardValue[] oldRewardValues = (PotionDeliveryData.RewardValue[])_rewardValues.Clone();

            // One row per giver selected in the mask. For example, with Diane and Aurea selected
            // and old rows for Diane (1.5, factor) and WitchCatalog, the result is Diane (1.5,
            // factor) and Aurea (0, factor by default); the WitchCatalog row is dropped.
            _rewardValues = _ownerQuestGiverIDs.Values.Select(x => new RewardValue(){ QuestGiverID = x }).ToArray();

            foreach (PotionDeliveryData.RewardValue reward in _rewardValues)
            {
                if (oldRewardValues.TryFind(x => x.QuestGiverID.Equals(reward.QuestGiverID), out PotionDeliveryData.RewardValue oldReward))
                {
                    reward.IsFactor = oldReward.IsFactor;
                    reward.Value = oldReward.Value;
                }
            }
        }

        public ISlotItem[] CreateOfferingList(PotionDeliveryQuestDataContainer questDataContainer)
        {
            _questDataContainer = questDataContainer;
            
            List<ISlotItem> offeringItemList = new();

            // Each condition set picks one item in order. The filter passed to SelectItem holds
            // the definitions of the items already picked, so at index 2 it holds those of items 0
            // and 1.
            for (int challengeIndex = 0; challengeIndex < _offeringItemSelectConditionSets.Length; challengeIndex++)
            {
                // Since every earlier pass added exactly one item, the range covers the whole list
                // so far; the cast assumes every picked item is a SlotItemAmount.
                var filterItemDefinitions = challengeIndex > 0 ? offeringItemList.GetRange(0, challengeIndex).Select(x => ((SlotItemAmount)x).ItemDefinition) : null;
                var offeringCondition = _offeringItemSelectConditionSets[challengeIndex];

                var slotItem = offeringCondition.SelectItem(filterItemDefinitions);

                if (slotItem is null)
                {
                    Debug.LogError("[납품 목록 추출] 조건을 만족하는 아이템이 존재하지 않습니다.", this);
                    // A single unmatched condition set discards the whole list, so the caller
                    // receives null rather than a partial list.
                    return null;
                }

                offeringItemList.Add(slotItem);
            }

            return offeringItemList.ToArray();
        }

        public bool IsContainsQuestGiver(string questGiverID)
        {
            return _ownerQuestGiverIDs.HasFlag(questGiverID);
        }

        /// <summary>
        /// Value is a price multiplier when IsFactor is true and a flat currency amount otherwise.
        /// </summary>
        [System.Serializable]
        private class RewardValue
        {
            public string QuestGiverID;
            public float Value;

            public bool IsFactor = true;
        }

        private class PotionDeliveryReward : IRewardCurrencyAmount, IDeliveryReward
        {
            private readonly RewardValue[] _rewardValues;

            public PotionDeliveryReward(RewardValue[] rewardValues)
            {
                _rewardValues = rewardValues;
            }

            void IDeliveryReward.Pay(GameObject client, IReadOnlyCollection<ISlotItem> offeringItems)
            {
                InventoryUtility.GiveCurrency(GetCurrencyAmount(client, offeringItems));
            }

            public CurrencyAmount GetCurrencyAmount(GameObject client, IReadOnlyCollection<ISlotItem> offeringItems)
            {
                // The giver and the merchant are both searched among the children of the client's
                // parent. A missing giver, reward row or merchant yields the default amount.
                var questGiver = client.transform.parent.GetComponentInChildren<PixelCrushers.QuestMachine.QuestGiver>();

                if (!questGiver)
                {
                    return default(CurrencyAmount);
                }

                if (!_rewardValues.TryFind(x => x.QuestGiverID.Equals(questGiver.id.value), out RewardValue rewardData))
                {
                    return default(CurrencyAmount);
                }

                var merchant = client.transform.parent.GetComponentInChildren<StoreMerchantObject>();

                if (!merchant)
                {
                    return default(CurrencyAmount);
                }

                var currency = merchant.Currency;

                // For example, offerings of 3 items at a sale price of 10 and 1 item at 25 total
                // 55; with Value 1.2 the payout is RoundToInt(66) = 66. Offered items that are not
                // SlotItemAmount add nothing.
                if (rewardData.IsFactor)
                {
                    int totalPrice = 0;
                    foreach (var offeringItem in offeringItems)
                    {
                        if (offeringItem is SlotItemAmount offeringItemAmount)
                        {
                            var currencyAlias = ContentDatabaseHandler.GetTable<CurrencyInfoTableAsset>().GetCurrencyAlias(currency);

                            var itemBasePrice = ContentDatabaseHandler.GetTable<ItemPriceRuleTableAsset>().GetSalePrice(offeringItemAmount.ItemDefinition, currencyAlias);
                            var price = itemBasePrice.Amount;

                            totalPrice += price * offeringItemAmount.Amount;
                        }
                    }

                    return new CurrencyAmount(currency, Mathf.RoundToInt(totalPrice * rewardData.Value));
                }

                // In flat mode the item prices are ignored: Value 150.4 pays 150.
                return new CurrencyAmount(currency, Mathf.RoundToInt(rewardData.Value));
            }
        }
    }
}
