/*
 * Maps a normalized 0–1 value linearly onto _range.x to _range.y before writing it as the Image's
 * fill amount, so a bar can use only part of its graphic.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.Utility
{
    [RequireComponent(typeof(Image))]
    public class ImageFillAmountRemapper : MonoBehaviour
    {
        [SerializeField] [HideInInspector] private Image _image;

        [SerializeField] private Vector2 _range;

        public void SetFillAmount(float fillAmount)
        {
            float Remap(float value, float inMin, float inMax, float outMin, float outMax)
            {
                return outMin + (value - inMin) * (outMax - outMin) / (inMax - inMin);
            }

            // Example: range (0.2, 0.8) maps 0 to 0.2, 0.5 to 0.5 and 1 to 0.8; inputs outside 0–1
            // are extrapolated along the same line.
            _image.fillAmount = Remap(fillAmount, 0, 1, _range.x, _range.y);
        }

        /// <summary>
        /// The Image reference is cached in the editor, and because the field is serialized it is
        /// kept at runtime without a GetComponent call.
        /// </summary>
        private void OnValidate()
        {
            if (!_image)
            {
                _image = GetComponent<Image>();
            }
        }
    }
}
