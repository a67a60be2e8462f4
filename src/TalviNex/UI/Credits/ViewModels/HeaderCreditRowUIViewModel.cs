/*
 * Presents one credit header row: a text label whose size depends on a level from 1 to 3, and a
 * bottom padding on its layout group. Each setter stores its value and pushes it to the view
 * component only when that component is assigned. Values set before the views are wired are kept
 * but not shown. OnValidate clamps the inspector sizes to 1–40.
 */
using UnityEngine;
using UnityEngine.UI;
using TalviNex.UI.Core.UVMP;
using TMPro;

namespace TalviNex.UI.Credits.ViewModels
{
    public class HeaderCreditRowUIViewModel :
        UIViewModel, ICreditRowPresenter
    {
        /// <summary>
        /// Font size for each header level, defaulting to 16, 14 and 12 and read through FontSize.
        /// </summary>
        [field: SerializeField] public int HeaderLevel1Size { get; private set; } = 16;
        [field: SerializeField] public int HeaderLevel2Size { get; private set; } = 14;
        [field: SerializeField] public int HeaderLevel3Size { get; private set; } = 12;
        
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
                // Values outside 1–3 are pulled in, so 0 becomes 1 and 5 becomes 3. The label's
                // fontSizeMax is then refreshed from the new level.
                _level = Mathf.Clamp(value, 1, 3);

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
                    // Only the bottom edge changes; the other padding edges on the layout group
                    // are kept.
                    RectOffset padding = _layoutGroupView.padding;
                    
                    padding.bottom = _bottomSpace;
                    _layoutGroupView.padding = padding;
                }
            }
        }
        public int FontSize =>
            Level switch
            {
                1 => HeaderLevel1Size,
                2 => HeaderLevel2Size,
                3 => HeaderLevel3Size,
                
                _ => HeaderLevel1Size
            };
        #endregion
        
        #region - View Components & Values -
        [SerializeField] private LayoutGroup _layoutGroupView;
        [SerializeField] private TextMeshProUGUI _labelView;
        #endregion
        
        private void OnValidate()
        {
            _level = Mathf.Clamp(_level, 1, 3);
            
            HeaderLevel1Size = Mathf.Clamp(HeaderLevel1Size, 1, 40);
            HeaderLevel2Size = Mathf.Clamp(HeaderLevel2Size, 1, 40);
            HeaderLevel3Size = Mathf.Clamp(HeaderLevel3Size, 1, 40);
        }
        
        protected override void BindViews() { }
        protected override void UnbindViews() { }
    }
}
