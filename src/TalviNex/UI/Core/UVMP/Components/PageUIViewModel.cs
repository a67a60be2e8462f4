/*
 * Subscribes a page view model to its view's open, close and completion events and sends each one
 * to a virtual hook that does nothing by default. Subclasses override only the hooks they need,
 * and BindViews and UnbindViews must stay paired so the hooks do not outlive the view.
 */
namespace TalviNex.UI.Core.UVMP.Components
{
    /// <summary>
    /// The view model of a page: follows its page's open, close, show and their completions.
    /// </summary>
    public abstract class PageUIViewModel<TView> : UIViewModel<TView>
        where TView : PageUIView
    {
        protected override void BindViews()
        {
            // Without a view there is nothing to subscribe to. UnbindViews applies the same test.
            if (!_view) return;

            _view.OnOpenEvent += View_OnOpen;
            _view.OnCloseEvent += View_OnClose;
            _view.OnShowCompletedEvent += View_OnShowCompleted;
            _view.OnOpenCompletedEvent += View_OnOpenCompleted;
            _view.OnCloseCompletedEvent += View_OnCloseCompleted;
        }

        protected override void UnbindViews()
        {
            if (!_view) return;

            _view.OnOpenEvent -= View_OnOpen;
            _view.OnCloseEvent -= View_OnClose;
            _view.OnShowCompletedEvent -= View_OnShowCompleted;
            _view.OnOpenCompletedEvent -= View_OnOpenCompleted;
            _view.OnCloseCompletedEvent -= View_OnCloseCompleted;
        }

        /// <summary>
        /// viewData defaults to null, so an override must handle an open that carries no data.
        /// </summary>
        protected virtual void View_OnOpen(IUIData viewData = null)
        {
        }

        protected virtual void View_OnClose(PageUIView sender)
        {
        }

        protected virtual void View_OnShowCompleted(PageUIView sender)
        {
        }

        protected virtual void View_OnOpenCompleted(PageUIView sender)
        {
        }

        protected virtual void View_OnCloseCompleted(PageUIView sender)
        {
        }
    }
}
