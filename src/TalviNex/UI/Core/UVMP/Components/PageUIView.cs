using System;
using System.Collections;

namespace TalviNex.UI.Core.UVMP.Components
{
    /// <summary>
    /// A page of the UI. Open activates it and plays its show transition, Close plays its hide
    /// transition (the page's object stays active: its owner decides that, as EncyclopediaUI does
    /// for the remote page); each step calls its hook for subclasses and raises its event for the
    /// page's view model.
    /// </summary>
    public class PageUIView : UIView, IUIController
    {
        private IEnumerator _transition;

        public bool IsOpened { get; protected set; }

        public event Action<IUIData> OnOpenEvent;
        public event Action<PageUIView> OnCloseEvent;
        public event Action<PageUIView> OnShowCompletedEvent;
        public event Action<PageUIView> OnHideCompletedEvent;
        public event Action<PageUIView> OnOpenCompletedEvent;
        public event Action<PageUIView> OnCloseCompletedEvent;

        protected virtual void Awake()
        {
        }

        /// <summary>
        /// Without <paramref name="useTransition"/> the page is shown at once. Opening an open page
        /// does nothing.
        /// </summary>
        public void Open(IUIData data = null, bool useTransition = true)
        {
            if (IsOpened) return;

            IsOpened = true;
            gameObject.SetActive(true);
            OnOpen();
            OnOpenEvent?.Invoke(data);
            RunTransition(ShowRoutine(useTransition));
        }

        public void Close(bool useTransition = true)
        {
            if (!IsOpened) return;

            IsOpened = false;
            OnClose();
            OnCloseEvent?.Invoke(this);
            RunTransition(CloseRoutine(useTransition));
        }

        /// <summary>
        /// Plays the hide transition while the page stays open.
        /// </summary>
        public void Hide(bool useTransition = true)
        {
            if (!IsOpened) return;

            RunTransition(HideRoutine(useTransition));
        }

        /// <summary>
        /// Plays the show transition again after Hide, while the page stays open.
        /// </summary>
        public void Show(bool useTransition = true)
        {
            if (!IsOpened) return;

            RunTransition(ShowAgainRoutine(useTransition));
        }

        void IUIController.Open(IUIData data) => Open(data);
        void IUIController.Close() => Close();
        void IUIController.Hide() => Hide();
        void IUIController.Show() => Show();
        void IUIController.ReceiveExtraData(IUIData extraData) { }

        protected virtual void OnOpen()
        {
        }

        protected virtual void OnClose()
        {
        }

        protected virtual IEnumerator OnShowTransition()
        {
            yield break;
        }

        protected virtual IEnumerator OnHideTransition()
        {
            yield break;
        }

        protected virtual void OnShowCompleted(bool transitionSkipped)
        {
        }

        protected virtual void OnHideCompleted(bool transitionSkipped)
        {
        }

        protected virtual void OnOpenCompleted()
        {
        }

        protected virtual void OnCloseCompleted()
        {
        }

        private void RunTransition(IEnumerator routine)
        {
            if (_transition != null)
            {
                StopCoroutine(_transition);
            }

            _transition = routine;
            StartCoroutine(routine);
        }

        private IEnumerator ShowAgainRoutine(bool useTransition)
        {
            if (useTransition)
            {
                yield return OnShowTransition();
            }

            _transition = null;
            OnShowCompleted(!useTransition);
            OnShowCompletedEvent?.Invoke(this);
        }

        private IEnumerator ShowRoutine(bool useTransition)
        {
            if (useTransition)
            {
                yield return OnShowTransition();
            }

            _transition = null;
            OnShowCompleted(!useTransition);
            OnShowCompletedEvent?.Invoke(this);
            OnOpenCompleted();
            OnOpenCompletedEvent?.Invoke(this);
        }

        private IEnumerator HideRoutine(bool useTransition)
        {
            if (useTransition)
            {
                yield return OnHideTransition();
            }

            _transition = null;
            OnHideCompleted(!useTransition);
            OnHideCompletedEvent?.Invoke(this);
        }

        private IEnumerator CloseRoutine(bool useTransition)
        {
            yield return HideRoutine(useTransition);
            OnCloseCompleted();
            OnCloseCompletedEvent?.Invoke(this);
        }
    }
}
