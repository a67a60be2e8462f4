/*
 * Drives the ingredient-delivery page for crafting a collectible grid building. It receives a
 * recipe, the prop slot and callbacks as bridge data, shows a preview of the result, lists the
 * required items and currency, and runs the craft on submit. OnConnect stores the data, and
 * OnRefresh fills the title and preview through RefreshResultContent and UpdateResultIcon. A
 * successful submit hides the page, pauses the game and plays ReformSequence, whose popup raises
 * _onCraftingSucceeded; PopupCloseCallback then closes the page and resumes. OnClose uses
 * _isSuccess to choose between returning to the previous UI and exiting.
 */
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.GridBuildingSystem.Shared;
using TalviNex.UI.NewDelivery.Shared;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using System;
using UnityEngine.Localization;
using TalviNex;
using System.Collections.Generic;
using System.Linq;
using TalviNex.UI.Core.UVMP.Shared;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.NewDelivery.Shared.Models;
using TMPro;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using UnityEngine.Events;
using TalviNex.Core.CollectiblesCraftingSystem;
using System.Collections;
using UnityEngine;
using TalviNex.GridBuildingSystem;


//여기 UI는 DataID가 그냥 아이템임

namespace TalviNex
{
    /// <summary>
    /// Carries everything the delivery page needs for one craft. OnClose calls OpenLastUICallback
    /// or ExitCallback, and PopupCloseCallback passes the crafted item's name to SuccessCallback.
    /// </summary>
    public class CollectiblesIngredientDeliverySystemBridgeData : IUIData
    {
        public CollectiblesCraftingRecipeData RecipeData;
        public Action OpenLastUICallback;
        public Action ExitCallback;
        public Action<string> SuccessCallback;
        public PropSlotData PropSlotData;
    }


    public class CollectiblesIngredientDeliveryUISystemBridge : NewDeliveryUISystemBridge
    {
        [SerializeField][Label("배경 스프라이트")] private Sprite _background;
        [SerializeField][Label("만들기 페이지 제목")] private LocalizedString _collectiblesCraftingTitle;
        [SerializeField][Label("재료 부족 경고 메세지")] private LocalizedString _localizedIngredientRequiredNotification;
        [SerializeField][Label("인벤토리 공간 부족 메세지")] private LocalizedString _localizedInventoryFullNotification;
        [SerializeField][Label("제작 실패 메세지")] private LocalizedString _localizedFailCraftingNotification;
        /// <summary>
        /// Shift applied to the result icon, 15 units up by default.
        /// </summary>
        [SerializeField][Label("결과물 이미지 오프셋")] private Vector2 _resultIconOffset = Vector2.up * 15f;
        [SerializeField] private UnityEvent<string> _onCraftingSucceeded = new UnityEvent<string>();
        [SerializeField] public Shader _defaultPaletteMapperShader = default;

        /// <summary>
        /// Set in OnConnect and read by the refresh, offer, submit, popup and close paths.
        /// </summary>
        private CollectiblesIngredientDeliverySystemBridgeData _uiData = null;
        private PropSlotData _currentPropSlotData = null;
        /// <summary>
        /// Per-page copy of the palette material. UpdateResultIcon creates it and destroys it when
        /// replacing it, and OnDisconnect destroys it too.
        /// </summary>
        private Material _resultPresenterPreviewMaterial = null;
        /// <summary>
        /// Becomes true only after a craft succeeds in OnSubmit; OnClose uses it to choose which
        /// callback runs.
        /// </summary>
        private bool _isSuccess = false;

        public override string RequiredDataTypeName => nameof(CollectiblesIngredientDeliverySystemBridgeData);

        protected override AdjustCounterType InputType => AdjustCounterType.Item;

        /// <summary>
        /// Auto-fill is switched off here, matching the empty OnAutoFillOffers below.
        /// </summary>
        protected override bool IsAutoFillAvailable => false;

        protected override void OnConnect(IUIData viewData)
        {
            // Data of any other type is ignored, and base.OnConnect is skipped as well, so no
            // connection setup happens.
            if (viewData is not CollectiblesIngredientDeliverySystemBridgeData uiData)
            {
                return;
            }
            _uiData = uiData;
            // Reset per connection so a success from an earlier opening does not change which
            // callback OnClose runs.
            _isSuccess = false;

            base.OnConnect(viewData);
        }

