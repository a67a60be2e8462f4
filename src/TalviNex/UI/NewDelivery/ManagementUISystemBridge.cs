/*
 * Runs a repair screen that tops up an IManageable target's current value by spending inventory
 * items. OnConnect stores the target, its ManagementData, the exit callback and the recover
 * efficiency, and OnDisconnect clears the first two. CreateOfferListQuery turns the offering list
 * into item models held in _listData, and the cursor, auto-fill and submit handlers all read that
 * list. OnSubmit removes the chosen items, calls Recover on the target, starts the success
 * sequence and writes a durability log. Broomstick targets get a palette-mapped sprite preview and
 * a coloured efficiency readout; other targets show a plain icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Api;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.UI.Core;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.NewDelivery.Shared;
using TalviNex.UI.NewDelivery.Shared.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.UI.NewDelivery
{
    /// <summary>
    /// Fills the shared new-delivery form for repairs: per-item input amounts are limited by the
    /// target's remaining capacity and by the player's stock.
    /// </summary>
    public class ManagementUISystemBridge : NewDeliveryUISystemBridge
    {
        [SerializeField]
        [Label("키가이드")]
        private KeyGuideGroup _keyGuideGroup;
        [SerializeField, Label("화면이 깜빡인 직후일 때")]
        private UnityEngine.Events.UnityEvent _onAfterBlink;        
        
        [SerializeField]
        [Label("아이콘 오프셋")]
        protected Vector2 _resultIconOffset = Vector2.up * 25f;

        [SerializeField]
        [Label("아이콘 크기 비율")]
        private float _resultIconScale = 2f;
        
        [SerializeField]
        [Label("수리 실패 텍스트")]
        private UnityEngine.Localization.LocalizedString _failureString;


        [SerializeField]
        [Label("관리 UI가 닫힐 때 보낼 메시지 이름")]
        private string Messager_onCloseMessageName = "ManagementUI_Closed";
        
        [Foldout("입력 프롬프트 텍스트 설정")]
        [SerializeField]
        [Label("모두 비우기 프롬프트 텍스트")]
        protected UnityEngine.Localization.LocalizedString _clearOffersPromptString;

        [SerializeField]
        [Label("배경 스프라이트")]
        private Sprite _background;
        [SerializeField]
        [Label("빗자루 결과물 셰이더")]
        private Shader _broomstickPaletteMapperShader;
        [FormerlySerializedAs("_defaultBroomstickTextColor")]
        [SerializeField]
        [Label("[빗자루] 기본 수리 효율 색상")]
        private Color _defaultRepairEfficiencyTextColor;
        [FormerlySerializedAs("_durableBroomstickTextColor")]
        [SerializeField]
        [Label("[빗자루] 내구 타입 수리 효율 색상")]
        private Color _durableBroomstickRepairEfficiencyTextColor;
        [FormerlySerializedAs("_speedyBroomstickTextColor")]
        [SerializeField]
        [Label("[빗자루] 고속 타입 수리 효율 색상")]
        private Color _speedyBroomstickRepairEfficiencyTextColor;
        
        /// <summary>
        /// Reused buffer for a sprite's secondary textures. GetSecondaryTextures fills at most ten
        /// entries, so any eleventh texture is never searched.
        /// </summary>
        private SecondarySpriteTexture[] _secondaryTexturePool = new SecondarySpriteTexture[10];
        /// <summary>
        /// The latest preview material built by UpdateBroomstickResult. OnDestroy destroys it.
        /// </summary>
        private Material _resultPresenterPreviewMaterial;

        protected IManageable _target;
        protected ManagementData _managementData;
        protected List<ManagementItemUIModel> _listData;
        
        /// <summary>
        /// Read from the target on connect and copied into every item model that CreateItemUIModel
        /// builds.
        /// </summary>
        private float _recoverEfficiency;
        /// <summary>
        /// Set only from BroomStickManagementUIData. While it is null, AfterStashedSequence ends at
        /// once without hiding or closing the page.
        /// </summary>
        private IEnumerator _managementEffectSequenceCoroutine;
        private Action<bool> _exitCallback;
        public override string RequiredDataTypeName => "BroomStickManagementUIData";
        /// <summary>
        /// Broomsticks take their name from the inventory item definition; every other target uses
        /// the localized name in its ManagementData.
        /// </summary>
        protected virtual string TargetName
        {
            get
            {
                if (_target is BroomstickBase broomstick)
                {
                    return InventoryPredefinedRule.Default.GetItemName(broomstick.VehicleItemDefinition);
                }
                else
                {
                    return _managementData.TargetName.GetLocalizedString();
                }
            }  
        }
        protected override AdjustCounterType InputType => AdjustCounterType.Repair;
        protected override bool IsAutoFillAvailable => true;
        protected override void OnConnect(IUIData viewData)
        {
            // Wrong data is logged and the method returns before base.OnConnect, so any earlier
            // target stays assigned.
            if (viewData is not ManagementUIData data)
            {
                Debug.LogError($"[{nameof(ManagementUISystemBridge)}] 지정 된 데이터 {viewData}는 {nameof(ManagementUIData)} 유형이 아닙니다.");
                return;
            }

            // These fields are assigned before base.OnConnect, so anything that call triggers
            // already sees the new target and efficiency.
            _target = data.Target;
            _managementData = data.ManagementData;
            _exitCallback = data.ExitCallback;

            _recoverEfficiency = data.Target.RecoverEfficiency;
            if (data is BroomStickManagementUIData broomstickData)
            {
                // Other data types leave this field unchanged; OnClose is what resets it to null.
                _managementEffectSequenceCoroutine = broomstickData.SuccessEffect;
            }

            base.OnConnect(viewData);

            if (_target is BroomstickBase broomstick)
            {
                var broomstickInfo = broomstick.VehicleItemDefinition;
                if (broomstickInfo != null)
                {
                    // Speedy and Durable broomsticks get their own colour; every other broomstick
                    // type falls back to the default colour.
                    var effTextColor = broomstick.Type switch
                    {
                        BroomstickType.Speedy => _speedyBroomstickRepairEfficiencyTextColor,
                        BroomstickType.Durable => _durableBroomstickRepairEfficiencyTextColor,
                        _ => _defaultRepairEfficiencyTextColor,
                    };
                    // The efficiency is shown as a rounded percentage, for example 0.755 × 100
                    // rounds to 76.
                    _inputFormPresenter.ShowRepairEfficiency
                    (
                        InventoryPredefinedRule.Default.GetItemCategoryIcon(broomstickInfo),
                        Mathf.RoundToInt(_recoverEfficiency * 100),
                        effTextColor
                    );
                }
            }
            else
            {
                // Non-broomstick targets hide the readout, so it does not carry over from an
                // earlier broomstick connection.
                _inputFormPresenter.HideRepairEfficiency();
            }
        }
        protected override void OnDisconnect()
        {
            _target = null;
            _managementData = null;
            _listData = null;
            base.OnDisconnect();
        }
        protected override void OnRefresh()
        {
            // Pulls the title from the management data and clears any content title left by a
            // previous page.
            UIContext.Title = _managementData.ManagementTitle.GetLocalizedString();
            UIContext.ContentTitle = null;
            RefreshResultContent();
        }
        protected virtual void RefreshResultContent()
        {
            // Without a context there is no page to draw into, so the result area is left as it
            // is.
            if (HasContext == false)
            {
                return;
            }

            if (_target is BroomstickBase broomstick)
            {
                UpdateBroomstickResult(broomstick);
            }
            else
            {
                UpdateResultIcon(_managementData.TargetIcon);
            }

            // The result panel starts with zero input; SetRepairValues updates it as amounts
            // change.
            _resultPresenter.RepairInfo_Show(TargetName, _target.CurrentValue, 0f, _target.MaxValue);
        }
        /// <summary>
        /// Shows the target's plain sprite at native size. Clearing ResultMaterial drops any
        /// broomstick palette material left from an earlier target.
        /// </summary>
        protected override void UpdateResultIcon(Sprite icon)
        {
            _resultPresenter.Background = _background;
            _resultPresenter.NativeSizeResultIcon = true;
            _resultPresenter.ResultIconOffset = _resultIconOffset;
            _resultPresenter.ResultIconScale = _resultIconScale;
            _resultPresenter.ResultIcon = icon;
            _resultPresenter.ResultMaterial = null;
        }
        /// <summary>
        /// Draws the broomstick's sprite sheet through the palette-mapper shader, coloured by its
        /// colour variation entry when one is found.
        /// </summary>
        private void UpdateBroomstickResult(BroomstickBase target)
        {
            var item = target.VehicleItemDefinition;
            // Without the attribute the method logs and returns, leaving the presenter as it was.
            if (item.TryGetAttributeValue("SpriteSheet", out Sprite sprite) == false)
            {
                Debug.LogError($"[리폼] {item.name} 빗자루의 스프라이트 시트 어트리뷰트를 찾을 수 없습니다.");
                return;
            }

            var secondaryTextureCount = sprite.GetSecondaryTextures(_secondaryTexturePool);
            // FirstOrDefault on this struct array yields a default entry whose texture is null
            // when no "_MapTex" exists, so the check below substitutes a black texture.
            var mapTexture = _secondaryTexturePool.Take(secondaryTextureCount).FirstOrDefault(st => st.name == "_MapTex").texture;
            if (!mapTexture)
            {
                mapTexture = Texture2D.blackTexture;
            }

            _resultPresenter.Background = _background;
            _resultPresenter.ResultIconOffset = _resultIconOffset;
            _resultPresenter.ResultTexture = sprite.texture;
            // Uses the whole sprite sheet texture, scaled to a fixed 100 by 100 size rather than
            // native size.
            _resultPresenter.ResultTextureUV = Rect.MinMaxRect(0, 0, 1, 1);
            _resultPresenter.NativeSizeResultIcon = false;
            _resultPresenter.SetResultIconSize(100f, 100f);

            // A new material is built on each call and replaces the reference held in the field.
            _resultPresenterPreviewMaterial = new Material(_broomstickPaletteMapperShader);
            Material paletteMapper = null;

            // An empty or missing key skips the table lookup and takes the fallback colours below.
            if (item.TryGetAttributeValue("ColorVariationKey", out string colorVariationKey) && colorVariationKey != string.Empty)
            {
                var table = ContentDatabaseHandler.GetTable<ColorVariationDataTableAsset>();
                if (!table.TryGetColorVariationData(colorVariationKey, ColorVariationType.Broomstick, out ColorVariationData data))
                {
                    Debug.LogError($"[리폼] {colorVariationKey}를 키로하는 빗자루 색상 변형 데이터를 찾을 수 없습니다.");
                }
                else
                {
                    paletteMapper = data.PaletteMaterial;
                }
            }
            // A found palette material supplies all matching properties. Otherwise each remap
            // colour becomes Color.black * 0.5, which is (0, 0, 0, 0.5).
            if (paletteMapper)
            {
                _resultPresenterPreviewMaterial.CopyMatchingPropertiesFromMaterial(paletteMapper);
            }
            else
            {
                _resultPresenterPreviewMaterial.SetColor("_RemapColor_Red", Color.black * 0.5f);
                _resultPresenterPreviewMaterial.SetColor("_RemapColor_Yellow", Color.black * 0.5f);
                _resultPresenterPreviewMaterial.SetColor("_RemapColor_Green", Color.black * 0.5f);
                _resultPresenterPreviewMaterial.SetColor("_RemapColor_Cyan", Color.black * 0.5f);
                _resultPresenterPreviewMaterial.SetColor("_RemapColor_Blue", Color.black * 0.5f);
                _resultPresenterPreviewMaterial.SetColor("_RemapColor_Magenta", Color.black * 0.5f);
                _resultPresenterPreviewMaterial.SetColor("_RemapColor_White", Color.black * 0.5f);
            }
            _resultPresenterPreviewMaterial.SetTexture("_MapTex", mapTexture);
            _resultPresenter.ResultMaterial = _resultPresenterPreviewMaterial;
        }
        public override IEnumerable<INewDeliveryItemUISchema> CreateOfferListQuery()
        {
            // OrderByDescending on a bool puts entries the player holds at least one of first. The
            // sort is stable, so the offering order is kept within each group.
            _listData = _managementData.OfferingList.Select(offerItem => (SlotItemWeight)offerItem).OrderByDescending(offerItem => InventoryUtility.PlayerInventory.HasItem(new ItemDefinitionAmount(offerItem.ItemDefinition, 1))).Select(CreateItemUIModel).ToList();
            return _listData;
        }
        protected virtual ManagementItemUIModel CreateItemUIModel(SlotItemWeight itemWeight)
        {
            var definition = itemWeight.ItemDefinition;
            var itemID = definition.name;
            // The model starts with both its inventory amount and its total amount set to the
            // player's current count.
            var inventoryAmount = InventoryUtility.GetItemCount(null, definition);
            var result = new ManagementItemUIModel()
            {
                DataID = itemID,
                Icon = InventoryPredefinedRule.Default.GetItemIcon(definition),
                CategoryIcon = InventoryPredefinedRule.Default.GetItemCategoryIcon(definition),
                Text = InventoryPredefinedRule.Default.GetItemName(definition),
                Weight = itemWeight.Weight,
                RecoverEfficiency = _recoverEfficiency,
                InventoryAmount = inventoryAmount,
                TotalAmount = inventoryAmount,
            };
            return result;
        }

        /// <summary>
        /// Sums EvaluatedRecoverAmount over _listData, skipping the model whose DataID matches
        /// excludingID. A null or empty excludingID skips none; for example, models giving 10 and 5
        /// with the first excluded return 5.
        /// </summary>
        private float EvaluateInputWeight(string excludingID = null)
        {
            float result = 0f;
            if (_listData?.Count == 0)
            {
                return result;
            }
            
            foreach (ManagementItemUIModel model in _listData)
            {
                if (string.IsNullOrEmpty(excludingID) || model.DataID != excludingID)
                {
                    result += model.EvaluatedRecoverAmount;  
                }
            }
            return result;
        }

        protected override void OnCursorMoveX(int amount)
        {
            var selecting = _inputFormPresenter.ListPresenter.SelectedItem;
            if (selecting is not ManagementItemUIModel model)
            {
                return;
            }
            
            // Measures how much of the target is already filled, leaving out the selected item's
            // own contribution.
            var inputWeight = _target.CurrentValue + EvaluateInputWeight(selecting.DataID);

            // Rounds up so the last unit may overshoot the maximum, then caps by stock. For
            // example, Max 100 with 85 already filled and weight 4 gives ceil(3.75) = 4.
            var maximum = Mathf.CeilToInt((_target.MaxValue - inputWeight) / model.EvaluatedWeight);
            maximum = Mathf.Min(maximum, selecting.InventoryAmount);
            // Only increases are blocked here; decreases always reach TryAdjustCurrentCell.
            if (amount > 0 && selecting.InputAmount + amount > maximum)
            {
                return;
            }

            if (_inputFormPresenter.ListPresenter.TryAdjustCurrentCell(amount, maximum))
            {
                // Recomputes the total over every item, including the one just changed.
                SetRepairValues(EvaluateInputWeight());
            }
        }
        /// <summary>
        /// Acts as a toggle: an empty form is auto-filled, and a form with any input is cleared
        /// back to zero.
        /// </summary>
        protected override void OnAutoFillOffers()
        {
            if (_inputFormPresenter.ListPresenter.IsAllCellsEmpty())
            {
                foreach((ManagementItemUIModel  model, int amount) in EvaluateAutoFillSelection())
                {
                    // Each amount is also capped at that item's stock by the cell adjustment.
                    _inputFormPresenter.ListPresenter.TryAdjustTargetCell(model.DataID, amount, model.InventoryAmount);
                }
                SetRepairValues(EvaluateInputWeight());
            }
            else
            {
                _inputFormPresenter.ListPresenter.ClearAllCells();
                SetRepairValues(0f);
            }
        }

        /// <summary>
        /// Greedy search over stocked items, heaviest EvaluatedWeight first, for amounts whose
        /// weight sum meets remainValue. Example: remain 10, weights 4 and 3 with stock 5 each.
        /// Weight 4 fits 2 (8, not exact), so choices becomes 3×4 = 12 and the candidate keeps 2.
        /// Weight 3 fits none; one unit gives 8 + 3 = 11, which is closer than 12. The result is
        /// 2×4 plus 1×3.
        /// </summary>
        private IEnumerable<(ManagementItemUIModel model, int amount)> EvaluateAutoFillSelection()
        {
            var choices = new List<(ManagementItemUIModel model, int amount)>();
            var candidateChoices = new List<(ManagementItemUIModel model, int amount)>();
            IEnumerable<(ManagementItemUIModel model, int amount)> result = null;

            float sumOfChoices = 0;
            float sumOfCandidateChoices = 0;

            var remainValue = _target.MaxValue - _target.CurrentValue;
            // A full target needs nothing, so an empty selection is returned.
            if (remainValue == 0)
            {
                return choices;
            }

            foreach (var model in _listData.Where(x => x.InventoryAmount > 0).OrderByDescending(x => x.EvaluatedWeight))
            {
                // Fits as many whole units as possible into the space the candidate set leaves,
                // capped by stock.
                var maxAmount = Mathf.FloorToInt((remainValue - sumOfCandidateChoices) / model.EvaluatedWeight);
                maxAmount = Mathf.Min(maxAmount, model.InventoryAmount);

                if (maxAmount != 0)
                {
                    var weight = model.EvaluatedWeight * maxAmount;

                    // An exact fill together with the candidate set ends the search immediately.
                    if (Mathf.Approximately(sumOfCandidateChoices + weight, remainValue))
                    {
                        var resultChoices = new List<(ManagementItemUIModel, int amount)>(candidateChoices);
                        resultChoices.Add((model, maxAmount));
                        return resultChoices;
                    }
                }

                // 최대로 소비했을 때 목표와 일치할 경우를 우선하나, 아이템의 가중치 관계로(반드시 정수인 갯수 단위로 소비해야함) 별도의 선택이 필요한 경우가 존재
                if (result == null)
                {
                    // Records the first item that alone fills remainValue exactly. Later exact
                    // combinations still take precedence through the early return above.
                    var soloAmount = Mathf.FloorToInt(remainValue / model.EvaluatedWeight);
                    soloAmount = Mathf.Min(soloAmount, model.InventoryAmount);
                    if (soloAmount != 0 && Mathf.Approximately(model.EvaluatedWeight * soloAmount, remainValue))
                    {
                        var resultChoices = new List<(ManagementItemUIModel, int amount)>();
                        resultChoices.Add((model, soloAmount));
                        result = resultChoices;
                    }
                }

                // Takes one unit more than fits, so the sum reaches or passes the target; the
                // stock cap can bring it back below.
                var plusOneAmount = Mathf.FloorToInt((remainValue - sumOfCandidateChoices) / model.EvaluatedWeight) + 1;
                plusOneAmount = Mathf.Min(plusOneAmount, model.InventoryAmount);

                var plusOneWeight = model.EvaluatedWeight * plusOneAmount;
                var sumOfPlusOne = sumOfCandidateChoices + plusOneWeight;

                // 비어 있거나 우위 선택
                if (sumOfChoices == 0 || Mathf.Abs(remainValue - sumOfPlusOne) < Mathf.Abs(remainValue - sumOfChoices))
                {
                    var resultChoices = new List<(ManagementItemUIModel, int amount)>(candidateChoices);
                    resultChoices.Add((model, plusOneAmount));
                    choices = resultChoices;

                    var weightDelta = sumOfCandidateChoices + plusOneWeight <= remainValue
                        ? plusOneAmount                 // 조합한 값이 필요한 껏보다 작을 때 갯수 시도
                        : plusOneAmount - 1;            // 조합한 값이 필요한 것보다 클 때 단축 시도  
                    // Candidates can hold zero-amount entries, such as the zero units of weight 3
                    // in the example above.
                    candidateChoices.Add((model, weightDelta));
                }

                // Both sums are recomputed from the lists so the next item compares against the
                // updated sets.
                sumOfChoices = CalculateChoiceWeightSum(choices);
                sumOfCandidateChoices = CalculateChoiceWeightSum(candidateChoices);

            }

            // Returns the single-item exact fill if one was found; otherwise it returns the
            // closest set seen.
            return result ?? choices;
        }
        /// <summary>
        /// Sums EvaluatedWeight times amount over the pairs; an empty list gives 0.
        /// </summary>
        internal static float CalculateChoiceWeightSum(List<(ManagementItemUIModel model, int amount)> choices)
        {
            float result = 0;
            foreach((var model, var amount) in choices)
            {
                result += model.EvaluatedWeight * amount;
            }
            return result;
        }

        /// <summary>
        /// The prompt follows the auto-fill toggle: zero input offers auto-fill, and any input
        /// offers clearing.
        /// </summary>
        private void SetRepairValues(float inputValue)
        {
            _resultPresenter.RepairInfo_SetRepairValues(_target.CurrentValue, inputValue, _target.MaxValue);
            UIContext.AutoFillOffersPrompt = (inputValue == 0) ? _autoFillOffersPromptString.GetLocalizedStringSafe()
                                                               : _clearOffersPromptString.GetLocalizedStringSafe();
        }
        protected override void OnSubmit()
        {
            float inputValue = EvaluateInputWeight(null);
            // With nothing offered, a failure message is shown, and no items are removed and
            // nothing is recovered.
            if (inputValue == 0)
            {
                NotificationCenter.Notify<SystemMessageFormat>(NotificationPath.SystemMessage,
                                                               Priority.Default,
                                                               new SystemMessageFormat(_failureString.GetLocalizedString()));
                return;
            }
            var costs = new List<Log_RecoverDurability.RecoverCost>();
            // Only cells with a positive amount are removed from the inventory and recorded as
            // costs for the log.
            foreach (var model in _inputFormPresenter.ListPresenter.ItemModelList)
            {
                if (model.InputAmount > 0)
                {
                    var itemDefinition = InventorySystemManager.GetItemDefinition(model.DataID);
                    var itemInfo = new ItemInfo(itemDefinition, model.InputAmount);
                    InventoryUtility.RemoveItem(null, itemInfo);
                    costs.Add(new Log_RecoverDurability.RecoverCost(model.DataID, model.InputAmount));
                }
            }

            // Derives the log category from the key prefix; any other prefix logs an empty
            // category. Exceptions are caught and logged, so a logging failure does not escape
            // OnSubmit.
            void WriteLog(ManagementData data, List<Log_RecoverDurability.RecoverCost> cost, float recoveredValue)
            {
                try
                {
                    string targetCategory = string.Empty;
                    if (data.Key.StartsWith("Broomstick"))
                    {
                        targetCategory = "Broomstick";
                    }
                    else if(data.Key.StartsWith("WitchStation"))
                    {
                        targetCategory = "WitchStation";
                    }
                    else if(data.Key.StartsWith("BrewingPot"))
                    {
                        targetCategory = "BrewingPot";
                    }
                    
                    var targetID = data.Key;
                    LogManager.Write(new Log_RecoverDurability(targetCategory,
                                                               targetID,
                                                               recoveredValue,
                                                               cost));
                }
                catch (Exception e)
                {

                    Debug.LogException(e);
                    Debug.LogError($"[{nameof(ManagementUISystemBridge)}] 로그 작성 중 오류가 발생했습니다.");
                }
            }
            


            // This variable is reused to hold the measured change in CurrentValue across Recover.
            // That change can differ from inputValue if Recover does not add the full amount.
            var beforeWeight = _target.CurrentValue;
            _target.Recover(inputValue);

            RequestAnimateSubmitSucceed(AfterStashedSequence());

            beforeWeight = _target.CurrentValue - beforeWeight;

            // Logs the measured change rather than the requested input.
            WriteLog(_managementData, costs, beforeWeight);
        }
        protected override void OnAfterBlink()
        {
            // Forwards the base blink notification to the UnityEvent configured in the inspector.
            _onAfterBlink?.Invoke();
        }
        /// <summary>
        /// Hides the page, waits for the supplied effect coroutine, then closes the page.
        /// </summary>
        private IEnumerator AfterStashedSequence()
        {
            if (_managementEffectSequenceCoroutine == null)
            {
                yield break;
            }
            UIContext.HidePage();
            yield return _managementEffectSequenceCoroutine;

            UIContext.ClosePage();
        }
        protected override void OnClose()
        {
            // Reports true to the opener, then broadcasts the configured close message.
            _exitCallback?.Invoke(true);
            Messager.Send(Messager_onCloseMessageName);
            // Clearing the effect keeps a later connection without effect data from replaying this
            // one.
            _managementEffectSequenceCoroutine = null;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Only the last material assigned to the field is destroyed here.
            if (_resultPresenterPreviewMaterial)
            {
                Destroy(_resultPresenterPreviewMaterial);
            }
        }
        
    }
}
