/*
 * Runs the remote page screen inside the encyclopedia through PageUIView's open and close hooks.
 * Opening swaps input from the UI.Encyclopedia action map to UI.EncyclopediaRemotePage and plays
 * the opening animator state. It then wires cancel to Close and horizontal moves to the
 * theme-change event. Closing undoes this step by step and restores the selection held before
 * opening. RemotePage_PageUIViewBindExtension attaches and detaches a theme-change handler,
 * logging an error when the view is missing.
 */
using System.Collections;
using TalviNex.Core.Animation;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex.UI.Encyclopedia.Views
{
    public class RemotePage_PageUIView: PageUIView
    {
        [FormerlySerializedAs("_firstSelectable")]
        [SerializeField]
        GameObject _firstSelectionView = null;
        [SerializeField]
        Animator _transitionView = null;
        [FormerlySerializedAs("_passiveInput")]
        [SerializeField]
        PassiveInputContextUIView _passiveInputView = null;
        [SerializeField]
        UnityEngine.InputSystem.InputActionReference _cancelActionReference;
        [SerializeField]
        UnityEngine.InputSystem.InputActionReference _moveActionReference;
        [SerializeField]
        KeyGuideGroup _keyGuideGroup = null;
        
        /// <summary>
        /// Selection to restore on close, saved in OnOpen and cleared in OnCloseCompleted.
        /// </summary>
        GameObject _previousSelectedView;

        [SerializeField]
        string _openedAnimatorStateName = null;
        [SerializeField]
        string _closedAnimatorStateName = null;
        [SerializeField]
        string _openingAnimatorStateName = null;
        [SerializeField]
        string _closingAnimatorStateName = null;
        
        [SerializeField]
        UnityEvent<PageUIView, int> _onChangeTheme = null;
        /// <summary>
        /// Forwards to the UnityEvent as runtime listeners, so handlers added here sit beside any
        /// set in the inspector.
        /// </summary>
        public event UnityAction<PageUIView, int> OnChangeThemeEvent
        {
            add => _onChangeTheme.AddListener(value);
            remove => _onChangeTheme.RemoveListener(value);
        }

        protected override void OnOpen()
        {
            // Opening with nothing selected leaves this null, and closing then clears the
            // selection.
            if (EventSystem.current.currentSelectedGameObject)
            {
                _previousSelectedView = EventSystem.current.currentSelectedGameObject;
            }
            
            // Player input stays off from here until OnOpenCompleted, and the parent map stays
            // disabled until OnHideCompleted.
            GameInputManager.DeactivatePlayerInput();
            GameInputManager.PlayerInput.actions.FindActionMap("UI.Encyclopedia").Disable();
            GameInputManager.PlayerInput.actions.FindActionMap("UI.EncyclopediaRemotePage").Enable();
                        
            // No control holds focus during the opening transition; OnOpenCompleted later selects
            // _firstSelectionView.
            EventSystem.current.SetSelectedGameObject(null);
                        
            if (_keyGuideGroup) _keyGuideGroup.Show();
        }
        
        protected override IEnumerator OnShowTransition()
        {
            _transitionView.Play(_openingAnimatorStateName);
            yield return _transitionView.WaitForCompletion(_openingAnimatorStateName);
        }

        protected override void OnShowCompleted(bool transitionSkipped)
        {
            if (transitionSkipped)
            {
                // A skipped transition jumps the animator straight to the opened state.
                _transitionView.Play(_openedAnimatorStateName);
            }
        }

        protected override void OnOpenCompleted()
        {
            GameInputManager.ActivatePlayerInput();
            
            // Added here and removed in OnClose with the same input references and method groups;
            // the two calls must stay paired.
            _passiveInputView.AddPressButtonEvent(_cancelActionReference, OnCancelPerformed);
            _passiveInputView.AddNavigateDoubleAxisEvent(_moveActionReference, OnMovePerformed);

            EventSystem.current.SetSelectedGameObject(_firstSelectionView);
        }
        
        protected override void OnClose()
        {
            // Removed first, so cancel and move stop acting before the closing transition.
            _passiveInputView.RemovePressButtonEvent(_cancelActionReference, OnCancelPerformed);
            _passiveInputView.RemoveNavigateDoubleAxisEvent(_moveActionReference, OnMovePerformed);
            
            // Input stays off while hiding and comes back in OnCloseCompleted.
            GameInputManager.DeactivatePlayerInput();
            GameInputManager.PlayerInput.actions.FindActionMap("UI.EncyclopediaRemotePage").Disable();
            
            EventSystem.current.SetSelectedGameObject(null);
        }

        protected override IEnumerator OnHideTransition()
        {
            _transitionView.Play(_closingAnimatorStateName);
            yield return _transitionView.WaitForCompletion(_closingAnimatorStateName);
        }
        
        protected override void OnHideCompleted(bool transitionSkipped)
        {
            if (transitionSkipped)
            {
                _transitionView.Play(_closedAnimatorStateName);
            }

            // The parent map comes back once hiding has finished, whether the transition
            // played or was skipped.
            GameInputManager.PlayerInput.actions.FindActionMap("UI.Encyclopedia").Enable();
        }
        
        protected override void OnCloseCompleted()
        {
            if (_keyGuideGroup) _keyGuideGroup.Hide();
            
            GameInputManager.ActivatePlayerInput();
            
            // Restores the focus saved in OnOpen, then drops the reference so the next open saves
            // afresh.
            EventSystem.current.SetSelectedGameObject(_previousSelectedView);
            _previousSelectedView = null;
        }
        
        void OnCancelPerformed(PassiveInputProcessor processor)
        {
            Close();
        }

        void OnMovePerformed(PassiveInputProcessor processor)
        {
            var signedDoubleAxis = processor.SignedDoubleAxis;

            // Only a purely horizontal move changes theme, passing x as the step; e.g. (1, 0)
            // sends 1, (-1, 0) sends -1, (1, 1) does nothing, and a zero axis would send 0.
            if (signedDoubleAxis.y == 0)
            {
                _onChangeTheme.Invoke(this, signedDoubleAxis.x);
            }
        }
    }
    
    public static class RemotePage_PageUIViewBindExtension
    {
        public static void BindEvents(this RemotePage_PageUIView context, UnityAction<PageUIView, int> onChangeTheme = null)
        {
            // Unity's object test, so a destroyed view also counts as missing; the error is logged
            // and nothing is bound.
            if (!context)
            {
                Debug.LogError("[RemotePage_PageUIView] 이벤트를 바인딩 할 대상이 없습니다.");
                return;
            }

            if (onChangeTheme != null) context.OnChangeThemeEvent += onChangeTheme;
        }
        
        public static void UnbindEvents(this RemotePage_PageUIView context, UnityAction<PageUIView, int> onChangeTheme = null)
        {
            if (!context)
            {
                Debug.LogError("[RemotePage_PageUIView] 이벤트를 언바인딩 할 대상이 없습니다.");
                return;
            }
            
            // Detaching needs the same delegate instance that was bound.
            if (onChangeTheme != null) context.OnChangeThemeEvent -= onChangeTheme;
        }
    }
}
