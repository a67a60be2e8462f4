/*
 * A HUD piece subscribes in Awake to HUDVisibilityController's static OnVisibilityChanged event.
 * On each event that shares a flag with its HUDType, it re-reads the controller's verdict and
 * calls Show or Hide, which only set CanvasGroup alpha. IsOpened is tracked apart from visibility
 * by Open and Close.
 */
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// A part of the HUD: shown and hidden as HUDVisibilityController says for its type.
    /// </summary>
    public abstract class HUDBase : MonoBehaviour, IUIController
    {
        [SerializeField] private HUDType _hudType;
        [SerializeField] private CanvasGroup _canvasGroup;

        /// <summary>
        /// Starts true, so the first event that says hide does call Hide.
        /// </summary>
        private bool _isShown = true;

        public HUDType HUDType => _hudType;

        public virtual bool IsOpened { get; protected set; }

        public bool IsVisible => _isShown;

        protected virtual void Awake()
        {
            HUDVisibilityController.OnVisibilityChanged += OnVisibilityChanged;
        }

        public virtual void Open(IUIData data = null)
        {
            IsOpened = true;
        }

        public virtual void Close()
        {
            IsOpened = false;
        }

        public virtual void Show()
        {
            _isShown = true;
            // Only alpha changes. Raycasts and interactivity of the group are left as they are.
            if (_canvasGroup) _canvasGroup.alpha = 1f;
        }

        public virtual void Hide()
        {
            _isShown = false;
            if (_canvasGroup) _canvasGroup.alpha = 0f;
        }

        public virtual void ReceiveExtraData(IUIData extraData)
        {
        }

        private void OnVisibilityChanged(HUDType type, int hideCount)
        {
            // The static event still holds the handler after the object is destroyed. The handler
            // unsubscribes itself the first time it fires after that.
            if (!this)
            {
                HUDVisibilityController.OnVisibilityChanged -= OnVisibilityChanged;
                return;
            }

            // HUD types are tested as bit flags, and events that share no bit with this piece are
            // ignored.
            if ((type & _hudType) == 0)
            {
                return;
            }

            // Asks the controller for the current state instead of using hideCount. Show or Hide
            // runs only when the state actually changes.
            var show = HUDVisibilityController.IsShowed(_hudType);
            if (show && !_isShown)
            {
                Show();
            }
            else if (!show && _isShown)
            {
                Hide();
            }
        }
    }
}
