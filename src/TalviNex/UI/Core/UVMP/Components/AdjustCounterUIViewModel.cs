/*
 * Holds the counter's amount, stash and total, and on every change pushes them into the sibling
 * AdjustCounterUIView according to its type. The type itself is stored on the view. Each setter
 * re-renders the whole counter, so assigning several values in a row redraws once per assignment.
 * The qualified flag is recomputed on each render from the numbers that matter for the current
 * type.
 */
using UnityEngine.Scripting.APIUpdating;
using UnityEngine;
using TalviNex.UI.Core.UVMP.Shared;

namespace TalviNex.UI.Core.UVMP.Components
{
    [MovedFrom(true, "TalviNex.UI.Core.UVMP.Components.UGUI")]
    [RequireComponent(typeof(AdjustCounterUIView))]
    public class AdjustCounterUIViewModel : UIViewModel, IAdjustCounterPresenter, IPresenter
    {
        [SerializeField] int _amount;
        [SerializeField] int _stash;
        [SerializeField] int _total;

        /// <summary>
        /// Filled from the same GameObject during editor validation when left empty. Every member
        /// reads Type through this reference.
        /// </summary>
        [SerializeField] AdjustCounterUIView _view;

        public AdjustCounterType Type
        {
            get => _view.Type;
            set => _view.Type = value;
        }

        public bool IsFocused
        {
            get => _view.IsFocused;
            set => _view.IsFocused = value;
        }

        public int Amount
        {
            get => _amount;
            set
            {
                _amount = value;
                UpdateContent();
            }
        }

        public int Stash
        {
            get => _stash;
            set
            {
                _stash = value;
                UpdateContent();
            }
        }

        public int Total
        {
            get => _total;
            set
            {
                _total = value;
                UpdateContent();
            }
        }

        void OnValidate()
        {
            if (!Application.isPlaying)
            {
                // Searches only this GameObject, and keeps an existing reference.
                if (!_view && !TryGetComponent(out _view))
                {
                    Debug.LogError("[AdjustCounterUIViewModel] 바인딩 대상 AdjustCounterUIView를 찾을 수 없습니다.");
                }

                UpdateContent();
            }
        }

        /// <summary>
        /// There is nothing to subscribe, because the setters push every update straight to the
        /// view.
        /// </summary>
        protected override void BindViews() { }
        protected override void UnbindViews() { }

        void UpdateContent()
        {
            // A type without a case leaves the view as it was.
            switch (Type)
            {
                default:
                    return;
                case AdjustCounterType.Lumpsum:
                    UpdateLumpsumContent();
                    break;
                case AdjustCounterType.Division:
                    UpdateDivisionContent();
                    break;
                case AdjustCounterType.Pleasure:
                    UpdatePleasureContent();
                    break;
            }
        }

        public void PlayAdjustAnimation(int adjustSign)
        {
            _view.PlayAdjustIndicatorAnimation(adjustSign);
        }

        void UpdateLumpsumContent()
        {
            _view.SetBottomAmount(Amount);
            _view.SetBottomTotal(Total);
            // Compares Amount with Total, e.g. Amount 3 and Total 5 gives true, while 5 and 5
            // gives false.
            _view.IsQualified = Amount < Total;
        }

        void UpdateDivisionContent()
        {
            _view.SetTopAmount(Amount);
            _view.SetBottomAmount(Stash);
            _view.SetBottomTotal(Total);
            // Division shows Amount in the top row and Stash over Total in the bottom row. Its
            // qualification depends on Stash rather than Amount.
            _view.IsQualified = Stash < Total;
        }

        void UpdatePleasureContent()
        {
            _view.SetTopAmount(Amount);
            // Always true; the view tints Pleasure the same way either way.
            _view.IsQualified = true;
        }

        /// <summary>
        /// Writes the field directly and re-renders, the same visible result as assigning Amount.
        /// </summary>
        public void SetAmountWithoutNotify(int amount)
        {
            _amount = amount;
            UpdateContent();
        }
    }
}
