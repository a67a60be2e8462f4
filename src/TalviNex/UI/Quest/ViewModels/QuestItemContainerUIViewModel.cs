/*
 * One collapsible quest entry in a list. Each state property stores its value and shows or hides a
 * matching indicator object: unread, new, empty label, cursor or fold arrow. Select, deselect and
 * submit arrive through the public handlers, which update the cursor or fold state and then raise
 * the matching events for outer code. Folding animates an accordion over a time scaled by the
 * number of child items and flips the arrow.
 */
using System;
using DG.Tweening;
using NaughtyAttributes;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Quest.Views;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace TalviNex.UI.Quest.ViewModels
{
    public class QuestItemContainerUIViewModel : UIViewModel
    {
        private bool _isUnread;
        /// <summary>
        /// Starts folded and with the fold arrow active, so the first submit unfolds the entry.
        /// </summary>
        private bool _isFolded = true;
        private bool _isNew;
        private bool _isFoldArrowActive = true;
        private bool _useEmptyLabel;
        private bool _isCursorActive;

        /// <summary>
        /// Time per counted child; the total accordion time is this value multiplied by the item
        /// count.
        /// </summary>
        [SerializeField] private float _accordionDuration;
        [SerializeField] private Ease _accordionEase;

        [SerializeField] private UnreadIndicatorUIView _unreadIndicatorView;
        [SerializeField] private GameObject _newIndicatorContainerView;
        [SerializeField] private GameObject _foldArrowView;

        [SerializeField] private AccordionUIView _accordionView;

        [SerializeField] private Button _questItemButtonView;

        [SerializeField] private GameObject _emptyLabelContainerView;
        [SerializeField] private GameObject _cursorView;

        public bool IsUnread
        {
            get => _isUnread;
            set
            {
                _isUnread = value;
                _unreadIndicatorView.gameObject.SetActive(_isUnread);
            }
        }

        public bool IsNew
        {
            get => _isNew;
            set
            {
                _isNew = value;
                _newIndicatorContainerView.SetActive(_isNew);
            }
        }

        public bool IsFolded
        {
            get => _isFolded;
            set
            {
                // While the fold arrow is inactive, the setter ignores the value: nothing is
                // stored or animated.
                if (!IsFoldArrowActive)
                {
                    return;
                }

                _isFolded = value;

                // A y scale of 1 means folded and -1 means unfolded, so the arrow is mirrored
                // vertically.
                void UpdateFoldArrow()
                {
                    var scale = _foldArrowView.transform.localScale;
                    scale.y = _isFolded ? 1 : -1;
                    _foldArrowView.transform.localScale = scale;
                }

                // One child of this transform is left out of the count; zero is raised to one so
                // the animation never has zero length. For example, 4 children give 3 ×
                // _accordionDuration.
                var maxListItemCount = transform.childCount - 1;

                if (maxListItemCount == 0)
                {
                    maxListItemCount = 1;
                }

                var duration = maxListItemCount * _accordionDuration;

                if (_isFolded)
                {
                    _accordionView.Hide(duration, _accordionEase);
                    UpdateFoldArrow();
                }
                else
                {
                    _accordionView.Show(duration, _accordionEase);
                    UpdateFoldArrow();
                }
            }
        }

        public bool UseEmptyLabel
        {
            get => _useEmptyLabel;
            set
            {
                _useEmptyLabel = value;
                _emptyLabelContainerView.SetActive(_useEmptyLabel);
            }
        }

        public bool IsCursorActive
        {
            get => _isCursorActive;
            set
            {
                _isCursorActive = value;
                _cursorView.SetActive(_isCursorActive);
            }
        }

        public bool IsFoldArrowActive
        {
            get => _isFoldArrowActive;
            set
            {
                _isFoldArrowActive = value;
                _foldArrowView.SetActive(_isFoldArrowActive);
            }
        }

        public event Action OnSelect;
        public event Action OnDeselect;
        public event Action OnSubmit;

        /// <summary>
        /// Opens the accordion without animation and leaves IsFolded and the arrow unchanged.
        /// </summary>
        public void ShowAccordionImmediately()
        {
            _accordionView.ShowImmediately();
        }

        /// <summary>
        /// Gives UI selection to the entry's button.
        /// </summary>
        public void Select()
        {
            _questItemButtonView.Select();
        }

        protected override void BindViews()
        {
        }

        protected override void UnbindViews()
        {
        }

        #region EventHandler

        public void QuestItem_OnSelect(BaseEventData eventData)
        {
            IsCursorActive = true;
            OnSelect?.Invoke();
        }

        public void QuestItem_OnDeselect(BaseEventData eventData)
        {
            IsCursorActive = false;
            OnDeselect?.Invoke();
        }

        public void QuestItem_OnSubmit(BaseEventData eventData)
        {
            // Toggles folding and raises OnSubmit even when the IsFolded setter ignored the
            // change.
            IsFolded = !IsFolded;
            OnSubmit?.Invoke();
        }

        #endregion
    }
}
