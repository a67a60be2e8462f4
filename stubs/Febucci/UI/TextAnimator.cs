// Stand-in for Febucci.UI.TextAnimator (Febucci Text Animator): sets the text of the TextMesh Pro label beside it; no effects are animated.
using TMPro;
using UnityEngine;

namespace Febucci.UI
{
    public class TextAnimator : MonoBehaviour
    {
        public TMP_Text tmproText => GetComponent<TMP_Text>();

        public void SetText(string text, bool hideText)
        {
            var label = tmproText;
            if (label != null) label.text = text;
        }
    }
}
