/*
 * Presents store dialogue through a Febucci text animator. ShowDialogue and HideDialogue toggle
 * one pivot object, and ShowText starts typing. The animator's start and shown callbacks update
 * two flags that TypingAwaiter polls. Initialize must register those callbacks before waiting can
 * work, and Release removes them and clears this view's own event subscribers. TypingAwaiter can
 * also hold until any configured input action is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Febucci.UI.Core;
using System.Collections;
using System.Linq;
using UnityEngine.EventSystems;
using TMPro;
using GameplayIngredients.Actions;
using GameplayIngredients;
using UnityEngine.InputSystem;

namespace TalviNex
{
    public sealed class StoreDialogueViewMock : MonoBehaviour, IStoreDialogueView
    {
        /// <summary>
        /// Starts with empty delegates, so raising the events needs no subscriber.
        /// </summary>
        public event UnityAction OnTextShown = delegate { };
        public event UnityAction OnTextSkip = delegate { };

        [Header("Pivot을 끄고 켬으로써 전체 View를 끄고 켤 수 있어야합니다.")]
        [SerializeField] private RectTransform _pivot;

        [Header("화자의 Portrait 이미지를 표시합니다.")]
        [SerializeField] private Animator _portraitAnimator;
        [SerializeField] private Image _portrait;

        [Header("Subtitle의 출력을 담당합니다.")]
        [SerializeField] private TAnimPlayerBase _textAnimator;

        [Header("누르면 현재 출력중인 대사를 스킵합니다.")]
        [SerializeField] private SelectableUiElement _continueButton;

        [SerializeField] private InputActionReference[] _userInputs;

        private bool _isStartTyping;
        private bool _isCompleteTyping;
        private bool _isInitialized;
        private bool _isReleased;

        public IEnumerator TypingAwaiter(bool waitUserInput)
        {
            // Skipped when the typewriter is off or no typing is in progress; otherwise it polls
            // every frame until the shown callback marks typing complete.
            if (_textAnimator.useTypeWriter && _isStartTyping)
            {
                while (_isCompleteTyping == false)
                {
                    yield return null;
                }
            }

            // With no input actions configured, waitUserInput has no effect.
            if (waitUserInput && _userInputs.Length > 0)
            {
                while (_userInputs.Any(x => x.action.WasPressedThisFrame()) == false)
                {
                    yield return null;
                }
            }
        }

        public void AcquireNavigationFocus()
        {
            if (_continueButton != null)
            {
                EventSystem.current.SetSelectedGameObject(_continueButton.gameObject);
            }
        }

        void IStoreDialogueView.Initialize(bool overwrite)
        {
            if (_isInitialized && !overwrite)
                return;

            // Removing before adding keeps each callback registered once when Initialize runs
            // again with overwrite.
            _textAnimator.onTypewriterStart.RemoveListener(OnTextStartCallback);
            _textAnimator.onTypewriterStart.AddListener(OnTextStartCallback);

            _textAnimator.onTextShowed.RemoveListener(OnTextShownCallback);
            _textAnimator.onTextShowed.AddListener(OnTextShownCallback);

            _isReleased = false;
            _isInitialized = true;
        }

        void IStoreDialogueView.Release(bool force)
        {
            if (_isReleased && !force)
                return;

            _textAnimator.onTypewriterStart.RemoveListener(OnTextStartCallback);
            _textAnimator.onTextShowed.RemoveListener(OnTextShownCallback);

            // Replacing the events drops every outside subscriber.
            OnTextShown = () => { };
            OnTextSkip = () => { };

            _isReleased = true;
        }

        public void ShowDialogue()
        {
            _pivot.gameObject.SetActive(true);
        }

        public void HideDialogue()
        {
            _pivot.gameObject.SetActive(false);
        }

        public void ShowText(string text)
        {
            // The flags are set before the animator call, so TypingAwaiter waits even if the start
            // callback has not fired yet.
            _isStartTyping = true;
            _isCompleteTyping = false;
            _textAnimator.ShowText(text);
        }

        public void SkipText()
        {
            _textAnimator.SkipTypewriter();
            OnTextSkip?.Invoke();
        }

        public void SetText(string text)
        {
            _textAnimator.textAnimator.SetText(text, false);
            // Firing onTextShowed by hand runs OnTextShownCallback, which marks typing complete
            // and raises OnTextShown for text that was set without typing.
            _textAnimator.onTextShowed.Invoke();
        }

        public void ShowPortrait(RuntimeAnimatorController anim)
        {
            _portraitAnimator.runtimeAnimatorController = anim;
            // Resizes the image to its sprite's native size after the controller swap.
            _portrait.SetNativeSize();
        }

        private void OnTextStartCallback()
        {
            _isStartTyping = true;
            _isCompleteTyping = false;
        }
        private void OnTextShownCallback()
        {
            _isStartTyping = false;
            _isCompleteTyping = true;
            OnTextShown?.Invoke();
        }
    }
}
