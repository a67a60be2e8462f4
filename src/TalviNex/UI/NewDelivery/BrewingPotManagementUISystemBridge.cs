/*
 * Drives the brewing pot management screen from a PotManagementUIData. OnConnect copies the
 * target, management data, name, pot item id and exit callback into fields before handing off to
 * the base bridge. RefreshResultContent resolves that item id through its item definition's
 * "PropID" attribute to a grid building asset, which supplies the thumbnail, scale and palette
 * material. It then shows the pot's repair values. The preview material is created and owned here,
 * replaced on each refresh and destroyed with the component. Closing runs the stored exit
 * callback.
 */
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.GridBuildingSystem;
using TalviNex.NewBrewing.PotData;
using System;
using UnityEngine;

namespace TalviNex.UI.NewDelivery
{
    public class BrewingPotManagementUISystemBridge : ManagementUISystemBridge
    {
        #region Overriden Method
        private string _potName;
        private Action _exitCallback;
        public override string RequiredDataTypeName => nameof(PotManagementUIData);
        protected override string TargetName => _potName;

        private string _potPropId;

        private Material _resultPresenterPreviewMaterial_BrewingPot;
        /// <summary>
        /// Destroys the last preview material built by RefreshResultContent, since this bridge
        /// created it with new Material.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (_resultPresenterPreviewMaterial_BrewingPot)
            {
                Destroy(_resultPresenterPreviewMaterial_BrewingPot);
            }
        }
        /// <summary>
        /// Any other data type is logged and ignored, so the fields and the base connection stay as
        /// they were.
        /// </summary>
        protected override void OnConnect(IUIData viewData)
        {
            if (viewData is not PotManagementUIData potData)
            {
                Debug.LogError($"[{nameof(BrewingPotManagementUISystemBridge)}] 지정 된 데이터 {viewData}는 {nameof(PotManagementUIData)} 유형이 아닙니다.");
                return;
            }

            _target = potData.Target;
            _managementData = potData.ManagementData;

            _potName = potData.PotName;
            _potPropId = (_target as BrewingPotDurability).BrewingPotId;
            _exitCallback = potData.ExitCallback;

            // Called only after every field is set, so base logic that reads TargetName or _target
            // sees the new pot.
            base.OnConnect(viewData);
        }
        protected override void OnDisconnect()
        {
            _target = null;
            _managementData = null;
            _listData = null;

            base.OnDisconnect();
        }
        protected override void RefreshResultContent()
        {
            // Without a connected context there is no target to read values from.
            if (!HasContext) { return; }

            this._resultPresenter.ResultIconOffset = this._resultIconOffset;

            // With no pot item id the icon setup is skipped and only the repair info below is
            // shown.
            if (!string.IsNullOrEmpty(_potPropId))
            {
                ItemDefinition itemDefinition = InventorySystemManager.GetItemDefinition(_potPropId);
                if (!itemDefinition.TryGetAttributeValue("PropID", out string propId))
                {
                    Debug.LogWarning($"[{nameof(BrewingPotManagementUISystemBridge)}] {itemDefinition.name}은 PropID 속성을 가지고 있지 않습니다.");
                    // A missing PropID attribute ends the refresh early, so the repair info is not
                    // shown either.
                    return;
                }

                if (PropDatabase.TryGet(propId, out IGridBuildingAsset furnitureAsset))
                {
                    GridBuildingInfoTableAsset gridBuildingInfoTableAsset =
                        ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>();

                    GridBuildingSubCategoryInfo info = gridBuildingInfoTableAsset.GetSubCategoryInfo(furnitureAsset.SubCategoryGUID);

                    // The thumbnail scale is doubled for this presenter, so a sub-category scale
                    // of 0.5 shows at 1.0.
                    this._resultPresenter.ResultIconScale = info.ThumbnailScale * 2;
                    this._resultPresenter.ResultTexture = furnitureAsset.ThumbnailData.BaseTexture;
                    this._resultPresenter.ResultTextureUV = furnitureAsset.ThumbnailData.UV;
                    this._resultPresenter.NativeSizeResultIcon = true;

                    if (furnitureAsset.PaletteMaterial)
                    {
                        // The old material is freed first so repeated refreshes keep only one live
                        // instance.
                        if (_resultPresenterPreviewMaterial_BrewingPot)
                        {
                            Destroy(_resultPresenterPreviewMaterial_BrewingPot);
                        }

                        _resultPresenterPreviewMaterial_BrewingPot = new Material(Shader.Find("UI/7ColorsPaletteMapper"));

                        _resultPresenterPreviewMaterial_BrewingPot.CopyMatchingPropertiesFromMaterial(
                            furnitureAsset.PaletteMaterial);

                        _resultPresenterPreviewMaterial_BrewingPot.SetTexture("_MapTex", furnitureAsset.ThumbnailData.GetMapTexture());

                        this._resultPresenter.ResultMaterial = _resultPresenterPreviewMaterial_BrewingPot;
                    }
                    else
                    {
                        // Clears any palette material left from an earlier refresh.
                        this._resultPresenter.ResultMaterial = null;
                    }
                }
                else
                {
                    return;
                }
            }

            // The repair range is shown from 0 to the target's MaxValue.
            this._resultPresenter.RepairInfo_Show(TargetName, this._target.CurrentValue, 0, this._target.MaxValue);
        }

        protected override void OnClose()
        {
            base.OnClose();

            // Runs after the base close logic; a null callback is skipped.
            _exitCallback?.Invoke();
        }
        #endregion
    }
}
