/*
 * Keeps this Canvas sorting relative to an ancestor root canvas by turning on override sorting and
 * setting its order to the root's sortingOrder plus a configured offset. The root comes from a
 * RootCanvasMarker found in the parents: in the editor through OnValidate, or at runtime in
 * OnEnable when none is assigned yet. Awake applies the order only when the flag is set. Any
 * exception during lookup or assignment is caught and logged as a missing root canvas.
 */
using UnityEngine;

namespace TalviNex.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasOrderInheritor : MonoBehaviour
    {
        [SerializeField] private bool _setOrderOnAwake = true;
        [SerializeField] private Canvas _rootCanvas;
        [SerializeField] private Canvas _canvas;

        /// <summary>
        /// Added to the root's sortingOrder, so a root at 10 with offset 5 gives this canvas 15.
        /// </summary>
        [SerializeField] private int _additionalOrder;

        private void Awake()
        {
            if (!_setOrderOnAwake)
            {
                return;
            }
            
            try
            {
                SetOrder(_additionalOrder);
            }
            catch
            {
                PrintError();
            }
        }

        private void OnEnable()
        {
            // An already assigned root skips the parent search, so an order applied in Awake is
            // not applied again here.
            if (_rootCanvas)
            {
                return;
            }

            try
            {
                var rootCanvasMarker = GetComponentInParent<RootCanvasMarker>();
                if (rootCanvasMarker)
                {
                    _rootCanvas = rootCanvasMarker.Canvas;
                    SetOrder(_additionalOrder);
                }
            }
            catch
            {
                PrintError();
            }
        }

        public void SetOrder(int additionalOrder)
        {
            _canvas.overrideSorting = true;
            _canvas.sortingOrder = _rootCanvas.sortingOrder + additionalOrder;
        }

        private void OnValidate()
        {
            if (!_rootCanvas)
            {
                var rootCanvasMarker = GetComponentInParent<RootCanvasMarker>();
                if (rootCanvasMarker)
                {
                    _rootCanvas = rootCanvasMarker.Canvas;
                }
            }

            if (!_canvas)
            {
                _canvas = GetComponent<Canvas>();
            }
        }
        
        private void PrintError()
        {
            Debug.LogError(
                "[CanvasOrderInheritor] RootCanvas를 찾지 못했습니다. RootCanvasMarker가 없는 환경에서 추가된 것으로 추측됩니다.",
                this.gameObject);
        }
    }
}
