/*
 * Marks the current page in a row of indicator images. Setting PageSize turns on that many images
 * with the unfocused sprite and resets to page 0. Setting PageIndex moves the focused sprite from
 * the old image to the new one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    public class PageIndicator : MonoBehaviour
    {
        [SerializeField] bool _cyclable = true;
        [SerializeField] private Image[] _indicatorImages;
        [SerializeField] private Sprite _focusIndicatorSprite;
        [SerializeField] private Sprite _unfocusIndicatorSprite;
        private int _pageSize;
        private int _pageIndex;

        public int PageSize
        {
            get => _pageSize;
            set
            {
                // PageSize is capped at the image count, so asking for 8 pages with 5 images gives
                // 5.
                _pageSize = Mathf.Min(value, _indicatorImages.Length);
                for (int i = 0; i < _pageSize; i++)
                {
                    _indicatorImages[i].gameObject.SetActive(true);
                    _indicatorImages[i].sprite = _unfocusIndicatorSprite;
                }

                PageIndex = 0;
            }
        }

        public int PageIndex
        {
            get => _pageIndex;
            set
            {
                if (!_cyclable)
                {
                    // With cycling off, an index outside 0 to PageSize-1 is ignored and the
                    // current page stays.
                    if (value >= PageSize || value < 0)
                    {
                        return;
                    }
                }
                _indicatorImages[_pageIndex].sprite = _unfocusIndicatorSprite;

                // Wrapping goes only one step: with PageSize 3, both 3 and 5 become 0, and both -1
                // and -4 become 2.
                _pageIndex = value >= PageSize ? 0
                    : value < 0 ? PageSize - 1
                    : value;
                _indicatorImages[_pageIndex].sprite = _focusIndicatorSprite;
            }
        }
    }
}
