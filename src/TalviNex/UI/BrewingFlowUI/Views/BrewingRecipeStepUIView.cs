/*
 * Provides a base for recipe step views: subclasses fill the content from a brewing step, and this
 * class stores the step index and animates a pointer arrow. Focus starts a looping bob on the
 * arrow, and unfocus stops it.
 */
#region

using DG.Tweening;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using TalviNex.UI.Core.UVMP;
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;

#endregion

namespace TalviNex.UI.BrewingFlowUI.Views
{
    public abstract class BrewingRecipeStepUIView : UIView
    {
        [SerializeField]
        private UnityEvent<int> _onIndexChanged;

        [SerializeField]
        [ReadOnly]
        private int _index = -1;

        [SerializeField]
        private RectTransform _arrowTransform;

        private Vector2 _originalPosition;

        /// <summary>
        /// Caches the arrow's resting position; OnFocus and OnUnfocus reset to it, so Awake must
        /// run before either is called.
        /// </summary>
        private void Awake()
        {
            _originalPosition = _arrowTransform.anchoredPosition;
        }

        public abstract void SetContent(BrewingRecipe.BrewingStep step);

        /// <summary>
        /// Every assignment raises the inspector event with the new value, even if it is unchanged;
        /// the index starts at -1.
        /// </summary>
        public int Index
        {
            get => _index;
            set
            {
                _index = value;

                _onIndexChanged?.Invoke(value);
            }
        }

        public void OnFocus()
        {
            // Resetting the position and killing running tweens before starting a new one keeps
            // repeated focus calls from adding offsets. The relative move then bobs 1 unit down
            // and back every 0.5 seconds, without end.
            _arrowTransform.anchoredPosition = _originalPosition;
            _arrowTransform.DOKill();

            _arrowTransform
               .DOLocalMoveY(-1.0f, 0.5f)
               .SetEase(Ease.Linear)
               .SetRelative()
               .SetLoops(-1, LoopType.Yoyo);
        }

        /// <summary>
        /// Puts the arrow back at rest and stops the looping tween.
        /// </summary>
        public void OnUnfocus()
        {
            _arrowTransform.anchoredPosition = _originalPosition;
            _arrowTransform.DOKill();
        }
    }
}
