/*
 * Forwards store dialogue requests to an IStoreDialogueView and tracks whether text is flagged as
 * showing, so that Skip reaches the view only in that case. Initialize must run before any other
 * call, since every method uses the view.
 */
using UnityEngine;

namespace TalviNex
{
    public class StoreDialogue : MonoBehaviour
    {
        private IStoreDialogueView _view;

        private bool _isTextShowing = false;

        private bool _isInitialized = false;

        public void Initialize(IStoreDialogueView view, bool overwrite = false)
        {
            // A repeat call is ignored unless overwrite is set, which rebinds to the given view.
            if (_isInitialized && !overwrite) return;

            _view = view;

            _view.Initialize(overwrite);

            // Removing the handler before adding it keeps a single subscription when the same view
            // is initialized again.
            _view.OnTextShown -= MarkTextShown;
            _view.OnTextShown += MarkTextShown;

            _view.OnTextSkip -= MarkTextShown;
            _view.OnTextSkip += MarkTextShown;

            _isInitialized = true;
        }

        public void ShowDialogue()
        {
            _view.ShowDialogue();
        }

        public void HideDialogue()
        {
            _view.HideDialogue();
        }

        public void SetPortrait(RuntimeAnimatorController anim)
        {
            _view.ShowPortrait(anim);
        }

        public void Show(string text)
        {
            _isTextShowing = true;

            _view.ShowText(text);
        }

        public void Skip()
        {
            if (_isTextShowing)
            {
                _view.SkipText();
            }

            _isTextShowing = false;
        }

        public void SetText(string text)
        {
            _view.SetText(text);
        }

        private void MarkTextShown()
        {
            _isTextShowing = true;
        }
    }
}
