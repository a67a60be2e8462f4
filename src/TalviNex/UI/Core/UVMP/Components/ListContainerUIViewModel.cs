/*
 * Keeps a list of item models and sizes the bound ListContainerUIView to match. The view's add and
 * remove events are used to fill or clear each item's ListContainerItemUIViewModel. Models are
 * added before the view's count changes, so an item created for index i finds _modelList[i] when
 * its add event runs. SetData replaces all items, AddData appends, and UnloadData empties both.
 */
using System;
using System.Collections.Generic;
using TalviNex.UI.Core.UVMP.Shared;
using UnityEngine;

namespace TalviNex.UI.Core.UVMP.Components
{
    public abstract class ListContainerUIViewModel<TItemModel, TItemViewModel> : UIViewModel<ListContainerUIView>,
        IListContainerPresenter<TItemModel>
        where TItemModel : class
        where TItemViewModel : ListContainerItemUIViewModel<TItemModel>
    {

        #region Variable
        protected List<TItemModel> _modelList = new();
        #endregion

        /// <summary>
        /// nameof on a generic type yields its name without type arguments.
        /// </summary>
        private const string LOG_PREFIX = "[" + nameof(ListContainerUIViewModel<TItemModel, TItemViewModel>) + "]";


        #region Initialize
        
        protected override void OnValidate()
        {
            base.OnValidate();

            if (!_view.ListContainerItemTemplate)
            {
                Debug.LogError($"[{nameof(ListContainerUIViewModel<TItemModel, TItemViewModel>)}] " +
                               $"바인딩 할 뷰 컴포넌트(ListContainerUIView)에 프리펩이 할당되지 않았습니다.");
                // Returns here so the component check below never touches a missing template.
                return;
            }

            if (!_view.ListContainerItemTemplate.TryGetComponent<TItemViewModel>(out _))
            {
                var itemViewModelName = nameof(ListContainerItemUIViewModel<TItemModel>);
                Debug.LogError($"[{nameof(ListContainerUIViewModel<TItemModel, TItemViewModel>)}] " +
                               $"바인딩 할 뷰 컴포넌트(ListContainerUIView)에 할당 된 프리펩에 " +
                               $"{itemViewModelName} 컴포넌트가 없습니다.");
            }
        }

        protected override void BindViews()
        {
            _view.BindEvents(View_OnItemAdded, View_OnItemRemoved);
        }

        protected override void UnbindViews()
        {
            _view.UnbindEvents(View_OnItemAdded, View_OnItemRemoved);
        }

        #endregion

        #region Run logic

        public void SetData(IEnumerable<TItemModel> data)
        {
            UnloadData();
            _modelList.AddRange(data);
            // UnloadData removed every item, so all items are recreated from zero and each one
            // gets fresh content.
            _view.SetItemCount(_modelList.Count);
            OnUpdateData();
        }

        public void AddData(IEnumerable<TItemModel> data)
        {
            _modelList.AddRange(data);
            // Only the new items are created here. Example: 3 existing items plus 2 models adds
            // items 3 and 4 with _modelList[3] and _modelList[4], while existing items keep their
            // content.
            _view.SetItemCount(_modelList.Count);
            OnUpdateData();
        }

        public int GetItemAmount()
        {
            return _modelList.Count;
        }

        public void UnloadData()
        {
            // 초기화
            _modelList.Clear();
            // The models are cleared first, so removal callbacks run with an empty model list.
            _view.SetItemCount(0);
        }

        protected abstract void OnUpdateData();

        #endregion

        #region Event
        private void View_OnItemAdded(GameObject itemObject, int index)
        {
            if (!itemObject.TryGetComponent<TItemViewModel>(out var itemViewModel))
            {
                Debug.LogError($"{LOG_PREFIX} 뷰 모델 컴포넌트가 없습니다.");
                return;
            }
            
            // On add, the order is the subclass hook, then the item hook, then cleared content,
            // then the model at the item's index. An index past the model list, as from an item
            // added directly on the view, leaves the item cleared.
            OnItemAdded(itemViewModel);
            itemViewModel.OnItemAdded();
            
            itemViewModel.ClearContent();
            if (_modelList.Count <= index)
                return;
            
            itemViewModel.SetContent(_modelList[index]);
        }

        private void View_OnItemRemoved(GameObject itemObject, int index)
        {
            if (!itemObject.TryGetComponent<TItemViewModel>(out var itemViewModel))
            {
                Debug.LogError($"{LOG_PREFIX} 뷰 모델 컴포넌트가 없습니다.");
                return;
            }
            // Clears the content first, then notifies the item and finally the subclass, the
            // reverse of the add order.
            itemViewModel.ClearContent();
            itemViewModel.OnItemRemoved();
            OnItemRemoved(itemViewModel);
        }
        
        protected abstract void OnItemAdded(TItemViewModel itemViewModel);
        protected abstract void OnItemRemoved(TItemViewModel itemViewModel);
        #endregion
    }
}
