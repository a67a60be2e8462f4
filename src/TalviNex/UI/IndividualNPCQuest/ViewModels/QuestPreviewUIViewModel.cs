/*
 * Fills the quest preview panel from a QuestListItemUIModel. Title and summary come straight from
 * the model; the quest instance is then looked up by ID to decide how the reward slots are filled.
 * A quest with delivery data shows one slot per delivery reward, with currency amounts resolved
 * through the quest giver's delivery client. Any other quest shows the reward icons from
 * QuestInfoTable without amounts. Slots past the reward count are hidden, and _onPageUpdated fires
 * once every slot is set.
 */
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.Delivery.Potion;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using PixelCrushers.QuestMachine;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalviNex.UI.IndividualNPCQuest.ViewModels
{
    public class QuestPreviewUIViewModel : UIViewModel
    {
        private string _questID;
        private string _title;
        private string _questSummary;
        [SerializeField] private UnityEvent _onPageUpdated = new();
        [SerializeField] private Image _titleBoxImageView;
        [SerializeField] private TextMeshProUGUI _titleView;
        [SerializeField] private Image _summaryBoxImgaeView;
        [SerializeField] private TextMeshProUGUI _questSummaryView;
        [SerializeField] private ItemSlotUIView[] _itemSlotUIViews;

        /// <summary>
        /// Set by SetContent and read by SetDeliveryQuestRewardData, which needs the giver ID and
        /// delivery data of the same quest.
        /// </summary>
        private PixelCrushers.QuestMachine.Quest _questInstance;
        
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                _titleView.text = _title;
            }
        }

        public string QuestSummary
        {
            get => _questSummary;
            set
            {
                _questSummary = value;
                _questSummaryView.text = _questSummary;
            }
        }

        /// <summary>
        /// True when DeliveryQuestUtility returns delivery data for the current quest instance. It
        /// is recomputed on every SetContent.
        /// </summary>
        public bool IsDeliveryQuest { get; private set; }

        public void SetContent(QuestListItemUIModel itemUIModel)
        {
            _questID = itemUIModel.ID;
            Title = itemUIModel.Name;
            QuestSummary = itemUIModel.Summary;

            _questInstance = QuestMachine.GetQuestInstance(_questID);
            
            DeliveryData deliveryData =  DeliveryQuestUtility.GetDeliveryData(_questInstance);
            if (deliveryData != null)
            {
                IsDeliveryQuest = true;
            }
            else
            {
                IsDeliveryQuest = false;
            }
            
            if (IsDeliveryQuest)
            {
                var deliveryRewards = deliveryData.RewardList;
                
                // For example, 4 slots and 2 rewards show slots 0 and 1 and hide slots 2 and 3
                // with zero icon opacity.
                for (int slotIndex = 0; slotIndex < _itemSlotUIViews.Length; slotIndex++)
                {
                    if (deliveryRewards.Length > slotIndex)
                    {
                        var reward = deliveryRewards[slotIndex];
                        // Resetting state and opacity first makes a slot hidden by an earlier
                        // preview visible again.
                        _itemSlotUIViews[slotIndex].SetState(ItemSlotUIViewState.Normal);
                        _itemSlotUIViews[slotIndex].IconOpacity = 1f;
                        SetDeliveryQuestRewardData(_itemSlotUIViews[slotIndex], reward);
                    }
                    else
                    {
                        _itemSlotUIViews[slotIndex].SetState(ItemSlotUIViewState.Hidden);
                        _itemSlotUIViews[slotIndex].IconOpacity = 0f;
                    }
                }

            }
            else
            {
                var questInfoModel = ContentDatabaseHandler.GetTable<QuestInfoTable>().GetQuestInfoModel(_questInstance);
                
                for (int slotIndex = 0; slotIndex < _itemSlotUIViews.Length; slotIndex++)
                {
                    if (questInfoModel.RewardIcons.Length > slotIndex)
                    {
                        _itemSlotUIViews[slotIndex].SetSprite(questInfoModel.RewardIcons[slotIndex]);
                        // These rewards are icons only. The amount is cleared because
                        // SetDeliveryQuestRewardData may have set one on this slot in an earlier
                        // call.
                        _itemSlotUIViews[slotIndex].ClearAmountTotal();
                        _itemSlotUIViews[slotIndex].SetState(ItemSlotUIViewState.Normal);
                        _itemSlotUIViews[slotIndex].IconOpacity = 1f;
                    }
                    else
                    {
                        _itemSlotUIViews[slotIndex].SetState(ItemSlotUIViewState.Hidden);
                        _itemSlotUIViews[slotIndex].IconOpacity = 0f;
                    }
                }
            }
            
            _onPageUpdated?.Invoke();
        }

        /// <summary>
        /// Delivery data is fetched again from _questInstance rather than passed in. The currency
        /// amount is computed from the giver's GameObject and the quest's offering list.
        /// </summary>
        private void SetDeliveryQuestRewardData(ItemSlotUIView itemSlot, IDeliveryReward reward)
        {
            DeliveryData deliveryData = DeliveryQuestUtility.GetDeliveryData(_questInstance);
            string questGiverID = _questInstance.questGiverID.value;
            
            // Only currency rewards are drawn; other reward kinds, and rewards whose giver is not
            // found, leave the slot empty.
            if (reward is IRewardCurrencyAmount currencyReward)
            {
                // If TryGetDeliveryClient fails, the slot is hidden again even though SetContent
                // already set it to Normal.
                if (!DeliveryManager.TryGetDeliveryClient(questGiverID, out var giver))
                {
                    itemSlot.SetState(ItemSlotUIViewState.Hidden);
                    itemSlot.IconOpacity = 0f;
                    return;
                }
                var currency = currencyReward.GetCurrencyAmount(giver.gameObject, deliveryData.OfferingList);

                itemSlot.SetSprite(currency.Currency.Icon);
                itemSlot.SetAmountTotal(currency.Amount);
                
                return;
            }

            itemSlot.SetState(ItemSlotUIViewState.Hidden);
            itemSlot.IconOpacity = 0f;
        }
        
        public void ShowOrHidePreviewContainer(bool isShowing)
        {
            // Requires an Image component on this GameObject and looks it up on every call.
            gameObject.GetComponent<Image>().enabled = isShowing;
            _titleBoxImageView.gameObject.SetActive(isShowing);
            _summaryBoxImgaeView.gameObject.SetActive(isShowing);
        }
        
        protected override void BindViews() {}

        protected override void UnbindViews() {}
    }
}
