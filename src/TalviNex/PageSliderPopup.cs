/*
 * Runs a paged popup that can only be closed from its last page. A key guide shows only on the
 * last page. Input comes through a passive input context that is turned on in Open and off in
 * Close, and page moves are forwarded to the slider view.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;

namespace TalviNex
{
    public class PageSliderPopup : StaticPopup
    {
        [SerializeField] private PageSliderUIView _view;
        [SerializeField] private PassiveInputContextUIView _passiveInputContextView;
        [SerializeField] private GameObject _keyGuideObject;

        private UnityEngine.Events.UnityAction _closeCallback;

        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            base.Initialized(navigationalUIStack, args);

            // A direct cast, so a missing or null first argument gives a null callback, and any
            // other type throws.
            _closeCallback = (UnityAction)args.ElementAtOrDefault(0);
            // The inherited button is stripped of listeners, so it cannot close the popup; only
            // ClosePerformed does.
            _button.SubmitEvent.RemoveAllListeners();
            _button.CancelEvent.RemoveAllListeners();

            // Unsubscribing first keeps a repeated Initialized from attaching the handler twice.
            _view.OnIndexChanged -= OnIndexChanged;
            _view.OnIndexChanged += OnIndexChanged;

            _keyGuideObject.SetActive(_view.IsLastPage);
        }

        public override void Open()
        {
            base.Open();
            _passiveInputContextView.Activate();
        }

        public override void Close()
        {
            base.Close();
            _passiveInputContextView.Deactivate();
        }

        public void PassiveInputContextView_MovePerformed(PassiveInputProcessor sender)
        {
            _view.MovePageByPassiveInputContext(sender);
        }

        public void PassiveInputContextView_ClosePerformed(PassiveInputProcessor sender)
        {
            // Close input is ignored on every page except the last.
            if(_view.IsLastPage)
            {
                CloseWithCallback(_closeCallback);
            }
        }

        private void OnIndexChanged(int index)
        {
            _keyGuideObject.SetActive(_view.IsLastPage);
        }
    }
}
