/*
 * Lays out one credit row of images as a list container whose items are
 * ImageCreditColumnUIViewModel columns. Columns register through OnItemAdded and OnItemRemoved
 * into a local list. OnUpdateData pairs each model sprite with the column at the same index. The
 * row's bottom padding can be set through ICreditRowPresenter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TalviNex.UI.Core.UVMP.Components;

namespace TalviNex.UI.Credits.ViewModels
{
    public class ImageCreditRowListContainerUIViewModel : 
        ListContainerUIViewModel<Sprite, ImageCreditColumnUIViewModel>, ICreditRowPresenter
    {
        #region - ViewModel Values -
        [SerializeField] private int _bottomSpace;
        
        public int BottomSpace
        {
            get => _bottomSpace;
            set
            {
                _bottomSpace = value;

                if (_layoutGroupView)
                {
                    RectOffset padding = _layoutGroupView.padding;
                    
                    padding.bottom = _bottomSpace;
                    _layoutGroupView.padding = padding;
                }
            }
        }
        #endregion
        
        #region - View Components & Values -
        [SerializeField] private LayoutGroup _layoutGroupView;
        #endregion

        #region - Values -
        /// <summary>
        /// Registered columns in the order they were added; that order decides which sprite each
        /// column receives.
        /// </summary>
        private List<ImageCreditColumnUIViewModel> _itemViewModels = new List<ImageCreditColumnUIViewModel>();
        #endregion
        
        #region - Implement ListContainerUIViewModel<Sprite, ImageCreditColumnUIViewModel> -
        protected override void OnUpdateData()
        {
            // Only indices present in both lists are filled. With 5 sprites and 3 columns, sprites
            // 3 and 4 are skipped. With 2 sprites and 3 columns, the third column keeps its
            // previous content.
            for (int i = 0; i < Mathf.Min(_modelList.Count, _itemViewModels.Count); i++)
            {
                Sprite model = _modelList[i];
                ImageCreditColumnUIViewModel itemVModel = _itemViewModels[i];
        
                if (model)
                    itemVModel.SetContent(model);
                else
                    itemVModel.ClearContent();
            }
        }
        
        protected override void OnItemAdded(ImageCreditColumnUIViewModel itemViewModel)
        {
            // Null or destroyed items and duplicates are ignored, so each column is listed at most
            // once.
            if (!itemViewModel)
                return;
            
            if (_itemViewModels.Contains(itemViewModel))
                return;
            
            _itemViewModels.Add(itemViewModel);
        }
        
        protected override void OnItemRemoved(ImageCreditColumnUIViewModel itemViewModel)
        {
            if (!itemViewModel)
                return;
            
            if (!_itemViewModels.Contains(itemViewModel))
                return;
            
            _itemViewModels.Remove(itemViewModel);
        }
        #endregion
    }
}
