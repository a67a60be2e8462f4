/*
 * Spawns one item prefab per model under this object. It keeps each spawned CategoryItemUIView
 * paired with its item view model in model order, and forwards selection and prompt settings to
 * the bound CategoryUIView. SetItems clears previous entries and instantiates new ones. It lets a
 * subclass fill each one through OnUpdateItemView, then has the view reload its items so they
 * receive their context.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components
{
    public abstract class CategoryUIViewModel<TModel, TItemViewModel> : UIViewModel<CategoryUIView>
    where TItemViewModel : UIViewModel
    {
        public List<TModel> Models { get; protected set; } = new();
        
        #region Variables
        [SerializeField] protected CategoryItemUIView _itemViewPrefab;
        /// <summary>
        /// Entry i belongs to Models[i], since SetItems fills both lists in the same order.
        /// </summary>
        protected List<(CategoryItemUIView, TItemViewModel)> _itemViews = new();
        #endregion
        
        #region Property
        public int Index
        {
            get => _view.Index;
            set => _view.Index = value;
        }
        /// <summary>
        /// Bind된 InputPromptUIView를 활성/비활성화 시킵니다.
        /// </summary>
        public bool ShowLeftInputPrompt
        {
            get => _view.ShowLeftInputPrompt;
            set => _view.ShowLeftInputPrompt = value;
        }
        /// <summary>
        /// Bind된 InputPromptUIView를 활성/비활성화 시킵니다.
        /// </summary>
        public bool ShowRightInputPrompt
        {
            get => _view.ShowRightInputPrompt;
            set => _view.ShowRightInputPrompt = value;
        }
        public bool ShowLeftKeyGuideArrow
        {
            get => _view.ShowLeftKeyGuideArrow;
            set => _view.ShowLeftKeyGuideArrow = value;
        }
        public bool ShowRightKeyGuideArrow
        {
            get => _view.ShowRightKeyGuideArrow;
            set => _view.ShowRightKeyGuideArrow = value;
        }
        /// <summary>
        /// 등록된 Model+Category Tuple 의 수를 반환합니다.
        /// </summary>
        public int ItemCount => _itemViews.Count;
        #endregion
        
        #region Initialize
        protected override void Awake()
        {
            base.Awake();
            // Makes the view's index address every spawned item, whether or not its GameObject is
            // active.
            _view.IgnoreDisabledObjectItem = true;
        }
        protected override void BindViews()
        {
            _view.BindEvents(View_CategoryChanged);
        }
        protected override void UnbindViews()
        {
            _view.UnbindEvents(View_CategoryChanged);
        }

        #endregion
        
        #region Run Logic

        public void Clear()
        {
            Models.Clear();
            // In play mode, Destroy takes effect only at the end of the frame, so the item is
            // detached first. Otherwise the ReloadItems call in SetItems, made in the same frame,
            // would still find the old items among the children.
            while (_itemViews.Count > 0)
            {
                if (Application.isPlaying)
                {
                    _itemViews[0].Item1.transform.SetParent(null, false);
                    UnityEngine.Object.Destroy(_itemViews[0].Item1.gameObject);
                }
                else
                    UnityEngine.Object.DestroyImmediate(_itemViews[0].Item1.gameObject);
                
                _itemViews.RemoveAt(0);
            }
        }
        public void SetItems(IEnumerable<TModel> items)
        {
            this.Clear();
            this.Models.AddRange(items);
            this.Models.ForEach(model =>
            {
                var instance = UnityEngine.Object.Instantiate(_itemViewPrefab.gameObject, transform, false);
                // GetComponentInChildren also searches the instance itself, so these components
                // may sit on the prefab root or below it.
                var tuple = (instance.GetComponentInChildren<CategoryItemUIView>(), instance.GetComponentInChildren<TItemViewModel>());
                _itemViews.Add(tuple);
                OnUpdateItemView(tuple, model);
            });
            _view.ReloadItems();
        }

        protected virtual void OnUpdateItemView((CategoryItemUIView, TItemViewModel) item, TModel model) { }
        #endregion

        #region Event
        /// <summary>
        /// Runs before the view stores the new index, so the view's Index still holds the previous
        /// value here and the new one is the index argument.
        /// </summary>
        protected virtual void View_CategoryChanged(CategoryUIView sender, int index) {}
        #endregion
    }
}
