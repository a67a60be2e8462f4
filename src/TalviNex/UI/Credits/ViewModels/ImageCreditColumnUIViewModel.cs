/*
 * Shows one sprite in a credit image row as an item of a list container, and turns the image off
 * when there is no sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using TalviNex.UI.Core.UVMP.Components;

namespace TalviNex.UI.Credits.ViewModels
{
    public class ImageCreditColumnUIViewModel : ListContainerItemUIViewModel<Sprite>
    {
        #region - ViewModel Values -
        [SerializeField] private Sprite _sprite;
        #endregion
        
        #region - ViewModel -
        public Sprite Sprite
        {
            get => _sprite;
            set
            {
                _sprite = value;
                if (_imageView)
                {
                    _imageView.sprite = value;
                    // A Unity object converts to false when it is null or destroyed, so a missing
                    // sprite hides the image instead of drawing an empty one.
                    _imageView.enabled = value;
                }
            }
        }
        #endregion

        #region - View Components & Values -
        [SerializeField] private Image _imageView;
        #endregion

        #region - Implement ListContainerItemUIViewModel<Sprite> -
        protected override void BindViews() { }
        protected override void UnbindViews() { }
        
        /// <summary>
        /// Only disables the image; the stored sprite is left as it was.
        /// </summary>
        public override void ClearContent()
            => _imageView.enabled = false;
        public override void SetContent(Sprite itemModel)
            => Sprite = itemModel;
        #endregion
    }
}
