/*
 * Fills a storage prop's info panel when it opens. A recipe item is first swapped for the item its
 * recipe produces, and that output must then pass the allowed-category check. The panel closes
 * early if the category check or the prop-asset lookup fails. Otherwise it shows the prop details,
 * a storage-size line read from the content database, and a reform color icon, all based on the
 * possibly replaced `_targetItemDefinition`.
 */
using Opsive.UltimateInventorySystem.UI.Item.Objects;
using Opsive.UltimateInventorySystem.UI.Item.Objects.DataBinds;
using Opsive.UltimateInventorySystem.UI.Item.Objects.Views;
using Opsive.UltimateInventorySystem.UI.Panels.Inventory;
using Opsive.UltimateInventorySystem.UI.Views.Attributes.Effects;
using TalviNex.GridBuildingSystem;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using System.Linq;
using UnityEngine;
using TextMeshProUGUI = TMPro.TextMeshProUGUI;
using TMP_SpriteAsset = TMPro.TMP_SpriteAsset;
using TMP_Text = TMPro.TMP_Text;
using Opsive.UltimateInventorySystem.UI.Item.ItemActionComponents;
using Opsive.Shared.Game;
using TalviNex.UI.Reform;
using TalviNex.Core;
using TalviNex.Core.CollectiblesCraftingSystem;
using Opsive.UltimateInventorySystem.UI.Item;
using static TalviNex.Core.ContentDatabase.ContentDatabaseHandler;
using TalviNex.Core.ContentDatabase;
namespace TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem
{
    public class StorageItemInfoUIView : PropItemInfoUIViewBase
    {
        [SerializeField] TextMeshProUGUI _storageSizeTextView;
        [SerializeField] ReformColorIconUIView _reformColorIconView;

        protected override void OnOpen()
        {
            base.OnOpen();
            // The swap runs before every later step, so the prop lookup, storage query and color
            // icon all read the output definition. Items that are not recipes skip the category
            // check.
            if (TryConvertToRecipeOutput()) 
            {
                if (IsAllowedCategory(_targetItemDefinition) == false)
                {
                    Close();
                    return;
                }
            }
            if (TryGetPropAsset(out var PropAsset) == false) 
            {
                Close();
                return;
            }
            SetPropInformation(PropAsset);
            SetStorageInformation();

            _reformColorIconView.SetColorIcon(_targetItemDefinition);
        }

        private void SetStorageInformation()
        {
            // Takes the first storage row whose Item1 contains the definition's name, or null when
            // no row matches.
            StorageInformation storage = ContentDatabaseHandler.QueryUniqueKeyTable<StorageInformation>((x) => x.Item1.Contains(_targetItemDefinition.name)).FirstOrDefault();
            if (storage != null)
            {
                // The size is appended after a fixed prefix, so a Size of 8 displays as "5 × 8".
                _storageSizeTextView.text = "5 × " + storage.Size;
                return;
            }
            // If no row matches, the text keeps its previous value and only an error is logged.
            Debug.LogError("[ItemInfoUIView] 창고 데이터가 입력되어있지 않습니다. StorageTableAsset 의 데이터 확인이 필요합니다.");
        }

        private bool TryConvertToRecipeOutput()
        {
            if (CollectiblesCraftingSystemManager.TryGetRecipeDataByRecipeItemDefinition(_targetItemDefinition, out var recipeData, false))
            {
                // Uses Unity's implicit bool test on the output object, so a null recipe or a
                // missing output leaves the definition unchanged.
                if (recipeData?.Output)
                {
                    _targetItemDefinition = recipeData.Output;
                    return true;
                }
            }
            return false;
        }
    }
}