        protected override void OnDisconnect()
        {
            if (_resultPresenterPreviewMaterial)
            {
                Destroy(_resultPresenterPreviewMaterial);
                // Clear the presenter's reference so it does not keep pointing at the destroyed
                // material.
                _resultPresenter.ResultMaterial = null;
            }
            base.OnDisconnect();
        }

        protected override void OnRefresh()
        {
            UIContext.Title = _collectiblesCraftingTitle.GetLocalizedString();
            UIContext.ContentTitle = null;

            RefreshResultContent();
        }

        protected override void UpdateResultIcon(Sprite icon)
        {
            GridBuildingAsset asset = _uiData.RecipeData.GridBuildingAsset;
            ThumbnailData thumbnailData = asset.ThumbnailData;
            GridBuildingSubCategoryInfo subCategoryInfo = ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>()
                .GetSubCategoryInfo(asset.SubCategoryGUID);

            _resultPresenter.SetDefaultResultIconLayout();
            _resultPresenter.Background = _background;
            _resultPresenter.ResultIcon = icon;
            _resultPresenter.ResultIconOffset = _resultIconOffset;
            _resultPresenter.ResultTexture = thumbnailData.BaseTexture;
            _resultPresenter.ResultTextureUV = thumbnailData.UV;
            // Subcategory thumbnail scale doubled; for example, a scale of 0.6 gives an icon scale
            // of 1.2.
            _resultPresenter.ResultIconScale = subCategoryInfo.ThumbnailScale * 2f;
            _resultPresenter.NativeSizeResultIcon = true;

            if (asset.PaletteMaterial)
            {
                // Destroy the previous copy first so repeated refreshes keep at most one preview
                // material alive.
                if (_resultPresenterPreviewMaterial)
                {
                    Destroy(_resultPresenterPreviewMaterial);
                }
                // A fresh material from the mapper shader takes the asset palette's matching
                // properties, plus the thumbnail's map texture in _MapTex.
                _resultPresenterPreviewMaterial = new Material(_defaultPaletteMapperShader);
                _resultPresenterPreviewMaterial.CopyMatchingPropertiesFromMaterial(asset.PaletteMaterial);
                _resultPresenterPreviewMaterial.SetTexture("_MapTex", asset.ThumbnailData.GetMapTexture());
                _resultPresenter.ResultMaterial = _resultPresenterPreviewMaterial;
            }
            else
            {
                // Assets without a palette material show the thumbnail with no custom material.
                _resultPresenter.ResultMaterial = null;
            }
        }

        private void RefreshResultContent()
        {
            // Nothing is drawn until the page has a context.
            if (!HasContext)
            {
                return;
            }

            GridBuildingAsset asset = _uiData.RecipeData.GridBuildingAsset;
            UpdateResultIcon(asset.ThumbnailData.AtlasSprite);
            PropSlotData propSlotData = _uiData.PropSlotData;
            _resultPresenter.CraftInfo_Show(asset.Name, propSlotData.ThemeName, propSlotData.PlaceArea);
        }

        public override IEnumerable<INewDeliveryItemUISchema> CreateOfferListQuery() // client에 재료 주는 리스트에 띄우는 것들 만드는 공간
        {
            // Builds one row per required item from the live inventory count. InputAmount is that
            // count clamped to the required amount, so holding 7 of a required 5 gives 5, and
            // holding 3 gives 3.
            NewDeliveryItemUIModel CreateItemUIModel(ItemDefinitionAmount offerData)
            {
                ItemDefinition itemDefinition = offerData.ItemDefinition;
                string itemID = itemDefinition.name;
                int inventoryAmount = InventoryUtility.GetItemCount(null, itemDefinition);

                return new NewDeliveryItemUIModel()
                {
                    DataID = itemID,
                    Icon = InventoryPredefinedRule.Default.GetItemIcon(itemDefinition),
                    Text = InventoryPredefinedRule.Default.GetItemName(itemDefinition),
                    InputAmount = Mathf.Clamp(inventoryAmount, 0, offerData.Amount),
                    InventoryAmount = inventoryAmount,
                    TotalAmount = offerData.Amount,
                };
            }

            NewDeliveryItemUIModel CreateItemUIModelByCurrency(CurrencyAmount offerData)
            {
                // A missing currency or a zero cost produces no row; null here tells the caller to
                // leave it out.
                if (offerData.Currency == null || offerData.Amount == 0)
                {
                    return null;
                }

                string currencyID = offerData.Currency.name;
                int inventoryAmount = InventoryUtility.GetCurrency(currencyID);

                return new NewDeliveryItemUIModel()
                {
                    DataID = currencyID,
                    Icon = offerData.Currency.Icon,
                    Text = offerData.Currency.name,
                    InputAmount = Mathf.Clamp(inventoryAmount, 0, offerData.Amount),
                    InventoryAmount = inventoryAmount,
                    TotalAmount = offerData.Amount,
                };
            }

            // A null ingredient list yields no rows. Select is lazy, so item counts are read when
            // the caller enumerates the result, while the currency row below is built immediately.
            var ingredients = _uiData.RecipeData.Ingredients?.Select(CreateItemUIModel) ?? Enumerable.Empty<NewDeliveryItemUIModel>();
            var currency = CreateItemUIModelByCurrency(_uiData.RecipeData.RequiredCurrency);

            return currency == null ? ingredients : ingredients.Append(currency);
        }

