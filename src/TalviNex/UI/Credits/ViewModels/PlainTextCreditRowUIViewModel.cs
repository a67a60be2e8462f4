/*
 * Presents a plain text credit row with two size levels and a settable bottom padding. It follows
 * the header row's pattern: setters store values and update the label or layout group when these
 * are assigned. OnValidate clamps the level and the sizes in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using TalviNex.UI.Core.UVMP;

namespace TalviNex.UI.Credits.ViewModels
{
    public class PlainTextCreditRowUIViewModel : 
        UIViewModel, ICreditRowPresenter
    {
        #region - ViewModel Values -
        [SerializeField] private string _text;
        [SerializeField] private int _level;
        [SerializeField] private int _bottomSpace;
        
        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                
                if(_labelView)
                    _labelView.text = value;
            }
        }
        public int Level
        {
            get => _level;
            set
            {
                // Clamped to 1–2, so 3 becomes 2. The label's fontSizeMax is then refreshed from
                // FontSize.
                _level = Mathf.Clamp(value, 1, 2);

                if (_labelView)
                    _labelView.fontSizeMax = FontSize;
            }
        }
        public int BottomSpace
        {
            get => _bottomSpace;
            set
            {
                _bottomSpace = value;

                if (_layoutGroupView)
                {
                    // Copies the current padding, replaces only its bottom edge and assigns it
                    // back, leaving left, right and top unchanged.
                    RectOffset padding = _layoutGroupView.padding;
                    
                    padding.bottom = _bottomSpace;
                    _layoutGroupView.padding = padding;
                }
            }
        }
        /// <summary>
        /// Level 1 uses HeaderLevel1Size and any other value uses the level-2 size; with the
        /// defaults that gives 16 or 12.
        /// </summary>
        public int FontSize => Level == 1 ? HeaderLevel1Size : HeaderLevel2Size;
        #endregion
        
        #region - View Components & Values -
        [field: SerializeField] public int HeaderLevel1Size { get; private set; } = 16;
        [field: SerializeField] public int HeaderLevel2Size { get; private set; } = 12;
        
        [SerializeField] private LayoutGroup _layoutGroupView;
        [SerializeField] private TextMeshProUGUI _labelView;
        #endregion
        
        private void OnValidate()
        {
            _level = Mathf.Clamp(_level, 1, 2);
            
            HeaderLevel1Size = Mathf.Clamp(HeaderLevel1Size, 1, 40);
            HeaderLevel2Size = Mathf.Clamp(HeaderLevel2Size, 1, 40);
        }
        
        protected override void BindViews() { }
        protected override void UnbindViews() { }
    }
}
