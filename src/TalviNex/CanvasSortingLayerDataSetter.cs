/*
 * Applies the sorting layer name and order from an assigned SortingLayerData asset to the Canvas
 * on the same GameObject. This happens from Start when _setOnStart is enabled, or whenever
 * SetSortingLayerDataToCanvas is called directly.
 */
using System;
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasSortingLayerDataSetter : MonoBehaviour
    {
        [InfoBox("스크립터블 오브젝트를 등록하면, 게임 시작시 그것의 Order와 Layer로 등록됩니다.",
            EInfoBoxType.Normal)]
        [OnValueChanged(nameof(UpdateSortingLayerDataUsage))]
        public SortingLayerData SortingLayerData;

        [SerializeField]
        private bool _setOnStart;
        [SerializeField]
        private bool _overrideSorting;
        [SerializeField]
        private int _additionalOrder;

        private Canvas _canvas;

        private const string SortingLayerDataUsageUpdaterFullPath =
            "Assets/_Project/Utilities/Utility/Runtime/SortingLayerManagementSystem/Sorting Layer Data Usage Updater.asset";

        private void Start()
        {
            if (!_setOnStart)
                return;

            SetSortingLayerDataToCanvas();
        }

        public void SetSortingLayerDataToCanvas()
        {
            // Fetched lazily so external callers can use this before Start has run;
            // RequireComponent ensures a Canvas exists.
            if (_canvas == null)
                _canvas = gameObject.GetComponent<Canvas>();

            try
            {
                // Set before the asset is read, so it still takes effect when the asset is
                // missing.
                _canvas.overrideSorting = _overrideSorting;
                // An unassigned SortingLayerData throws here, and the catch resets only the layer
                // name, leaving sortingOrder unchanged.
                _canvas.sortingLayerName = SortingLayerData.SortingLayerName;
                _canvas.sortingOrder = SortingLayerData.OrderInLayer + _additionalOrder;
            }
            catch (NullReferenceException)
            {
                // If the script can't find the sortingLayerData
                // The sorting layer gonna be reset to default
                _canvas.sortingLayerName = "Default";
                Debug.LogWarning("[레이어] SortingLayerData 스크립터블 오브젝트가 입력되지 않았습니다.");
            }
        }

        private void UpdateSortingLayerDataUsage()
        {
        }
    }
}