        protected override void OnSubmit()
        {
            CollectiblesCraftingRecipeData recipeData = _uiData.RecipeData;

            // Checks run in order: items and money, then inventory space, then the craft itself.
            // The first failing check shows its message and stops.
            if (!CollectiblesCraftingSystemManager.IsIngredientsSufficient(recipeData) || !CollectiblesCraftingSystemManager.IsMoneySufficient(recipeData))
            {
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High, new SystemMessageFormat(_localizedIngredientRequiredNotification.GetLocalizedString()));
                return;
            }
            if (!CollectiblesCraftingSystemManager.IsInventoryFull(recipeData))
            {
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High, new SystemMessageFormat(_localizedInventoryFullNotification.GetLocalizedString()));
                return;
            }
            // The failure message appears only when TryCraft returns false and also gives back no
            // item; any other outcome continues on the success path.
            if (!CollectiblesCraftingSystemManager.TryCraft(recipeData, out ItemInfo? outputItemInfo) && !outputItemInfo.HasValue)
            {
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High, new SystemMessageFormat(_localizedFailCraftingNotification.GetLocalizedString()));
                return;
            }

            // From here the page is hidden but not closed, and the IngameMenu pause taken here is
            // released in PopupCloseCallback.
            _isSuccess = true;
            UIContext.HidePage(); //Hide bulky UI
            PauseController.Pause(PauseType.IngameMenu, new PauseResumeExecuteInfo(this)); //Pause the game at initial state
            StartCoroutine(ReformSequence(outputItemInfo));
        }

        /// <summary>
        /// Shows the crafted item after any running crafting effect finishes; a missing item ends
        /// the sequence with no popup.
        /// </summary>
        IEnumerator ReformSequence(ItemInfo? outputItemInfo)
        {
            if (!outputItemInfo.HasValue)
            {
                yield break;
            }

            if (CollectiblesCraftingSystemManager.CraftingEffectSequenceCoroutine != null)
            {
                yield return CollectiblesCraftingSystemManager.CraftingEffectSequenceCoroutine;
            }

            // WaitForSecondsRealtime counts unscaled time, so this 0.2 s delay still passes when
            // Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(0.2f);

            ItemPopup.Show(true, outputItemInfo.Value, null,  () =>
            {
                // The popup's callback raises _onCraftingSucceeded with the crafted item's asset
                // name.
                _onCraftingSucceeded?.Invoke(outputItemInfo.Value.Item.name);
            }, false);
        }

        /// <summary>
        /// Finishes a successful craft: it closes the page, hands the item name to SuccessCallback,
        /// and releases the IngameMenu pause taken in OnSubmit.
        /// </summary>
        public void PopupCloseCallback(string itemName)
        {
            UIContext.ClosePage();
            _uiData.SuccessCallback.Invoke(itemName);
            PauseController.Resume(PauseType.IngameMenu, new PauseResumeExecuteInfo(this));
        }

        protected override void OnClose()
        {
            // A cancelled or failed craft returns to the previous UI; a successful one runs
            // ExitCallback instead.
            if(_isSuccess == false)
            {
                _uiData.OpenLastUICallback?.Invoke();
            }

            if(_isSuccess)
            {
                _uiData.ExitCallback?.Invoke();
            }
            // ~0 sets every bit, so all HUDType flags are shown again.
            HUDVisibilityController.Show(unchecked((HUDType)(~0)));
            // Resumes the UIOpen pause type for this page.
            PauseController.Resume(PauseType.UIOpen, new PauseResumeExecuteInfo(this));
        }

        protected override void OnAutoFillOffers()
        {
            // Don't do anything...
        }
    }
}
