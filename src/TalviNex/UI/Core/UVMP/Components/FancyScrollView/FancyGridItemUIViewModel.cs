using System;
using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;
using UnityEngine;

namespace TalviNex.UI.Core.UVMP.Components.FancyScrollView
{
    /// <summary>
    /// Each view callback is dropped until the parent presenter can be resolved, so subclasses may
    /// rely on ParentPresenter being non-null inside their On* hooks.
    /// </summary>
    public abstract class FancyGridItemUIViewModel<TFancyScrollPresenter> : UIViewModel<FancyGridItemUIView>,
        IFancyItemPresenter where TFancyScrollPresenter : IFancyGridPresenter
    {
        /// <summary>
        /// Resolved lazily from the view's context on the first view callback and then kept; every
        /// callback checks for it first.
        /// </summary>
        private TFancyScrollPresenter _parentPresenter;

        public abstract void ClearContent();

        public int Index
        {
            get
            {
                // A view-model with no view attached reports -1 rather than a real cell index.
                if (!_view)
                {
                    return -1;
                }

                return _view.Index;
            }
        }

        public TFancyScrollPresenter ParentPresenter
        {
            get { return _parentPresenter; }
        }


        /// <summary>
        /// When the view is bound after the presenter was already resolved, content is refreshed at
        /// once because the view's initialize event will not fire again for this binding.
        /// </summary>
        protected override void BindViews()
        {
            if (!_view)
            {
                return;
            }

            _view.BindEvents(View_Initialize, View_Visible, View_Invisible, View_UpdateContent, View_UpdatePosition,
                View_OnSelect, View_OnDeselect);

            // 이미 초기화 하였다면 업데이트 트리거 발동
            if (ParentPresenter != null)
            {
                // ParentPresenter is non-null here only after an earlier callback resolved it, so
                // a first-time bind waits for View_Initialize instead.
                View_UpdateContent(_view);
            }
        }

        /// <summary>
        /// Must pass the same seven handlers as BindViews so that every subscription is removed.
        /// </summary>
        protected override void UnbindViews()
        {
            if (!_view)
            {
                return;
            }

            _view.UnbindEvents(View_Initialize, View_Visible, View_Invisible, View_UpdateContent, View_UpdatePosition,
                View_OnSelect, View_OnDeselect);
        }

        /// <summary>
        /// Short-circuits once cached; otherwise tries the context every call, so a presenter
        /// registered later still gets picked up.
        /// </summary>
        private bool EnsureParentPresenterBinded()
        {
            return _parentPresenter != null || _view.GetContext().TryGetParentPresenter(out _parentPresenter);
        }

        private void View_Initialize(FancyGridItemUIView sender)
        {
            if (!EnsureParentPresenterBinded())
            {
                return;
            }

            OnInitialize();
            // Initialization is always followed by one content update so subclasses can draw their
            // first state in OnUpdateContent.
            View_UpdateContent(sender); // OnInit시점에 1회 업데이트 트리거 발동
        }

        private void View_Visible(FancyGridItemUIView sender)
        {
            if (!EnsureParentPresenterBinded())
            {
                return;
            }

            OnVisible();
        }

        private void View_Invisible(FancyGridItemUIView sender)
        {
            if (!EnsureParentPresenterBinded())
            {
                return;
            }

            OnInvisible();
        }

        private void View_UpdateContent(FancyGridItemUIView sender)
        {
            if (!EnsureParentPresenterBinded())
            {
                return;
            }

            OnUpdateContent();
        }

        private void View_UpdatePosition(FancyGridItemUIView sender, float position)
        {
            if (!EnsureParentPresenterBinded())
            {
                return;
            }

            OnUpdatePosition(position);
        }

        private void View_OnSelect(FancyGridItemUIView sender)
        {
            if (!EnsureParentPresenterBinded())
            {
                return;
            }

            OnSelect();
        }

        private void View_OnDeselect(FancyGridItemUIView sender)
        {
            if (!EnsureParentPresenterBinded())
            {
                return;
            }

            OnDeselect();
        }

        /// <summary>
        /// View가 초기화 될 때 한번 실행합니다.
        /// </summary>
        protected virtual void OnInitialize() {}

        /// <summary>
        /// View가 스크롤 영역에 들어와 표시될 때 실행합니다.<br/>
        /// 스크롤 영역 보이는 범위와 조금 여유롭게 차이가 있습니다.
        /// </summary>
        protected virtual void OnVisible() {}

        /// <summary>
        /// View가 스크롤 영역 밖으로 나가 가려질 때 실행합니다.<br/>
        /// 스크롤 영역 보이는 범위와 조금 여유롭게 차이가 있습니다.
        /// </summary>
        protected virtual void OnInvisible() {}

        /// <summary>
        /// View의 어태치된 Index가 변경되었을 때 호출합니다.<br/>
        /// 표시 데이터가 변경된 경우 여기서 시각적으로 업데이트 하세요.
        /// </summary>
        protected virtual void OnUpdateContent() {}

        /// <summary>
        /// View 위치 값 업데이트 되었을 때 호출합니다.<br/>
        /// 업데이트하는 역치 값은 스크롤 타입(상하 혹은 좌우에 따른 움직임 감지 값)에 맞게 조정됩니다.
        /// </summary>
        protected virtual void OnUpdatePosition(float position) {}

        /// <summary>
        /// 현재 보이는 아이템 중 선택되었을 때 호출합니다.
        /// </summary>
        protected virtual void OnSelect() {}

        /// <summary>
        /// 현재 보이는 아이템 중 선택이 해제되었을 때 호출합니다.
        /// </summary>
        protected virtual void OnDeselect() {}
    }
}
