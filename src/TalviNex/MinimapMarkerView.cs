/*
 * Base class for minimap marker views. Initialize shows the marker's icon either as a sprite or
 * through an animator controller. It then applies the data's pivot, reparents the marker under the
 * given RectTransform and sizes the image to its sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization;

namespace TalviNex
{
    public abstract class MinimapMarkerView : MonoBehaviour
    {
        [SerializeField] protected Image _image = default;
        [SerializeField] protected Animator _animator;

        public virtual void Initialize(MarkerIconData iconData, RectTransform parent)
        {
            if(iconData is SpriteMarkerIconData spriteMarkerIconData)
            {
                _image.sprite = spriteMarkerIconData.IconSprite;
            }
            else if(iconData is AnimatedMarkerIconData iconAnimatorData)
            {
                _animator.runtimeAnimatorController = iconAnimatorData.IconAnimatorController;
                // Advances the animator by one frame's time so the newly assigned controller is
                // evaluated at once.
                _animator.Update(UnityEngine.Time.deltaTime);
            }
            rectTransform.pivot = iconData.Pivot;
            transform.SetParent(parent);
            _image.SetNativeSize();
            transform.localScale = Vector3.one;
        }

        public RectTransform rectTransform => (RectTransform)transform;
    }
}
