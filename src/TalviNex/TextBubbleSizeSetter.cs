/*
 * Picks a Small or Medium bubble animation from the text's line count, then after the frame ends
 * shows the text again and refits the bubble.
 */
using System.Collections;
using TMPro;
using UnityEngine;


namespace TalviNex
{
    public class TextBubbleSizeSetter : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private Animator _animator;
        [SerializeField] private ContentSizeFitterFromParentBorder _sizeFitter;

        public void SetBubbleSize()
        {
            // Rebuilds the text now so that lineCount matches the current text.
            _text.ForceMeshUpdate();
            _text.gameObject.SetActive(false);

            // One or two lines use Small; three or more use Medium.
            if (_text.textInfo.lineCount <= 2)
            {
                _animator.Play("Small");
            }
            else
            {
                _animator.Play("Medium");
            }

            StartCoroutine(WaitFrameEnd());
        }

        private IEnumerator WaitFrameEnd()
        {
            yield return new WaitForEndOfFrame();

            _text.gameObject.SetActive(true);
            _sizeFitter.Fit();
        }
    }
}
