/*
 * Drives a merchant's spoken lines through an IStoreDialogueView: each call looks up a localized
 * phrase in the dialogue pack, shows the view and writes the text. The coroutine variants first
 * wait a short fixed delay and afterwards wait until the view reports that typing is done.
 * TalkPhraseAsync also moves UI focus to the view while typing, then to a given selectable. Talk
 * is the immediate form and does not wait.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace TalviNex
{
    public sealed class MerchantDialogue
    {
        private IStoreDialogueView _view;
        private MerchantDialoguePack _dialoguePack;
        /// <summary>
        /// A single 0.02 second wait shared by both coroutines of this instance.
        /// </summary>
        private readonly YieldInstruction _waitSeconds = new WaitForSeconds(0.02f);

        public MerchantDialogue(IStoreDialogueView view, MerchantDialoguePack dialoguePack)
        {
            _view = view;
            // Forces initialization so the view's typing callbacks get registered even if the view
            // was initialized earlier.
            _view.Initialize(true);
            _dialoguePack = dialoguePack;
        }

        public IEnumerator TalkPhraseAsync(MerchantDialoguePack.MerchantPhrases phrases,
            Selectable previousNavigation = null,
            bool waitUserInput = false,
            params string[] smartStringArguments)
        {
            yield return _waitSeconds;
            // A string array passed to the object params parameter is handed over as the argument
            // array itself, through array covariance.
            var phraseContext = _dialoguePack.GetLocalizedPhrase(phrases, smartStringArguments);

            Debug.Log($"상황:{phrases}, 대사: {phraseContext}");

            _view.ShowDialogue();
            _view.ShowText(phraseContext);
            _view.AcquireNavigationFocus();
            
            yield return _view.TypingAwaiter(waitUserInput);

            Debug.Log("타이핑 완료!, Navigation을 옮깁니다.");
            // 포커스 옮기기
            if (previousNavigation != null)
            {
                // Without previousNavigation, focus stays where AcquireNavigationFocus put it.
                EventSystem.current.SetSelectedGameObject(previousNavigation.gameObject);
            }
        }

        /// <summary>
        /// 대사를 입력만 하고 EventSystem의 포커스는 변경하지 않습니다.
        /// </summary>
        public IEnumerator TalkPhraseWithoutFocusAsync(MerchantDialoguePack.MerchantPhrases phrases,
            bool waitUserInput = false,
            params string[] smartStringArguments)
        {
            yield return _waitSeconds;
            var phraseContext = _dialoguePack.GetLocalizedPhrase(phrases, smartStringArguments);

            Debug.Log($"상황:{phrases}, 대사: {phraseContext}");

            _view.ShowDialogue();
            _view.ShowText(phraseContext);

            yield return _view.TypingAwaiter(waitUserInput);

            Debug.Log("타이핑 완료!");
        }

        /// <summary>
        /// 대사창의 내용을 비웁니다.
        /// </summary>
        public void ClearDialogue()
        {
            _view.ShowText(string.Empty);
        }

        /// <summary>
        /// 대사를 출력하지만 게임오브젝트를 킬 뿐, 아무런 효과도 유발하지 않습니다.
        /// </summary>
        public void Talk(MerchantDialoguePack.MerchantPhrases phrases, params string[] smartStringArguments)
        {
            var phraseContext = _dialoguePack.GetLocalizedPhrase(phrases, smartStringArguments);

            Debug.Log($"상황:{phrases}, 대사: {phraseContext}");

            _view.ShowDialogue();
            _view.ShowText(phraseContext);
        }
    }
}
