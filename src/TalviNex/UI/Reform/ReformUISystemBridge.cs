/*
 * Runs the reform page for one item passed in at connect time. The page lists the reform types the
 * item supports as categories, builds a picker of the item's variants, previews the picked result
 * and submits the reform. OnRefresh rebuilds the categories and then calls OnCategoryChange. That
 * call loads the variant columns into _allVariantsData, sets the picker list and the ingredient
 * model, and restores the type's saved cursor. UpdateContents reads _allVariantsData at the picker
 * index, so both lists put one column first followed by one entry per variation. On submit,
 * ReformSystem.TryReform runs, the page hides, and the type's effect coroutine plays before the
 * exit callback gets the reformed item.
 */
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.Core.Reform;
using TalviNex.GridBuildingSystem;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.NewDelivery.Shared;
using TalviNex.UI.NewDelivery.Shared.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TalviNex.UI.Reform
{
    /// <summary>
    /// Bridge between the shared delivery-style page and the reform system; the base class supplies
    /// UIContext, _inputFormPresenter and _resultPresenter used throughout.
    /// </summary>
    public class ReformUISystemBridge : NewDeliveryUISystemBridge
    {
        /// <summary>
        /// OnConnect ignores any view data that is not a ReformUISystemBridgeData, so this name
        /// must match that type.
        /// </summary>
        public override string RequiredDataTypeName => "ReformUISystemBridgeData";
        /// <summary>
        /// The input form shows an item picker instead of an amount counter, which is why
        /// OnCursorMoveX drives the picker index.
        /// </summary>
        protected override AdjustCounterType InputType => AdjustCounterType.ItemPicker;
        /// <summary>
        /// Auto-fill stays off, matching the empty OnAutoFillOffers override.
        /// </summary>
        protected override bool IsAutoFillAvailable => false;
        
        /// <summary>
        /// Parallel lists: index i in _availableReformTypes and _availableReformTypesData describes
        /// the same category, and that index is the category index UIContext reports.
        /// </summary>
        private readonly List<ReformType> _availableReformTypes = new();
        private readonly List<ReformTypeSettingsDataTableAsset.SettingsData> _availableReformTypesData = new();
        /// <summary>
        /// Columns for the current reform type, indexed by picker position; UpdateContents reads it
        /// directly, so its order must follow the picker list.
        /// </summary>
        private readonly List<ReformDataColumns> _allVariantsData = new();
        /// <summary>
        /// Picker cursor remembered per reform type, so switching categories and back returns to
        /// the same entry until the next refresh resets it to 0.
        /// </summary>
        private readonly Dictionary<ReformType, int> _pickerIndexes = new();

        /// <summary>
        /// Receives the reformed item, or null when no reform succeeded; invoked from
        /// ReformSequence and OnClose.
        /// </summary>
        private Action<ItemInfo?> _exitCallback;
        private ItemInfo _itemInfoContext;
        /// <summary>
        /// Effect coroutines come from the connect data and are yielded in ReformSequence according
        /// to the current reform type.
        /// </summary>
        private IEnumerator _colorReformEffectSequenceCoroutine;
        private IEnumerator _broomstickReformEffectSequenceCoroutine;
        
        private ReformType _currentReformType;
        private ReformTypeSettingsDataTableAsset.SettingsData _currentReformTypeData;
        private ReformDataTableBase _currentReformTableContext;
        [Obsolete] private ColorVariationType _currentVariationType;
        
        private NewDeliveryItemUIModel _ingredientItemModel;
        private ReformDataColumns _selectedVariationData;
        
        /// <summary>
        /// Stays null until TryReform hands back a result; OnConnect clears it for each new
        /// session.
        /// </summary>
        private ItemInfo? _reformedItemInfo;
        /// <summary>
        /// Material owned by this bridge; each preview update destroys the previous one before
        /// creating a new one, and OnDisconnect destroys the last.
        /// </summary>
        private Material _resultPresenterPreviewMaterial;

        [FormerlySerializedAs("_resultIconOffset")]
        [SerializeField, Label("기본 아이콘 오프셋")]
        protected Vector2 _defaultResultIconOffset = Vector2.up * 15;
        /// <summary>
        /// Shader used to build the grid-building preview material when the prop asset has a
        /// palette material.
        /// </summary>
        [SerializeField] public Shader _defaultPaletteMapperShader;
        [SerializeField, Label("빗자루 아이콘 오프셋")]
        protected Vector2 _broomstickResultIconOffset = Vector2.up * 30;
        /// <summary>
        /// Shader used for every broomstick preview material, with or without a palette.
        /// </summary>
        [SerializeField] public Shader _broomstickPaletteMapperShader;
        [SerializeField, Label("피커 커서를 움직였을 때")]
        private UnityEvent _onPickingItemChanged = new();
        /// <summary>
        /// Fixed buffer of 10 that UpdateBroomstickResult fills with a sprite's secondary textures,
        /// avoiding a new array per preview.
        /// </summary>
        private readonly SecondarySpriteTexture[] _secondaryTexturePool = new SecondarySpriteTexture[10];
        
        /// <summary>
        /// The reform page has no offer list, so the query yields nothing.
        /// </summary>
        public override IEnumerable<INewDeliveryItemUISchema> CreateOfferListQuery()
        {
            yield break;
        }

        protected override void OnConnect(IUIData viewData)
        {
            // Data of another type returns early without calling base.OnConnect.
            if (viewData is not ReformUISystemBridgeData bridgeData) return;

            // The context fields are filled before base.OnConnect runs, so they are in place for
            // whatever it triggers.
            _reformedItemInfo = null;
            _exitCallback = bridgeData.ExitCallback;
            _itemInfoContext = bridgeData.ItemInfo;
            _colorReformEffectSequenceCoroutine = bridgeData.ColorReformEffectSequenceCoroutine;
            _broomstickReformEffectSequenceCoroutine = bridgeData.BroomStickReformEffectSequenceCoroutine;
            
            base.OnConnect(viewData);
        }

        protected override void OnDisconnect()
        {
            // Unity's object bool check; the presenter's material is cleared only when a preview
            // material was created.
            if (_resultPresenterPreviewMaterial)
            {
                Destroy(_resultPresenterPreviewMaterial);
                _resultPresenter.ResultMaterial = null;
            }
            _exitCallback = null;
            _itemInfoContext = default;
            _colorReformEffectSequenceCoroutine = null;
            base.OnDisconnect();
        }
        
        /// <summary>
        /// Categories are rebuilt on every refresh because which reform types apply depends on the
        /// connected item.
        /// </summary>
        protected override void OnRefresh()
        {
            CreateCategories();
            OnCategoryChange(UIContext.CategoryIndex);
        }
        
        private void CreateCategories()
        {
            _availableReformTypes.Clear();
            _availableReformTypesData.Clear();
            
            // Keeps only types the item can be reformed with, in table order; the kept type and
            // its settings are added at the same index.
            foreach (var (reformType, typeData) in ContentDatabaseHandler.GetTable<ReformTypeSettingsDataTableAsset>())
            {
                if (ReformSystem.IsReformableItem(_itemInfoContext.Item, reformType) == false)
                    continue;
                _availableReformTypes.Add(reformType);
                _availableReformTypesData.Add(typeData);
            }
            // Every available type starts with its cursor at 0 after a refresh.
            _pickerIndexes.Clear();
            foreach (ReformType reformType in _availableReformTypes)
            {
                _pickerIndexes[reformType] = 0;
            }
            // One category per available type, showing its category sprite.
            UIContext.SetCategories(_availableReformTypesData.Select(typesData => new NewDeliveryCategoryItemUIModel
            {
                Sprites = typesData.CategorySprite,
            }));
        }
        
        protected override void OnCategoryChange(int index)
        {
            // Clamp keeps the index inside the available list; with three types, a request for 5
            // becomes 2.
            index = Mathf.Clamp(index, 0, _availableReformTypes.Count - 1);
            // Saves the outgoing type's cursor before the current type is replaced, so it must run
            // before the assignment below.
            _pickerIndexes[_currentReformType] = _inputFormPresenter.ItemPickerPresenter.Index;
            _currentReformType = _availableReformTypes[index];
            _currentReformTypeData = _availableReformTypesData[index];
            UIContext.Title = _currentReformTypeData.LocalizedCategoryName;
            UIContext.ContentTitle = null;
            _inputFormPresenter.ItemPickerDescription = _currentReformTypeData.LocalizedCategoryHelpDescription;
            // Only Color and BroomstickType load variant data and the table context here.
            switch (_currentReformType)
            {
                case ReformType.Color: 
                    FetchColorReformContextData();
                    break;
                case ReformType.BroomstickType:
                    FetchBroomstickTypeReformContextData();
                    break;
            }
            // The pick list is set before the saved cursor is restored, so the index applies to
            // the new list.
            _inputFormPresenter.SetPickItemsData(CreatePickListQuery());
            UpdateReformIngredient(_currentReformType);
            _inputFormPresenter.ItemPickerPresenter.Index = _pickerIndexes[_currentReformType];
            // Refreshes ingredient and preview for the restored cursor, because changing the index
            // alone does not call UpdateContents.
            UpdateContents(_inputFormPresenter.ItemPickerPresenter.Index);
        }

        /// <summary>
        /// Throws InvalidOperationException when the item has no color column or its table is not a
        /// ColorReformDataTableBase.
        /// </summary>
        private void FetchColorReformContextData()
        {
            if (ReformSystem.TryGetColumn(_itemInfoContext.Item, out ColorReformDataColumns columns, out ReformDataTableBase<ColorReformDataColumns> reformColumns) == false)
                throw new InvalidOperationException();
            if (reformColumns is not ColorReformDataTableBase colorTable)
                throw new InvalidOperationException();
            FetchAllVariants(reformColumns, columns);
            _currentReformTableContext = colorTable;
            _currentVariationType = colorTable.VariationType;
        }

        /// <summary>
        /// Sets the variation type to Broomstick so UpdateContents builds a broomstick preview;
        /// throws when the item has no broomstick column.
        /// </summary>
        private void FetchBroomstickTypeReformContextData()
        {
            if (ReformSystem.TryGetColumn(_itemInfoContext.Item, out BroomstickTypeReformDataColumns columns, out ReformDataTableBase<BroomstickTypeReformDataColumns> reformColumns) == false)
                throw new InvalidOperationException();
            _currentReformTableContext = reformColumns;
            _currentVariationType = ColorVariationType.Broomstick;
            FetchAllVariants(reformColumns, columns);
        }

        /// <summary>
        /// A variation column is swapped for its source column, so the list is the source followed
        /// by each variation in VariationInfos order; for source A with variations B and C it is
        /// [A, B, C] whether the item is A, B or C.
        /// </summary>
        private void FetchAllVariants<T>(ReformDataTableBase<T> table, T columns) where T : ReformDataColumns
        {
            if (columns.IsSourceItem == false) columns = table.GetColumns(columns.SourceItemKey);
            _allVariantsData.Clear();
            _allVariantsData.Add(columns);
            _allVariantsData.AddRange(columns.VariationInfos.Select(variant => table.GetColumns(variant.VariationItemKey)));
        }
        
        /// <summary>
        /// Any reform type other than Color or BroomstickType throws InvalidOperationException.
        /// </summary>
        public override IEnumerable<INewDeliveryItemPickerItemUISchema> CreatePickListQuery()
        {
            IEnumerable<INewDeliveryItemPickerItemUISchema> result = _currentReformType switch
            {
                ReformType.Color => CreateColorPickList(),
                ReformType.BroomstickType => CreateBroomstickTypePickList(),
                _ => throw new InvalidOperationException()
            };
            return result;
        }

        /// <summary>
        /// The first entry is the source column with the default sprite in white. Each color
        /// variation follows with the fallback sprite tinted by its representative color, or
        /// magenta when the lookup finds no data. VisibleCheck marks the entry whose key equals the
        /// item's current definition.
        /// </summary>
        private IEnumerable<INewDeliveryItemPickerItemUISchema> CreateColorPickList()
        {
            Item item = _itemInfoContext.Item;
            bool result = ReformSystem.TryGetColumn(item, out ColorReformDataColumns column, out ReformDataTableBase<ColorReformDataColumns> reformColumns);
            if (result == false)
                yield break;
            ColorReformDataTableBase colorReformTable = reformColumns as ColorReformDataTableBase;
            if (column.IsSourceItem == false)
                column = colorReformTable.GetSourceKeyColumns(column);
            
            // 원본 리폼 컬럼
            yield return new NewDeliveryItemPickerItemUIModel
            {
                Icon = _currentReformTypeData.PickerDefaultSprite,
                Color = Color.white,
                VisibleCheck = item.ItemDefinitionID == column.Key,
            };
            // 이하 리폼 변형 컬럼 리스트
            ColorVariationType colorVariationType = colorReformTable.VariationType;
            // The variation key is looked up together with the table's variation type, so the same
            // key can resolve differently per type.
            ColorVariationDataTableAsset colorTable = ContentDatabaseHandler.GetTable<ColorVariationDataTableAsset>();
            foreach (var variant in column.ColorVariationInfos)
            {
                colorTable.TryGetColorVariationData(variant.ColorVariationKey, colorVariationType, out ColorVariationData colorVariationData);
                yield return new NewDeliveryItemPickerItemUIModel
                {
                    Icon = _currentReformTypeData.PickerFallbackSprite,
                    Color = colorVariationData?.RepresentativeColor ?? Color.magenta,
                    VisibleCheck = item.ItemDefinitionID == variant.VariationItemKey,
                };
            }
        }

        /// <summary>
        /// Category icons are keyed by each item category's Type attribute, defaulting to Balanced
        /// when it is missing. Two categories resolving to the same type make ToDictionary throw.
        /// Unlike the color list, the first entry is the column TryGetColumn returned for the item,
        /// without resolving a source column.
        /// </summary>
        private IEnumerable<INewDeliveryItemPickerItemUISchema> CreateBroomstickTypePickList()
        {
            // 원본 리폼 컬럼
            if (ReformSystem.TryGetColumn(_itemInfoContext.Item, out BroomstickTypeReformDataColumns columns, out ReformDataTableBase<BroomstickTypeReformDataColumns> reformColumns) == false)
                yield break;
            // 이하 리폼 변형 컬럼 리스트
            Dictionary<BroomstickType, Sprite> broomstickCategoryIcons = _itemInfoContext.Item.ItemCategories
                .ToDictionary((category) => category.TryGetAttributeValue<BroomstickType>("Type", out BroomstickType type) ? type : BroomstickType.Balanced, 
                    k =>  k.TryGetCategoryAttributeValue<Sprite>("CategoryIcon", out Sprite icon) ? icon : _currentReformTypeData.PickerFallbackSprite);
            yield return CreateBroomstickPickItem(columns);
            using IEnumerator<BroomstickTypeVariationInfo> enumerator = columns.TypeVariationInfos.GetEnumerator();
            while (enumerator.MoveNext())
            {
                BroomstickTypeReformDataColumns variationColumn = reformColumns.GetColumns(enumerator.Current.VariationItemKey);
                yield return CreateBroomstickPickItem(variationColumn);
            }
            // Builds one entry from the definition for c.Key: its description, the icon for its
            // category's Type (Balanced when absent), and a visible check when it matches the
            // item.
            INewDeliveryItemPickerItemUISchema CreateBroomstickPickItem(BroomstickTypeReformDataColumns c)
            {
                return new NewDeliveryItemPickerItemUIModel
                {
                    PickingItemDescription = InventoryPredefinedRule.Default.GetItemDescription(InventorySystemManager.GetItemDefinition(c.Key)),
                    Icon = broomstickCategoryIcons[InventorySystemManager.GetItemDefinition(c.Key).Category.TryGetAttributeValue<BroomstickType>("Type", out BroomstickType type) ? type : BroomstickType.Balanced],
                    Color = Color.white,
                    VisibleCheck = _itemInfoContext.Item.ItemDefinitionID == c.Key,
                };
            }
        }

        /// <summary>
        /// The ingredient comes from the reform-type settings table and a missing one throws.
        /// InputAmount is set to everything in the inventory; UpdateContents sets TotalAmount per
        /// picked variant.
        /// </summary>
        private void UpdateReformIngredient(ReformType reformType)
        {
            if (ContentDatabaseHandler.GetTable<ReformTypeSettingsDataTableAsset>().TryGetIngredient(reformType, out ItemDefinition ingredient) == false)
                throw new InvalidOperationException();
            // The model is created once and reused across categories and cursor moves.
            _ingredientItemModel ??= new NewDeliveryItemUIModel();
            _ingredientItemModel.Icon = InventoryPredefinedRule.Default.GetItemIcon(ingredient);
            _ingredientItemModel.Text = InventoryPredefinedRule.Default.GetItemName(ingredient);
            int inventoryAmount = InventoryUtility.GetItemCount(null, ingredient);
            _ingredientItemModel.InventoryAmount = inventoryAmount;
            _ingredientItemModel.InputAmount = inventoryAmount;
        }

        /// <summary>
        /// Picking the item's current definition sets the required amount to 0 and passes true to
        /// the submit form. Any other variant requires its RequiredIngredientAmount.
        /// </summary>
        private void UpdateContents(int pickerIndex)
        {
            _selectedVariationData = _allVariantsData[pickerIndex];
            if (_ingredientItemModel != null)
            {
                uint equipmentItemDefinitionID = _itemInfoContext.Item.ItemDefinitionID;
                if (_selectedVariationData.Key == equipmentItemDefinitionID)
                    _ingredientItemModel.TotalAmount = 0;
                else
                    _ingredientItemModel.TotalAmount = _selectedVariationData.RequiredIngredientAmount;
                _inputFormPresenter.UpdateDedicatedSubmitItemData(_ingredientItemModel, _selectedVariationData.Key == equipmentItemDefinitionID);
            }
            _resultPresenter.Background = _currentReformTypeData.ResultBackgroundSprite;
            // The obsolete variation type still decides the preview path: GridBuildingProp builds a
            // grid-building preview, and Broomstick builds a broom sprite-sheet preview. Broomstick
            // reforms set it to Broomstick in FetchBroomstickTypeReformContextData.
            switch (_currentVariationType)
            {
                case ColorVariationType.GridBuildingProp: 
                    UpdateGridBuildingResult(_selectedVariationData);
                    break;
                case ColorVariationType.Broomstick: 
                    UpdateBroomstickResult(_selectedVariationData);
                    break;
            }
        }

        /// <summary>
        /// The preview is built from the prop whose id sits in the result definition's PropID
        /// attribute, and a missing attribute or asset throws. The icon scale is twice the
        /// subcategory thumbnail scale, so 1.5 becomes 3. The tile size is shown only when the
        /// asset is a PropData, using its Right rotation.
        /// </summary>
        private void UpdateGridBuildingResult(ReformDataColumns selectedReformColumn)
        {
            ItemDefinition resultingItem = InventorySystemManager.GetItemDefinition(selectedReformColumn.Key);
            if (resultingItem.TryGetAttributeValue("PropID", out string propID) == false)
                throw new InvalidOperationException();
            if (PropDatabase.TryGet(propID, out IGridBuildingAsset asset) == false)
                throw new InvalidOperationException();
            GridBuildingInfoTableAsset gridBuildingInfoTable = ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>();
            GridBuildingSubCategoryInfo subCategoryInfo = gridBuildingInfoTable.GetSubCategoryInfo(asset.SubCategoryGUID);
            _resultPresenter.ResultIconOffset = _defaultResultIconOffset;
            _resultPresenter.ResultTexture = asset.ThumbnailData.BaseTexture;
            _resultPresenter.ResultTextureUV = asset.ThumbnailData.UV;
            _resultPresenter.ResultIconScale = subCategoryInfo.ThumbnailScale * 2;
            _resultPresenter.NativeSizeResultIcon = true;
            if (asset.PaletteMaterial)
            {
                // Destroys the previous preview material before replacing it, so each update
                // leaves at most one live instance.
                if (_resultPresenterPreviewMaterial) Destroy(_resultPresenterPreviewMaterial);
                _resultPresenterPreviewMaterial = new Material(_defaultPaletteMapperShader);
                _resultPresenterPreviewMaterial.CopyMatchingPropertiesFromMaterial(asset.PaletteMaterial);
                _resultPresenterPreviewMaterial.SetTexture("_MapTex", asset.ThumbnailData.GetMapTexture());
                _resultPresenter.ResultMaterial = _resultPresenterPreviewMaterial;
            }
            else
                _resultPresenter.ResultMaterial = null;
            GridBuildingThemeInfo themeInfo = gridBuildingInfoTable.GetThemeInfo(asset.ThemeGuid);
            _resultPresenter.ReformInfo_Show(
                InventoryPredefinedRule.Default.GetItemName(resultingItem),
                themeInfo.LocalizedName.GetLocalizedStringSafe(), 
                (asset as PropData)?.GetTileData(PropRotation.Right).Size);
        }
        
        /// <summary>
        /// Without a SpriteSheet attribute this logs an error and returns, leaving the previous
        /// preview on screen.
        /// </summary>
        private void UpdateBroomstickResult(ReformDataColumns selectedReformColumn)
        {
            ItemDefinition resultingItem = InventorySystemManager.GetItemDefinition(selectedReformColumn.Key);
            if (resultingItem.TryGetAttributeValue("SpriteSheet", out Sprite spriteSheet) == false)
            {
                Debug.LogError($"[리폼] {resultingItem.name} 빗자루의 스프라이트 시트 어트리뷰트를 찾을 수 없습니다.");
                return;
            }
            // The sprite's secondary texture named _MapTex is the map texture; when it is absent,
            // Unity's black texture is used so the shader still gets a texture.
            int secondaryTextureCount = spriteSheet.GetSecondaryTextures(_secondaryTexturePool);
            Texture2D mapTexture = _secondaryTexturePool.Take(secondaryTextureCount).FirstOrDefault((st) => st.name == "_MapTex").texture;
            if (!mapTexture) mapTexture = Texture2D.blackTexture;
            _resultPresenter.ResultIconOffset = _broomstickResultIconOffset;
            _resultPresenter.ResultTexture = spriteSheet.texture;
            // The whole sheet texture is used (UV 0 to 1) at a fixed 100 by 100 size instead of
            // native size.
            _resultPresenter.ResultTextureUV = Rect.MinMaxRect(0, 0, 1, 1);
            _resultPresenter.NativeSizeResultIcon = false;
            _resultPresenter.SetResultIconSize(100, 100);
            if (_resultPresenterPreviewMaterial) Destroy(_resultPresenterPreviewMaterial);
            _resultPresenterPreviewMaterial = new Material(_broomstickPaletteMapperShader);
            Material paletteMaterial = null;
            // An empty ColorVariationKey skips the lookup, and a failed lookup only logs, so both
            // fall through to the default remap colors.
            if (resultingItem.TryGetAttributeValue("ColorVariationKey", out string colorVariationKey) && colorVariationKey != string.Empty)
            {
                if (ContentDatabaseHandler.GetTable<ColorVariationDataTableAsset>().TryGetColorVariationData(colorVariationKey, ColorVariationType.Broomstick, out ColorVariationData data) == false)
                    Debug.LogError($"[리폼] {colorVariationKey}를 키로하는 빗자루 색상 변형 데이터를 찾을 수 없습니다.");
                    else paletteMaterial = data.PaletteMaterial; 
            }
            if (paletteMaterial)
            {
                _resultPresenterPreviewMaterial.CopyMatchingPropertiesFromMaterial(paletteMaterial);
            }
            else
            {
                // Color.black * 0.5f scales every channel, alpha included, so each remap color is
                // (0, 0, 0, 0.5).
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
            _resultPresenter.ReformInfo_Show(InventoryPredefinedRule.Default.GetItemName(resultingItem));
        }
        
        /// <summary>
        /// When the index does not change after adding the direction, neither the contents nor the
        /// picking event are updated.
        /// </summary>
        protected override void OnCursorMoveX(int direction)
        {
            int indexBefore = _inputFormPresenter.ItemPickerPresenter.Index;
            _inputFormPresenter.ItemPickerPresenter.Index += direction;
            int indexCurrent = _inputFormPresenter.ItemPickerPresenter.Index;
            if (indexBefore == indexCurrent)
                return;
            UpdateContents(_inputFormPresenter.ItemPickerPresenter.Index);
            _onPickingItemChanged?.Invoke();
        }

        protected override void OnAutoFillOffers() { }

        /// <summary>
        /// Picking the item's current definition shows the already-selected notice and never calls
        /// TryReform.
        /// </summary>
        protected override void OnSubmit()
        {
            if (_itemInfoContext.Item.ItemDefinitionID == _selectedVariationData.Key)
            {
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High,
                    new SystemMessageFormat(_currentReformTypeData.LocalizedAlreadySelectedNotification));
                return;
            }
            // The ingredient notice and early return happen only when TryReform returns false and
            // gives back no item; otherwise the sequence continues.
            if (ReformSystem.TryReform(_currentReformType, _itemInfoContext, _selectedVariationData.Key, out _reformedItemInfo) == false && _reformedItemInfo.HasValue == false)
            {
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High,
                    new SystemMessageFormat(_currentReformTypeData.LocalizedIngredientRequiredNotification));
                return;
            }
            // The page is hidden and input blocked before the effect coroutine starts, so nothing
            // can be picked while it plays.
            UIContext.HidePage();
            GameInputManager.BlockInputActionMap((InputAction[])null);
            StartCoroutine(ReformSequence());
        }

        private IEnumerator ReformSequence()
        {
            // Yielding an IEnumerator runs it to completion as a nested coroutine; null for other
            // types waits one frame.
            yield return _currentReformType switch
            {
                ReformType.Color => _colorReformEffectSequenceCoroutine,
                ReformType.BroomstickType => _broomstickReformEffectSequenceCoroutine,
                _ => null
            };
            // The reformed item goes to the callback before the page is closed.
            _exitCallback?.Invoke(_reformedItemInfo);
            UIContext.ClosePage();
        }

        /// <summary>
        /// Closing reports whatever reform result exists, which is null when nothing was reformed
        /// in this session.
        /// </summary>
        protected override void OnClose()
        {
            _exitCallback?.Invoke(_reformedItemInfo);
        }

        /// <summary>
        /// Left empty because UpdateGridBuildingResult and UpdateBroomstickResult set the result
        /// presenter directly.
        /// </summary>
        protected override void UpdateResultIcon(Sprite icon) { }
    }
}
