/*
 * Declares a store dialogue view that can be initialized and released, show or hide its box, type,
 * skip or set text, show a portrait, await typing, and raise events when text is shown or skipped.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    public interface IStoreDialogueView
    {
        IEnumerator TypingAwaiter(bool waitUserInput);
        void AcquireNavigationFocus();
		event UnityAction OnTextShown;
		event UnityAction OnTextSkip;

		void Initialize(bool overwrite);
		void Release(bool force);

		void ShowDialogue();
		void HideDialogue();

		void ShowText(string text);
		void SkipText();
		void SetText(string text);

		void ShowPortrait(RuntimeAnimatorController anim);
    }
}
