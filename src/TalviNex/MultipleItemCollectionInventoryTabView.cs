/*
 * Draws one numbered tab of the multi-collection inventory by switching frame and content sprites
 * for the selected, deselected and locked states. Select and Deselect also shift the images
 * vertically, so the active tab sits higher than the others.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    public class MultipleItemCollectionInventoryTabView : MonoBehaviour
    {
        [SerializeField] private Image _frameImage;
        [SerializeField] private Image _contentImage;

        [Foldout("data"), SerializeField] private Sprite _selectedFrameSprite;
        [Foldout("data"), SerializeField] private Sprite _deselectedFrameSprite;
        [Foldout("data"), SerializeField] private Sprite _lockedFrameSprite;
        [Foldout("data"), SerializeField] private Sprite[] _tabNumberSprites;
        [Foldout("data"), SerializeField] private Sprite _lockIconSprite;

        private int _tabIndex;

        public void SetUp(int index)
        {
            // An index beyond the sprite array uses the last number sprite: with 5 sprites, index
            // 7 becomes 4.
            _tabIndex = Mathf.Clamp(index, 0, _tabNumberSprites.Length - 1);
            _contentImage.sprite = _tabNumberSprites[_tabIndex];
            _contentImage.SetNativeSize();

            // Starts in the deselected state. Callers that need the locked look must call SetLock
            // after SetUp, because Deselect resets the frame sprite.
            Deselect();
        }

        public void SetLock(bool locked)
        {
            _frameImage.sprite = locked ? _lockedFrameSprite : _deselectedFrameSprite;
            // Unlocking restores the number sprite chosen in SetUp.
            _contentImage.sprite = locked ? _lockIconSprite : _tabNumberSprites[_tabIndex];
            _contentImage.SetNativeSize();
        }

        public void Select()
        {
            _frameImage.sprite = _selectedFrameSprite;
            var frameRectTr = (RectTransform)_frameImage.transform;
            var contentRectTr = (RectTransform)_contentImage.transform;

            var pos = frameRectTr.anchoredPosition;
            pos.y = 0;
            frameRectTr.anchoredPosition = pos;

            pos = contentRectTr.anchoredPosition;
            pos.y = 0;
            contentRectTr.anchoredPosition = pos;
        }

        public void Deselect()
        {
            _frameImage.sprite = _deselectedFrameSprite;
            var frameRectTr = (RectTransform)_frameImage.transform;
            var contentRectTr = (RectTransform)_contentImage.transform;

            var pos = frameRectTr.anchoredPosition;
            // The deselected tab drops 2 units for the frame and 1 for the content, compared with
            // 0 when selected.
            pos.y = -2;
            frameRectTr.anchoredPosition = pos;

            pos = contentRectTr.anchoredPosition;
            pos.y = -1;
            contentRectTr.anchoredPosition = pos;
        }
    }
}
