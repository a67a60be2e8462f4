// Stand-in for Febucci.UI.Core.TAnimPlayerBase (Febucci Text Animator): the typewriter; ShowText sets the text through its TextAnimator, shown at once and reported as shown.
using UnityEngine;
using UnityEngine.Events;

namespace Febucci.UI.Core
{
    public class TAnimPlayerBase : MonoBehaviour
    {
        public UnityEvent onTextShowed = new UnityEvent();
        public UnityEvent onTypewriterStart = new UnityEvent();
        public UnityEvent onTextDisappeared = new UnityEvent();
        public bool useTypeWriter = true;
        public bool isShowingText { get; protected set; }

        public TextAnimator textAnimator => TryGetComponent(out TextAnimator t) ? t : gameObject.AddComponent<TextAnimator>();

        public virtual void ShowText(string text)
        {
            textAnimator.SetText(text, false);
            onTypewriterStart.Invoke();
            // Letters are not revealed over time as they are in Text Animator; the text counts as
            // shown at once, whatever useTypeWriter is set to.
            SkipTypewriter();
        }

        public virtual void SkipTypewriter()
        {
            isShowingText = false;
            onTextShowed.Invoke();
        }

        public virtual void StartShowingText(bool restart = false) => SkipTypewriter();
        public virtual void StopShowingText() => isShowingText = false;
        public virtual void StartDisappearingText() => onTextDisappeared.Invoke();
    }
}
