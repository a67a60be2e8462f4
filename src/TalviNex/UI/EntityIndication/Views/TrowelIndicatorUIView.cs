/*
 * Shows or hides by setting a canvas group's alpha to 1 or 0 instead of toggling children, then
 * raises the matching callback at once.
 */
using UnityEngine;

namespace TalviNex.UI.EntityIndication.Views
{
    /// <summary>
    /// 트라우절을 상호작용할 때 나타나는 GUI를 제어하는 클래스입니다.
    /// </summary>
    public class TrowelIndicatorUIView : EntityIndicatorUIView
    {
        [SerializeField]
        private CanvasGroup _canvasGroup;

        public override void Show()
        {
            _canvasGroup.alpha = 1;

            _onShow?.Invoke();
        }

        public override void Hide()
        {
            _canvasGroup.alpha = 0;

            _onHide?.Invoke();
        }
    }
}
