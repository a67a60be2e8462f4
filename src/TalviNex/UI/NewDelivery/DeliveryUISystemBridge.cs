/*
 * Runs a delivery screen that lists what an order asks for, what the player holds and has already
 * stashed, and what it pays, then moves items when the player submits. OnConnect caches the
 * client, order, offered items, stash collection and exit callback. OnRefresh and
 * CreateOfferListQuery build the reward row and one row per item from that cached state. OnSubmit
 * sorts the input into failure, stash or completion, removes the items and starts a timed sequence
 * that unblocks input again. OnClose passes whether the order was completed to the exit callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.Delivery;
using TalviNex.Core.Delivery.Potion;
using TalviNex.UI.Core;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.NewDelivery.Shared;
using TalviNex.UI.NewDelivery.Shared.Models;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace TalviNex.UI.NewDelivery
{
    public partial class DeliveryUISystemBridge : NewDeliveryUISystemBridge
    {
        /// <summary>
        /// Index into an encyclopedia entry's task list; ExecuteSubmit adds each delivered Candy
        /// item's amount to the score of the task at this index.
        /// </summary>
        private const int INDEXOF_POTION_USAGE_COUNT_TASK = 1;
        /// <summary>
        /// PreventDefault is only OnSubmit's starting value and ends it with no effect; Failure
        /// shows the failure message; Stashed and DeliveryComplete both move items but run
        /// different follow-up sequences.
        /// </summary>
        private enum SubmitResult { PreventDefault, Failure, Stashed, DeliveryComplete }

        [SerializeField, Label("UI 이름 텍스트")] private LocalizedString _uiNameString;
        [SerializeField, Label("화면이 깜빡인 직후일 때")] private UnityEvent _onAfterBlink;
        [SerializeField, Label("납품 실패 텍스트")] private LocalizedString _failureString;
        [SerializeField, Label("납품 완료 팝업 프리팹")] private PopupBase _deliveryCompletePopupPrefab;

        public override string RequiredDataTypeName => "DeliverySystemBridgeData";

        private DeliveryClient _client;
        private Action<bool> _exitCallback;

        private DeliveryData _deliveryOfferData;
        private ISlotItem[] _offeringList;
        /// <summary>
        /// Decides the counter type, whether auto-fill is offered, whether the stash is used, and
        /// which submission check applies.
        /// </summary>
        private bool _isInstantDelivery;

        /// <summary>
        /// This order's stash. It stays null when no stashing inventory was supplied, and every use
        /// of it is null-conditional.
        /// </summary>
        private ItemCollection _stashingItemCollection;

        /// <summary>
        /// Set only by a DeliveryComplete submit and reset on connect. Instant rows read it to show
        /// their full amount, and OnClose passes it to the exit callback.
        /// </summary>
        private bool _isDeliveryComplete = false;

        /// <summary>
        /// Stashed deliveries use a counter limited to what the stash still lacks (the list's DeliveryReform cap),
        /// instant ones the order's total (Delivery).
        /// </summary>
        protected override AdjustCounterType InputType => _isInstantDelivery ? AdjustCounterType.Delivery : AdjustCounterType.DeliveryReform;
        protected override bool IsAutoFillAvailable => !_isInstantDelivery; // Instant delivery 일 땐 AutoFillAvailable 버튼 제공하지 않습니다.

        
        
        protected override void OnConnect(IUIData viewData)
        {
            // On a wrong data type the method returns before base.OnConnect, so no field is
            // replaced.
            if (viewData is not DeliverySystemBridgeData data)
            {
                Debug.LogError($"[{nameof(DeliveryUISystemBridge)}] 지정 된 데이터 {viewData}는 {nameof(DeliverySystemBridgeData)} 유형이 아닙니다.");
                return;
            }
            
            _client = data.Client;
            _deliveryOfferData = data.OfferData;
            _offeringList = data.OfferingList;
            _isInstantDelivery = data.IsInstantDelivery;

            // The collection is looked up with the order's key, so each order reads and fills its
            // own stash.
            _stashingItemCollection = data.StashingInventory?.GetItemCollection(_deliveryOfferData.Key);
            _exitCallback = data.ExitCallback;

            // Without this reset, a reused bridge would report a previous order's completion on
            // close.
            _isDeliveryComplete = false;
            
            base.OnConnect(viewData);
        }

        protected override void OnDisconnect()
        {
            // _isInstantDelivery and _isDeliveryComplete are left as they are; only the references
            // are dropped.
            _client = null;
            _deliveryOfferData = null;
            _offeringList = null;
            _stashingItemCollection = null;
            _exitCallback = null;
            
            base.OnDisconnect();
        }

        protected override void OnRefresh()
        {
            UIContext.Title = _uiNameString.GetLocalizedString();
            UIContext.ContentTitle = _deliveryOfferData.DeliveryName.GetLocalizedString();

            RefreshResultContent();
        }

        protected override void UpdateResultIcon(Sprite icon)
        {
            _resultPresenter.SetDefaultResultIconLayout();
            _resultPresenter.ResultIcon = icon;
        }
        
        /// <summary>
        /// For a potion order, the reward information is rebuilt for this client before
        /// RewardInformation is read. Each reward then becomes an (icon, secondary icon, amount)
        /// tuple, and an unrecognized reward kind throws InvalidCastException.
        /// </summary>
        private void RefreshResultContent()
        {
            if (!HasContext) return;
            
            // 유동적인 보상 정보
            if (_deliveryOfferData is PotionDeliveryData potionDelivery)
            {
                // 포션 데이터
                potionDelivery.CreateRewardInformation(_client.Key);
            }
            
            // 고정된 보상 정보
            var rewardData = _deliveryOfferData.RewardInformation;
            
            // 보상 정보 -> 아이콘, 재화 아이콘, 갯수
            (Sprite primarySprite, Sprite secondarySprite, int? amount)[] rewardPairs = _deliveryOfferData.RewardList
                .Select(deliveryReward =>
                {
                    // Switch arms are tried in order, so a reward that is both a
                    // RewardCurrencyAmount and an IRewardCurrencyAmount uses the fixed amount, not
                    // the calculated one.
                    return deliveryReward switch {
                        RewardItemAmount itemReward => GetItemSpriteAmountPair(itemReward),
                        RewardCurrencyAmount currencyReward => GetCurrencySpriteAmountPair(currencyReward),
                        IRewardCurrencyAmount calcCurrencyReward => GetCalculatedCurrencySpriteAmountPair(calcCurrencyReward),
                        _ => throw new InvalidCastException()
                    };
                })
                .ToArray();
            
            // The result icon is set even when no reward rows follow and the info panel is hidden.
            UpdateResultIcon(rewardData.ResultIcon);

            // 장식을 제외한 보상 존재 여부
            if (rewardPairs.Length != 0)
            {
                _resultPresenter.RewardInfo_Show(rewardPairs);
            }
            else
            {
                _resultPresenter.HideInfo();
            }
        }
        
        private (Sprite primarySprite, Sprite secondarySprite, int? amount) GetItemSpriteAmountPair(RewardItemAmount itemReward)
        {
            ItemDefinitionAmount itemReceiptDefinition = itemReward.ItemAmount;
            return (InventoryPredefinedRule.Default.GetItemIcon(itemReceiptDefinition.ItemDefinition),
                    InventoryPredefinedRule.Default.GetItemCategoryIcon(itemReceiptDefinition.ItemDefinition),
                    itemReceiptDefinition.Amount);
        }
        
        private (Sprite primarySprite, Sprite secondarySprite, int? amount) GetCurrencySpriteAmountPair(RewardCurrencyAmount currencyReward)
        {
            CurrencyAmount currencyAmount = currencyReward.CurrencyAmount;
            return (currencyAmount.Currency.Icon,
                    null,
                    currencyAmount.Amount);
        }
        
        private (Sprite primarySprite, Sprite secondarySprite, int? amount) GetCalculatedCurrencySpriteAmountPair(IRewardCurrencyAmount currencyReward)
        {
            // The amount is computed from the client's GameObject and the offered items, so it can
            // differ between clients and orders.
            CurrencyAmount currencyAmount = currencyReward.GetCurrencyAmount(_client.gameObject, _offeringList);
            return (currencyAmount.Currency.Icon,
                    null,
                    currencyAmount.Amount);
        }

        /// <summary>
        /// The query is lazy, so inventory and stash counts are read when the list enumerates it,
        /// not when this method returns. Each row's DataID is the definition name, which
        /// ExecuteSubmit later uses to look the definition up again.
        /// </summary>
        public override IEnumerable<INewDeliveryItemUISchema> CreateOfferListQuery()
        {
            return _offeringList.Select(offerItem => (SlotItemAmount)offerItem)
                                .Select(offerItem => new ItemDefinitionAmount(offerItem.ItemDefinition, offerItem.Amount))
                                .Select(offerData =>
                                        {
                                            ItemDefinition definition = offerData.ItemDefinition;
                                            string dataID = definition.name;
                                            
                                            int inventoryCount = InventoryUtility.GetItemCount(null, definition);
                                            
                                            // 아이템이 바로 납품 된 상태라면, 모두 처리 된 것으로 처리
                                            int inputCount = 0;
                                            if (_isInstantDelivery)
                                            {
                                                // Instant rows are prefilled with what the player
                                                // holds, capped at the order amount. For an order of
                                                // 5, holding 3 gives 3 and holding 8 gives 5. After
                                                // completion the row shows 5 even though the items
                                                // have left the inventory. Stashed rows start at 0.
                                                inputCount = _isDeliveryComplete ? offerData.Amount : Mathf.Clamp(inventoryCount, 0, offerData.Amount);
                                            }
                                            
                                            return new NewDeliveryItemUIModel
                                            {
                                                DataID = dataID,
                                                Icon = InventoryPredefinedRule.Default.GetItemIcon(definition),
                                                CategoryIcon = InventoryPredefinedRule.Default.GetItemCategoryIcon(definition),
                                                Text = InventoryPredefinedRule.Default.GetItemName(definition),
                                                InputAmount = inputCount,
                                                InventoryAmount = inventoryCount,
                                                StashedAmount = _stashingItemCollection?.GetItemAmount(definition) ?? 0,
                                                TotalAmount = offerData.Amount
                                            };
                                        });
        }

        protected override void OnAutoFillOffers()
        {
            // This is reached only for stashed deliveries, because IsAutoFillAvailable is false
            // for instant ones.
            _inputFormPresenter.ListPresenter.FillAllCells(); 
        }
        
        protected override void OnSubmit()
        {
            SubmitResult submitType = SubmitResult.PreventDefault;
            // The rows hold the counts the player entered; every check and ExecuteSubmit read the
            // same list.
            List<INewDeliveryItemUISchema> inputData = _inputFormPresenter.ListPresenter.ItemModelList;
            if (_isInstantDelivery)
            {
                submitType = CheckInstantDeliverySubmission(inputData);
            }
            else
            {
                submitType = CheckPartialDeliverySubmission(inputData);
            }
            
            switch (submitType)
            {
                case SubmitResult.PreventDefault: // failure or ...
                {
                    return;
                }
                case SubmitResult.Failure:
                {
                    NotificationCenter.Notify<SystemMessageFormat>(NotificationPath.SystemMessage, Priority.High, new SystemMessageFormat(_failureString.GetLocalizedString()));
                    return;
                }
                case SubmitResult.Stashed:
                {
                    // Items move first. Input is then blocked until AfterStashedSequence unblocks
                    // it after the success animation.
                    ExecuteSubmit(inputData);
            
                    GameInputManager.BlockInputActionMap();
                    RequestAnimateSubmitSucceed(AfterStashedSequence()); // 다시 입력 모드로 전환되게
                    return;
                }
                case SubmitResult.DeliveryComplete:
                {
                    // The flag is set before the items move. Any later rebuild of the list then
                    // shows instant rows at full amount, and OnClose reports completion.
                    _isDeliveryComplete = true;
                    
                    ExecuteSubmit(inputData);
                    
                    GameInputManager.BlockInputActionMap();
                    RequestAnimateSubmitSucceed(AfterDeliveryCompleteSequence());
                    return;
                }
            }
        }

        /// <summary>
        /// Each row with a positive input removes that amount from the inventory. For stashed
        /// deliveries the same ItemInfo is also added to the order's stash. Rows at zero are
        /// skipped.
        /// </summary>
        private void ExecuteSubmit(List<INewDeliveryItemUISchema> inputData)
        {
            // 즉시 납품은 인벤토리에 차감이 적용되니, null로 설정하여 차감이 발생하지 않도록
            ItemCollection stashingItemCollection = _isInstantDelivery ? null : _stashingItemCollection;
            for (var i = 0; i < inputData.Count; i++)
            {
                INewDeliveryItemUISchema offer = inputData[i];
        
                if (offer.InputAmount > 0)
                {
                    // DataID is the definition name set in CreateOfferListQuery, so this lookup
                    // depends on definition names being unique.
                    ItemDefinition itemDefinition = InventorySystemManager.GetItemDefinition(offer.DataID);
                    ItemInfo itemInfo = new ItemInfo(itemDefinition, offer.InputAmount);
                    
                    InventoryUtility.RemoveItem(null, itemInfo);
                    
                    stashingItemCollection?.AddItem(itemInfo);

                    if (itemDefinition.Category.Equals(InventorySystemManager.GetItemCategory("Candy")))
                    {
                        // When the item has no encyclopedia entry, GetTaskData returns null and
                        // the score step is skipped.
                        TalviNex.Encyclopedia.GetTaskData(itemDefinition.name)?.Tasks[INDEXOF_POTION_USAGE_COUNT_TASK].AddScore(offer.InputAmount);
                    }
                }
            }
        }

        /// <summary>
        /// Every row must be filled to its total in one submit. For example, an order of 4 with an
        /// input of 3 fails, and nothing is removed.
        /// </summary>
        private SubmitResult CheckInstantDeliverySubmission(List<INewDeliveryItemUISchema> inputData)
        {
            // 납품 실패
            bool IsNeedMoreItem(INewDeliveryItemUISchema item) => item.InputAmount < item.TotalAmount;
            if (inputData.Any(IsNeedMoreItem))
            {
                return SubmitResult.Failure;
            }
            
            // 즉시 납품은 취소 불가능 하므로, 체크 후 결과가 '납품 완료'로 바로 갈 수 있도록..
            return SubmitResult.DeliveryComplete;
        }
        
        /// <summary>
        /// First, the submit fails if every row is zero. Then the stash plus the new input must
        /// reach the total in every row. For example, with a total of 10 and 6 already stashed, an
        /// input of 3 gives 9 and stashes, while an input of 4 completes the row.
        /// </summary>
        private SubmitResult CheckPartialDeliverySubmission(List<INewDeliveryItemUISchema> inputData)
        {
            // [!] 잠시 보관만 하는 납품이라도 아이템 최소 한 개는 선택해야 제출 가능.
            bool IsEmptyItem(INewDeliveryItemUISchema item) => item.InputAmount == 0;
            if (inputData.All(IsEmptyItem))
            {
                return SubmitResult.Failure;
            }
            
            // 잠시 보관
            bool IsNeedMoreItem(INewDeliveryItemUISchema item) => item.StashedAmount + item.InputAmount < item.TotalAmount;
            if (inputData.Any(IsNeedMoreItem))
            {
                return SubmitResult.Stashed;
            }
            
            // 납품 완료
            return SubmitResult.DeliveryComplete;
        }

        // 블링크 이후에 트리거 되어야 할 이벤트
        protected override void OnAfterBlink()
        {
            // The event runs only if it was assigned in the inspector.
            _onAfterBlink?.Invoke();
        }

        // 잠시 보관만 한 경우
        private IEnumerator AfterStashedSequence(float startDelay = 0.5f, bool focusList = true)
        {
            // The delay is in seconds, 0.5 by default. Both sequences undo the input block set in
            // OnSubmit.
            yield return new WaitForSeconds(startDelay);
            GameInputManager.UnblockInputActionMap();
            
            // 다시 입력을 받을 수 있도록 하자. (성공 후에 호출 되어야 UI 요소가 보인 후에 포커스를 받기 때문에 예약이 필요)
            if (focusList)
            {
                UIContext.FocusInputFormView();
            }
        }
        
        // 납품을 완료한 경우: 성공 연출 뒤 입력을 돌려주고 페이지를 닫습니다 (OnClose가 완료를 알림).
        private IEnumerator AfterDeliveryCompleteSequence(float startDelay = 0.5f)
        {
            // Input is unblocked before the page closes, so the next screen is not left without
            // input.
            yield return new WaitForSeconds(startDelay);
            GameInputManager.UnblockInputActionMap();
            UIContext.ClosePage();
        }

        protected override void OnClose()
        {
            // Reports false whenever the page closes without a completed submit.
            _exitCallback?.Invoke(_isDeliveryComplete);
        }
    }
}
