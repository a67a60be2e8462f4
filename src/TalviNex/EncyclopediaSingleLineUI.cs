/*
 * Side-notification line for encyclopedia entries. It adds a swappable frame sprite and an
 * optional superscript label, and reset returns it to the normal frame with no superscript.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace TalviNex
{
    public class EncyclopediaSingleLineUI : SingleLineUI
    {
        public enum FrameType { Normal, Special }
        
        [SerializeField] private TextMeshProUGUI  _superscriptText;
        [SerializeField] private Image            _frameImage;
        [SerializeField] private Sprite           _normalFrame;
        [SerializeField] private Sprite           _specialFrame;

        public void SetFrameType(FrameType type)
        {
            // Any value other than Normal selects the special frame.
            _frameImage.sprite = type == FrameType.Normal ? _normalFrame : _specialFrame;
        }
        
        public void SetSuperscript(string superscript)
        {
            if (_superscriptText)
            {
                // Null or empty hides the label object instead of showing blank text; any other
                // string turns it on and sets it.
                if (string.IsNullOrEmpty(superscript))
                {
                    _superscriptText.gameObject.SetActive(false);
                }
                else
                {
                    _superscriptText.gameObject.SetActive(true);
                    _superscriptText.text = superscript;
                }
            }
        }

        public override void ResetAll()
        {
            base.ResetAll();
            _frameImage.sprite = _normalFrame;
            _superscriptText.gameObject.SetActive(false);
        }
    }
}
