/*
 * Shows one name in a TextMeshPro label as a list container item, using an alignment set by the
 * owning column. Both setters store the value and apply it to the label only when the label is
 * assigned.
 */
using TMPro;
using UnityEngine;
using TalviNex.UI.Core.UVMP.Components;

namespace TalviNex.UI.Credits.ViewModels
{
    public class NameCreditItemUIViewModel : 
        ListContainerItemUIViewModel<string>
    {
        #region - ViewModel Values -
        private string _nameText;
        private HorizontalAlignmentOptions _horizontalAlignment;

        public string NameText
        {
            get => _nameText;
            set
            {
                _nameText = value;

                if (_nameLabelView)
                    _nameLabelView.text = value;
            }
        }
        public HorizontalAlignmentOptions HorizontalAlignment
        {
            get => _horizontalAlignment;
            set
            {
                // The value is stored even without a label, so the getter reports the alignment
                // the column asked for.
                _horizontalAlignment = value;

                if (_nameLabelView)
                    _nameLabelView.horizontalAlignment = value;
            }
        }
        #endregion
        
        #region - View Components & Values -
        [SerializeField] private TextMeshProUGUI _nameLabelView;
        #endregion
        
        #region - Implement ListContainerItemUIViewModel<string> -
        protected override void BindViews() { }
        protected override void UnbindViews() { }
        
        /// <summary>
        /// Empties the label directly, so NameText keeps its last value until SetContent is called
        /// again.
        /// </summary>
        public override void ClearContent()
            => _nameLabelView.text = null;
        public override void SetContent(string itemModel)
            => NameText = itemModel;
        #endregion
    }
}
