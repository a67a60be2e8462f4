/*
 * Extra info panel that, on open, looks up the target item's storage row by definition name and
 * shows its size as "5 × " followed by that row's Size.
 */
using TalviNex.Core.ContentDatabase;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem
{
    public class StorageDescriptionView : AdditionalItemInfoUIView
    {
        [SerializeField]
        private TextMeshProUGUI _storageSizeTextView;
        [SerializeField]
        private Image _storageStorableImageView;

        protected override void OnOpen()
        {
            base.OnOpen();
            SetStorageInformation(_targetItemDefinition);
        }

        private void SetStorageInformation(Opsive.UltimateInventorySystem.Core.ItemDefinition itemDefinition)
        {
            // Takes the first row whose Item1 contains the definition's name; when none matches,
            // the text keeps its previous value and an error is logged.
            var targetData = ContentDatabaseHandler.QueryUniqueKeyTable<StorageInformation>(x => x.Item1.Contains(itemDefinition.name)).FirstOrDefault();
            if (targetData != null)
            {
                _storageSizeTextView.text = $"5 × {targetData.Size}";
            }
            else
            {
                Debug.LogError("[ItemInfoUIView] 창고 데이터가 입력되어있지 않습니다. StorageTableAsset 의 데이터 확인이 필요합니다.");
            }
        }
    }
}
