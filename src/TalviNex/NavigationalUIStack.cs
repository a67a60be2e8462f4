/*
 * Pairs a UiStack of open retractable UIs with a navigation handler, so that focus follows
 * whichever UI is on top. Open records the target and focuses it. Either Close removes a UI and
 * then reopens and focuses the new top, or clears focus when nothing is left.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    public sealed class NavigationalUIStack
    {
        private NavigationalUIGroupHandler _navigationHandler = new NavigationalUIGroupHandler();
        private UiStack _stack = new UiStack();
        
        /// <summary>
        /// Exposes the handler's event directly, so listeners hear every focus change made through
        /// this stack.
        /// </summary>
        public UnityEvent<IUiIdentifier, IUiIdentifier> OnAfterMoveNavigationalFocus => _navigationHandler.OnAfterMoveNavigationalFocus;

        public void Open(IRetractableUI target)
        {
            _stack.NotifyOpen(target);
            _navigationHandler.MoveNavigationFocus(target);
        }

        public void Close()
        {
            // A null result from Pop is skipped rather than closed.
            var retractableUI = _stack.Pop();
            if (retractableUI != null)
            {
                retractableUI.Close();
            }

            if (!_stack.IsEmpty())
            {
                var preview = _stack.Peek();
                preview.Open();
                _navigationHandler.MoveNavigationFocus(preview);
            }
            else
            {
                _navigationHandler.MoveNavigationFocus(null);
            }
        }

        /// <summary>
        /// The target may sit anywhere in the stack; the remaining top is still reopened and
        /// refocused even if the target was not on top.
        /// </summary>
        public void Close(IRetractableUI target)
        {
            if (!_stack.Has(target))
            {
                return;
            }
            
            _stack.NotifyClose(target);
            if (!_stack.IsEmpty())
            {
                var preview = _stack.Peek();
                preview.Open();
                _navigationHandler.MoveNavigationFocus(preview);
            }
            else
            {
                _navigationHandler.MoveNavigationFocus(null);
            }   
        }

        public bool IsEmpty()
        {
            return _stack.IsEmpty();
        }

        public void Register(INavigationalUiGroup navigationalUI)
        {
            _navigationHandler.Add(navigationalUI);
        }

        public void DeRegister(INavigationalUiGroup navigationalUI)
        {
            _navigationHandler.Remove(navigationalUI);
        }

        /// <summary>
        /// Throws if the identifier was not registered first.
        /// </summary>
        public void DenoteRoot(IUiIdentifier uiIdentifier)
        {
            _navigationHandler.DenoteRoot(uiIdentifier);
        }

        public void Update(float deltaTime)
        {
            _navigationHandler.Update(deltaTime);
        }

        /// <summary>
        /// Popped UIs are discarded without their Close being called, and then every navigation
        /// group is unregistered.
        /// </summary>
        public void Clear()
        {
            while (!_stack.IsEmpty())
            {
                _stack.Pop();
            }
            
            _navigationHandler.Clear();
        }
    }
}
