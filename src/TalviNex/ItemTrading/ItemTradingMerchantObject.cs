using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using PixelCrushers.DialogueSystem;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.NewInventory.Contents;
using TalviNex.UI.NewInventory.Shared;
using UnityEngine;

namespace TalviNex.ItemTrading
{
    /// <summary>
    /// A villager who trades items for items: its offers are the record of MerchantItemTradingTableAsset under its
    /// key. The catalog lists the offers available now; a trade takes the player's items, scores them for the
    /// chosen offer and gives one offered item per full required score, keeping what is left over for next time.
    /// </summary>
    public class ItemTradingMerchantObject : MonoBehaviour
    {
        private const string INVENTORY_UI_ID = "NewInventory";

        private static readonly List<ItemTradingMerchantObject> _instances = new List<ItemTradingMerchantObject>();

        [SerializeField, Tooltip("비워 두면 대화 액터 이름을 사용합니다.")]
        private string _tableKey;

        private readonly Dictionary<ItemDefinition, int> _carriedScores = new Dictionary<ItemDefinition, int>();

        /// <summary>
        /// The key of this merchant in the trading table: the set key, else its dialogue actor's name, else the
        /// object's name.
        /// </summary>
        public string TableKey
        {
            get
            {
                if (!string.IsNullOrEmpty(_tableKey))
                    return _tableKey;

                var actor = GetComponentInChildren<DialogueActor>(true);
                return actor != null && !string.IsNullOrEmpty(actor.actor) ? actor.actor : name;
            }
        }

        private void OnEnable()
        {
            _instances.Add(this);
        }

        private void OnDisable()
        {
            _instances.Remove(this);
        }

        /// <summary>
        /// The enabled merchant with that actor/table key (or object name) whose offers are in the table.
        /// </summary>
        public static bool TryFindByName(string actorID, out ItemTradingMerchantObject merchantObject)
        {
            merchantObject = _instances.FirstOrDefault(x => x != null && (x.TableKey == actorID || x.name == actorID));
            return merchantObject != null && merchantObject.TryGetRecord(out _);
        }

        public bool TryGetRecord(out MerchantItemTradingTableAsset.Record record)
        {
            record = null;
            var table = MerchantItemTradingTableAsset.Table;
            return table != null && table.TryGetRecord(TableKey, out record) && record != null;
        }

        public IEnumerable<MerchantItemTradingTableAsset.TradeOfferInfo> GetAvailableOffers()
        {
            if (!TryGetRecord(out var record))
                return Enumerable.Empty<MerchantItemTradingTableAsset.TradeOfferInfo>();

            return record.Offers.Where(x => x != null && x.OfferingItem != null && x.IsAvailable);
        }

        /// <summary>
        /// Opens the list of what can be traded for now; picking one calls onSubmit, closing calls onClose.
        /// </summary>
        public void OpenTradingCatalog(Action<ItemDefinition> onSubmit, Action onClose)
        {
            // Made through the default factory so that the player's inventory and wallets are filled in.
            var options = InventoryPageOptions.CreateDefault<ItemTradingCatalogInventoryPageOptions>();
            options.Catalogs = GetAvailableOffers().Select(x => x.OfferingItem).ToArray();
            options.OwnerObject = gameObject;
            options.MerchantObject = GetComponent<StoreMerchantObject>();
            options.OnSubmit = onSubmit;
            options.OnClose = onClose;

            UIManager.GetRootUI("DefaultUI").Open(INVENTORY_UI_ID, options);
        }

        /// <summary>
        /// Opens the trade for one offered item; onEnd is called when the player leaves it.
        /// </summary>
        public void StartTrading(ItemDefinition offeringItem, Action onEnd)
        {
            var offer = GetAvailableOffers().FirstOrDefault(x => x.OfferingItem == offeringItem);
            if (offer == null)
            {
                Debug.LogError($"[{nameof(ItemTradingMerchantObject)}] '{TableKey}'에게 '{(offeringItem ? offeringItem.name : "null")}' 교환 항목이 없습니다.");
                onEnd?.Invoke();
                return;
            }

            bool ended = false;
            void End()
            {
                if (ended)
                    return;
                ended = true;
                onEnd?.Invoke();
            }

            var options = InventoryPageOptions.CreateDefault<TradeDeliveryInventoryPageOptions>();
            options.OfferingItem = offeringItem;
            options.InitialScore = _carriedScores.TryGetValue(offeringItem, out int carried) ? carried : 0;
            options.RequiredScorePerItem = Mathf.Max(1, offer.EvaluatedRequireScorePerItem);
            options.OnEvaluateGivingItemScore = offer.EvaluateGiveScore;
            options.OnTradePerformed = items => PerformTrade(offer, items);
            options.OnCancel = End;
            options.OnClose = End;

            UIManager.GetRootUI("DefaultUI").Open(INVENTORY_UI_ID, options);
        }

        private TradeDeliveryInventoryPageOptions.TradeResult PerformTrade(MerchantItemTradingTableAsset.TradeOfferInfo offer, ItemInfo[] givenItems)
        {
            if (givenItems == null || givenItems.Length == 0)
                return TradeDeliveryInventoryPageOptions.TradeResult.Failed;

            var inventory = InventoryUtility.PlayerInventory;
            if (inventory == null)
                return TradeDeliveryInventoryPageOptions.TradeResult.Failed;

            int required = Mathf.Max(1, offer.EvaluatedRequireScorePerItem);
            _carriedScores.TryGetValue(offer.OfferingItem, out int carried);
            int total = carried + givenItems.Sum(x => x.Item != null ? offer.EvaluateGiveScore(new ItemAmount(x.Item, x.Amount)) : 0);
            int rewardCount = total / required;

            if (rewardCount > 0)
            {
                var reward = new ItemInfo(InventorySystemManager.CreateItem(offer.OfferingItem), rewardCount);
                if (InventoryUtility.CanAddItem(inventory, reward) < rewardCount)
                    return TradeDeliveryInventoryPageOptions.TradeResult.NotEnoughSpaceToReceive;
            }

            foreach (var given in givenItems)
            {
                if (given.Item != null && given.Amount > 0)
                    InventoryUtility.RemoveItem(inventory, given);
            }

            _carriedScores[offer.OfferingItem] = total % required;
            if (rewardCount <= 0)
                return TradeDeliveryInventoryPageOptions.TradeResult.Stashed;

            InventoryUtility.AddItem(inventory, new ItemInfo(InventorySystemManager.CreateItem(offer.OfferingItem), rewardCount));
            return TradeDeliveryInventoryPageOptions.TradeResult.Succeed;
        }
    }
}
