using System.Collections;
using UnityEngine;

namespace TalviNex.UI.Core.UVMP.Shared
{
    /// <summary>
    /// The logic a page runs for one kind of opening data (e.g. the inventory opened as a storage, a shop, a
    /// delivery). Its manager connects it when the page opens with data whose type is named RequiredDataTypeName;
    /// while connected, UIContext is the page it drives.
    /// </summary>
    public abstract class UISystemBridge<TPresenter> : MonoBehaviour where TPresenter : class, IBridgePresenter
    {
        public TPresenter UIContext { get; private set; }

        public bool HasContext => UIContext != null;

        public abstract string RequiredDataTypeName { get; }

        public abstract void Refresh();

        internal void Connect(TPresenter presenter, IUIData viewData)
        {
            if (HasContext)
                Disconnect();

            UIContext = presenter;
            OnConnect(viewData);
        }

        internal void Disconnect()
        {
            if (!HasContext)
                return;

            OnDisconnect();
            UIContext = null;
        }

        protected virtual void OnConnect(IUIData viewData)
        {
        }

        protected virtual void OnDisconnect()
        {
        }

        protected virtual void OnDestroy() => Disconnect();

        /// <summary>Runs the animation steps one after another on this bridge.</summary>
        protected Coroutine StartAnimationCoroutine(params IEnumerator[] steps) => StartCoroutine(RunInOrder(steps));

        private static IEnumerator RunInOrder(IEnumerator[] steps)
        {
            foreach (var step in steps)
                yield return step;
        }
    }
}
