/*
 * Creates the popup canvas once, after the first scene loads, and then places each shown popup
 * under that canvas's border transform, calling Initialized, HideOtherUI and Open in that order.
 */
using UnityEngine;

namespace TalviNex
{
    public static class PopupFactory
    {
        #region Field

        static ViewportBorder _popupCanvasViewportBorder;
        const string _popupCanvasPath = "PopupCanvas/PopupCanvas";

        #endregion // Field

        #region Method

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        static void Initialize()
        {
            var popupCanvasPrefab = Resources.Load(_popupCanvasPath);

            if (popupCanvasPrefab == null)
            {
                Debug.LogWarning("[팝업] 팝업 창을 띄워줄 Canvas가 로드되지 않았습니다.");
                return;
            }

            var popupCanvas = Object.Instantiate(popupCanvasPrefab) as GameObject;

            if (!popupCanvas)
                return;

            _popupCanvasViewportBorder = popupCanvas.GetComponent<ViewportBorder>();
        }

        public static PopupBase Show(PopupBase popupPrefab, bool hideOtherUIs, params object[] args)
        {
            // Passing false keeps the prefab's local layout under the border transform rather than
            // its world position.
            var popup = Object.Instantiate(popupPrefab, _popupCanvasViewportBorder.BorderTransform, false);

            // Initialized runs before Open so the popup can use args first; no navigation stack is
            // passed.
            popup.Initialized(navigationalUIStack: null, args);
            popup.HideOtherUI(hideOtherUIs);
            popup.Open();

            return popup;
        }

        #endregion // Method
    }
}
