/*
 * Base view model for a scroll cell. It binds to the cell's seven events and forwards each one to
 * a virtual hook, but only after finding a parent presenter of type TFancyScrollPresenter through
 * the cell's context. The parent is looked up on the first event and cached, and every hook is
 * skipped while no presenter of that type is found. A content update always ends by resetting the
 * cell's selection, and initialization runs a content update too. Subclasses therefore rebuild
 * content in OnUpdateContent and react to selection in OnSelect and OnDeselect.
 */
using FancyScrollView;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components.FancyScrollView
{
    public abstract class FancyScrollItemUIViewModel<TFancyScrollPresenter> : UIViewModel<FancyScrollItemUIView>, IFancyItemPresenter
        where TFancyScrollPresenter : class, IFancyScrollPresenter
    {
        //
        // PROPS
        //
        private TFancyScrollPresenter _parentPresenter;

        /// <summary>
        /// Index lives on the view, so reading or writing it needs a bound view.
        /// </summary>
        public int Index { get => _view.Index; set => _view.Index = value; }
        public TFancyScrollPresenter ParentPresenter => _parentPresenter;

        #region VIEW_LIFECYCLE
        protected override void BindViews()
        {
            if (!_view)
            {
                return;
            }

            // 바인딩
            _view.BindEvents(
                View_Initialize,
                View_Visible,
                View_Invisible,
                View_UpdateContent,
                View_UpdatePosition,
                View_OnSelect,
                View_OnDeselect
            );


            // 부모가 있었다면, 해당 부모가 자식을 만들었을 것이라고 전제한다.
            if (_parentPresenter != null)
            {
                // On a rebind where the parent was already cached, content is refreshed at once
                // instead of waiting for the next update from the view.
                View_UpdateContent(_view);
            }
        }

        protected override void UnbindViews()
        {
            if (!_view)
            {
                return;
            }

            // 바인딩 해제
            _view.UnbindEvents(
                View_Initialize,
                View_Visible,
                View_Invisible,
                View_UpdateContent,
                View_UpdatePosition,
                View_OnSelect,
                View_OnDeselect
            );
        }
        #endregion

        #region VIEW_CONTENT_UPDATE_CALLBACK_LINKAGE
        // 뷰에서 넘어오는 제어
        private bool EnsureParentPresenterBinded()
        {
            // This returns at once when a parent is already cached. Otherwise the context lookup
            // writes into the field, and a false result makes the calling handler skip its hook.
            return ParentPresenter != null || _view.GetContext().TryGetParentPresenter<TFancyScrollPresenter>(out _parentPresenter);
        }

        protected virtual void OnInitialize()
        {

        }

        protected virtual void OnVisible()
        {

        }

        protected virtual void OnInvisible()
        {

        }

        protected virtual void OnUpdateContent()
        {

        }

        // 위치의 재 계산을 시행합니다
        protected virtual void OnUpdatePosition(float position)
        {

        }

        protected virtual void OnSelect()
        {

        }

        protected virtual void OnDeselect()
        {

        }

        /// <summary>
        /// 컨텐츠 내용 비우기
        /// </summary>
        /// <remarks>비선택 상태에서 정리를 진행합니다.</remarks>
        public abstract void ClearContent();

        #endregion

        #region CALLBACK
        private void View_Initialize(FancyScrollItemUIView sender)
        {
            if (!EnsureParentPresenterBinded())
            {
                return;
            }

            OnInitialize();
            // Initialization is followed by a content update, which also resets the selection.
            View_UpdateContent(sender);
        }

        private void View_Visible(FancyScrollItemUIView sender)
        {
            if (!EnsureParentPresenterBinded())
            {
                return;
            }

            OnVisible();
        }

        /// <summary>
        /// 표시되지 않을 때
        /// </summary>
        /// <param name="sender"></param>
        private void View_Invisible(FancyScrollItemUIView sender)
        {
            if (!EnsureParentPresenterBinded())
            {
                return;
            }

            OnInvisible();
        }

        private void View_UpdateContent(FancyScrollItemUIView sender)
        {
            if (!EnsureParentPresenterBinded())
            {
                return;
            }

            OnUpdateContent();

            // Resetting after the update raises deselect on a cell that was selected, so
            // OnDeselect runs after the new content is in place. LateUpdate selects the cell again
            // if the index still matches.
            _view.ResetSelectionState();
        }

        /// <summary>
        /// 위치의 재계산
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="position"></param>
        private void View_UpdatePosition(FancyScrollItemUIView sender, float position)
        {
            if (!EnsureParentPresenterBinded())
            {
                return;
            }

            OnUpdatePosition(position);
        }

        #endregion

        #region 선택 처리

        private void View_OnSelect(FancyScrollItemUIView sender)
        {
            if (!EnsureParentPresenterBinded())
            {
                return;
            }

            OnSelect();
        }

        private void View_OnDeselect(FancyScrollItemUIView sender)
        {
            if (!EnsureParentPresenterBinded())
            {
                return;
            }

            OnDeselect();
        }

        #endregion
    }
}
