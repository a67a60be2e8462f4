// Stand-in for Febucci.UI.TextAnimator (Febucci Text Animator): sets the text of the TextMesh Pro label beside it, all letters at once; no effects are animated.
using TMPro;
using UnityEngine;

namespace Febucci.UI
{
    public class TextAnimator : MonoBehaviour
    {
        public TMP_Text tmproText => GetComponent<TMP_Text>();

        // The text is shown at once.
        public bool allLettersShown => true;

        public void SetText(string text, bool hideText)
        {
            var label = tmproText;
            if (label != null) label.text = text;
        }
    }
}
