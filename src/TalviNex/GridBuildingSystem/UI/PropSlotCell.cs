/*
 * Renders one prop slot in the grid and routes input on it to the PropSlotPresenter found among
 * its parents. The grid calls UpdateContent for each cell it shows. UpdateContent toggles the
 * thumbnail, count text and badges from the slot data, and builds a palette-mapped thumbnail
 * material when the asset has one. For the cell at the shared selected index, it also publishes
 * the data to the context and takes EventSystem focus. The handler methods pass move, submit,
 * cancel, prop-to-item, filter and category events straight to the presenter, while select and
 * deselect switch the passive input context view.
 */
using TalviNex.UI.GridBuildingSystem.Shared;
using System;
using FancyScrollView;
using NaughtyAttributes;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.CollectiblesCraftingSystem;
using static TalviNex.UI.NameIndicator;
using TalviNex.UI.Reform;
using Opsive.UltimateInventorySystem.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;

namespace TalviNex.GridBuildingSystem.UI
{
    public class PropSlotCell : FancyGridViewCell<PropSlotData, PropGridContext>, IView<PropSlotPresenter>, INameProvider,
        IMoveHandler, ISubmitHandler, ICancelHandler, IPropToItemHandler, IPropFilterToggleHandler, IMainCategoryMoveHandler,
        ISubCategoryMoveHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] private RawImage _propThumbnail;
        [SerializeField] private TextMeshProUGUI _propCountText;
        [SerializeField] private GameObject _placedBadge;
        [SerializeField] private GameObject _importantBadge;
        [FormerlySerializedAs("_carCreateBadge")]
        [SerializeField] private GameObject _canCreateBadge;

        [SerializeField] private GameObject _createdBadge;
        
        [SerializeField] private ReformColorIconUIView _reformColorIconView;

        [SerializeField] private TalviNex.UI.Core.UVMP.Components.UnreadIndicatorUIView _unreadIndicatorView; //新規獲得バッジ

        [FormerlySerializedAs("_onContentUpdated")]
        [SerializeField] private UnityEvent<string> _onIDChanged = new UnityEvent<string>();

        [SerializeField] private PassiveInputContextUIView _passiveInputContextUIView;

        /// <summary>
        /// Null when the cell shows no prop, and IsEmpty mirrors this.
        /// </summary>
        private PropSlotData _slotData;
        /// <summary>
        /// This material is created by the cell for palette thumbnails. It is destroyed when
        /// replaced and in OnDestroy, so each cell owns at most one.
        /// </summary>
        private Material _thumbnailMaterial;

        public bool IsEmpty { get; private set; } = true;

        /// <summary>
        /// Reads through _slotData, so it needs a non-empty cell.
        /// </summary>
        public string PropID => _slotData.GridBuildingAsset.ID;
        
        /// <summary>
        /// An empty cell reports the catalog type.
        /// </summary>
        public PropSlotData.PropSlotDataType Type => _slotData?.Type ?? PropSlotData.PropSlotDataType.GridBuildingCatalogData;

        bool INameProvider.IsAvailable => !IsEmpty;
        string INameProvider.Name => _slotData?.Name ?? "null";

        public PropSlotPresenter Presenter { get; private set; }


        private void Awake()
        {
            // The presenter must sit on a parent of the cell, since the handlers below and
            // UpdateContent call into it.
            Presenter = GetComponentInParent<PropSlotPresenter>();
        }

        void OnDestroy()
        {
            if (_thumbnailMaterial)
            {
                Destroy(_thumbnailMaterial);
            }
        }

        public override void UpdateContent(PropSlotData itemData)
        {
            // Only the selected cell writes SelectedData, which PropGridView clears before
            // refreshing. Focus moves here unless the grid blocks it, and taking focus fires
            // OnSelect below.
            if (Context.SelectedIndex == Index)
            {
                Context.SelectedData = itemData;

                if (Context.BlockingFocus == false)
                {
                    UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(gameObject);
                }
            }

            _slotData = itemData;
            IsEmpty = _slotData == null;

            // This is also false for an empty cell, because the null-conditional comparison fails.
            // Empty cells therefore rely on the IsEmpty or itemData guards below.
            var isNormal = _slotData?.Type == PropSlotData.PropSlotDataType.GridBuildingCatalogData;
            _propThumbnail.gameObject.SetActive(!IsEmpty);
            _propCountText.gameObject.SetActive(!IsEmpty && isNormal);
            // The can-create badge is only for non-catalog slots whose data says they can be
            // crafted.
            _canCreateBadge.gameObject.SetActive(!IsEmpty && !isNormal && _slotData.CanCraft);

            //作成可能図鑑なら
            if (!isNormal && itemData != null)
            {
                var itemDefinition = InventorySystemManager.GetItemDefinition(itemData.GridBuildingAsset.ID);
                //レシピ取得してレジストリにあるか調べる
                var recipeTable = ContentDatabaseHandler.GetTable<CollectiblesCraftingRecipeDataTableAsset>();
                // A prop whose item has no recipe shows no new badge.
                var isNewBadgeActive = recipeTable.TryGetRecipe(itemDefinition, out var recipeData) &&
                    CollectiblesCraftingSystemManager.IsNewRegisteredRecipe(recipeData.Key);

                _unreadIndicatorView.gameObject.SetActive(isNewBadgeActive);

                // The created badge shows only when a craft count exists and is above zero.
                var hasCraftCount = CollectiblesCraftingSystemManager.TryGetCraftCount(itemDefinition, out int craftCount);
                
                if(!hasCraftCount || craftCount <= 0)
                {
                    _createdBadge.gameObject.SetActive(false);
                }
                else
                {
                    _createdBadge.gameObject.SetActive(true);
                }
            }
            else
            {
                // Catalog and empty cells show neither the new badge nor the created badge.
                _unreadIndicatorView.gameObject.SetActive(false);
                _createdBadge.gameObject.SetActive(false);
            }

            // Listeners receive null for an empty cell.
            _onIDChanged?.Invoke(itemData != null ? itemData.GridBuildingAsset.ID : null);

            if (!IsEmpty)
            {
                if (!isNormal)
                {
                    _placedBadge.SetActive(false);
                    _importantBadge.SetActive(false);
                }
                else
                {
                    // The placed state depends on the asset kind. Props use their own IsPlaced
                    // flag, while space materials ask the presenter's grid space whether the same
                    // material is already in use.
                    if (_slotData.GridBuildingAsset is PropData)
                    {
                        _placedBadge.SetActive(_slotData.IsPlaced && isNormal);
                    }
                    else if(_slotData.GridBuildingAsset is GridSpaceMaterial spaceMaterial)
                    {
                        var isUsing = Presenter.GridSpace != null && Presenter.GridSpace.IsAlreadyUsingSameGridSpaceMaterial(spaceMaterial);
                        _placedBadge.SetActive(isUsing && isNormal);
                    }
                }

                // Disabled slots are tinted gray instead of being hidden.
                _propThumbnail.color = _slotData.IsDisabled ? Color.gray : Color.white;
            }
            else
            {
                _placedBadge.SetActive(false);
            }

            _importantBadge.SetActive(!IsEmpty && _slotData.IsImportant && isNormal);

            // An empty cell passes a null ID. The lookup's result flag is ignored, and the out
            // value goes to the color icon.
            Presenter.TryGetItemDefinition(_slotData?.GridBuildingAsset.ID, out var itemType);

            _reformColorIconView.SetColorIcon(itemType);

            if (!IsEmpty)
            {
                // The thumbnail is the region of BaseTexture picked by the UV rect. It is scaled
                // per slot and then set to its native size.
                var data = _slotData.ThumbnailData;
                _propThumbnail.texture = data.BaseTexture;
                _propThumbnail.uvRect = data.UV;
                _propThumbnail.transform.localScale = Vector3.one * _slotData.ThumbnailScale;
                
                _propThumbnail.SetNativeSize();

                if (_slotData.GridBuildingAsset.PaletteMaterial)
                {
                    // The previous material is destroyed before a new one is made, because cells
                    // are reused for other slots.
                    if (_thumbnailMaterial)
                    {
                        Destroy(_thumbnailMaterial);
                    }

                    // The new material takes the asset's palette settings plus this thumbnail's
                    // own map texture.
                    _thumbnailMaterial = new Material(Shader.Find("UI/7ColorsPaletteMapper"));
                    _thumbnailMaterial.CopyMatchingPropertiesFromMaterial(_slotData.GridBuildingAsset.PaletteMaterial);
                    _thumbnailMaterial.SetTexture("_MapTex", data.GetMapTexture());
                    _propThumbnail.material = _thumbnailMaterial;
                }
                else
                {
                    _propThumbnail.material = null;
                }

                // Marks the graphic so that the material change is applied.
                _propThumbnail.SetMaterialDirty();

                _propCountText.text = _slotData.GetAmountText("{0} / {1}");
            }
        }

        #region Fancy Scroll View Interface
        
        void IMoveHandler.OnMove(AxisEventData eventData)
        {
            Presenter.OnMove(eventData.moveDir);
        }

        void ISubmitHandler.OnSubmit(BaseEventData eventData)
        {
            if(_slotData != null)
            { 
                // Submitting an empty cell does nothing. For a filled cell, the disabled flag is
                // passed on so the presenter decides what a disabled submit does.
                Presenter.OnSubmit(_slotData.GridBuildingAsset, _slotData?.IsDisabled ?? false);
            }
        }

        void ICancelHandler.OnCancel(BaseEventData eventData)
        {
            Presenter.OnCancel();
        }

        void IPropToItemHandler.OnPropToItem(BaseEventData eventData)
        {
            if (IsEmpty == false)
            {
                // Only non-empty cells convert, always with a count of 1.
                Presenter.OnPropToItem(_slotData?.GridBuildingAsset.ID ?? "", 1);
            }
        }
        
        /// <summary>
        /// Toggling the filter is forwarded whether or not the cell is empty.
        /// </summary>
        public void OnToggleFilter(BaseEventData eventData)
        {
            Presenter.OnToggleFilter();
        }
        
        void IMainCategoryMoveHandler.OnMove(AxisEventData eventData)
        {
            Presenter.OnMainCategoryMove(eventData.moveDir);
        }

        void ISubCategoryMoveHandler.OnMove(AxisEventData eventData)
        {
            Presenter.OnSubCategoryMove(eventData.moveDir);
        }

        /// <summary>
        /// Selection, including the focus taken in UpdateContent, turns the passive input context
        /// view on, and deselection turns it off.
        /// </summary>
        void ISelectHandler.OnSelect(BaseEventData eventData)
        {
            _passiveInputContextUIView.Activate();
        }

        void IDeselectHandler.OnDeselect(BaseEventData eventData)
        {
            _passiveInputContextUIView.Deactivate();
        }
        
        #endregion
    }
}
