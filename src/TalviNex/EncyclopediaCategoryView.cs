/*
 * A category tab whose look follows the EventSystem selection: gaining selection swaps in the
 * selected sprite, losing it swaps in the deselected one, and IsSelected tracks the state for
 * callers. The new and update marks are plain objects toggled by the owner, and SetUp returns a
 * tab to deselected with both marks hidden.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalviNex
{
    /// <summary>
    /// One category tab of the encyclopedia (creatures, potions, ...): drawn selected or not, with marks for
    /// new and updated pages in it. Taking or losing the UI selection selects or deselects it.
    /// </summary>
    public class EncyclopediaCategoryView : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        [SerializeField] private Encyclopedia.DataType _categoryType;
        [SerializeField] private Image _tabImage;
        [SerializeField] private Sprite _selectedSprite;
        [SerializeField] private Sprite _deselectedSprite;
        [SerializeField] private GameObject _newIndicator;
        [SerializeField] private GameObject _updateIndicator;

        public Encyclopedia.DataType CategoryType => _categoryType;
        public bool IsSelected { get; private set; }

        public void SetUp()
        {
            // Deselect also sets IsSelected, so a reused tab starts from a known state.
            Deselect();
            SetNewIndicatorVisibility(false);
            SetUpdateIndicatorVisibility(false);
        }

        public void Select()
        {
            // IsSelected changes even when the image or sprite is unassigned; only the sprite swap
            // is skipped.
            IsSelected = true;
            if (_tabImage && _selectedSprite)
                _tabImage.sprite = _selectedSprite;
        }

        public void Deselect()
        {
            IsSelected = false;
            if (_tabImage && _deselectedSprite)
                _tabImage.sprite = _deselectedSprite;
        }

        /// <summary>
        /// Explicit implementations, so the EventSystem reaches these only through the interfaces.
        /// </summary>
        void ISelectHandler.OnSelect(BaseEventData eventData) => Select();

        void IDeselectHandler.OnDeselect(BaseEventData eventData) => Deselect();

        public void SetNewIndicatorVisibility(bool visible)
        {
            // An unassigned indicator is ignored rather than failing.
            if (_newIndicator)
                _newIndicator.SetActive(visible);
        }

        public void SetUpdateIndicatorVisibility(bool visible)
        {
            if (_updateIndicator)
                _updateIndicator.SetActive(visible);
        }
    }
}
