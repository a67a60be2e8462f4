/*
 * Manages the brewing recipe list. Each added slot's OnSubmit opens the information page, and its
 * OnSelect records the index in ContextData and fires OnItemSelected. After a data update it fills
 * every slot whose content differs from its model and selects the remembered recipe one frame
 * later. An out-of-range stored index falls back to the last item. ContextData and MaxBrewingCount
 * are assigned from outside before use, and opening a consumable recipe caps the count by its
 * encyclopedia use count.
 */
using TalviNex.UI.BrewingInformation;
using TalviNex.UI.BrewingInformation.Views;
using TalviNex.UI.BrewingRecipeList.Views;
using TalviNex.UI.Core.UVMP.Components;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using System.Collections;

namespace TalviNex.UI.BrewingRecipeList.ViewModels
{
    public class BrewingRecipeListContainerUIViewModel : ListContainerUIViewModel<BrewingRecipeListContainerItemData, BrewingRecipeListContainerItemUIViewModel> 
    {
        [SerializeField] private UnityEvent OnItemSelected;
        [FormerlySerializedAs("BrewingRecipeListPageUIView")]
        [SerializeField] private BrewingRecipeListPageUIView _brewingRecipeListPageUIView;
        [SerializeField] private BrewingInformationPageUIView _brewingInformationPageUIView;
        
        /// <summary>
        /// Copied from ContextData on disable and written back by
        /// SetLastSelectedIndexToContextData, so the remembered position survives the list being
        /// emptied.
        /// </summary>
        private int _selectedIndex;
        private int _categoryIndex;
        
        public BrewingPageUIContextData ContextData { get; internal set; }

        public int MaxBrewingCount { get; internal set; }

        public void SetLastSelectedIndexToContextData()
        {
            ContextData.SelectedRecipeIndex = _selectedIndex;
            ContextData.CategoryIndex = _categoryIndex;
        }

        protected override void OnUpdateData()
        {
            bool isRecipeIndexAcceptable = _modelList.Count > ContextData.SelectedRecipeIndex && 0 <= ContextData.SelectedRecipeIndex;
            // Example: with 5 models, a stored index of 7 or -1 falls back to item 4.
            GameObject item = _view.GetItemAtIndex(isRecipeIndexAcceptable ? ContextData.SelectedRecipeIndex : _modelList.Count - 1);
            if (!item || !item.TryGetComponent(out BrewingRecipeListContainerItemUIViewModel itemViewModel))
            {
                return;
            }
            UpdateAllItemContents();
            // If no slot is found, nothing is refreshed. Otherwise the slot resolved above is
            // selected one frame later through the local coroutine.
            StartCoroutine(SelectOnNext());

            IEnumerator SelectOnNext()
            {
                yield return null;
                itemViewModel.Select();
            }
        }

        /// <summary>
        /// Only slots whose Data reference differs from their model are reset, so slots that
        /// already match keep their current display.
        /// </summary>
        private void UpdateAllItemContents()
        {
            foreach (var itemData in _modelList)
            {
                BrewingRecipeListContainerItemUIViewModel temp = _view
                    .GetItemAtIndex(_modelList.IndexOf(itemData))
                    .GetComponent<BrewingRecipeListContainerItemUIViewModel>();
                if (temp.Data != itemData)
                {
                    temp.SetContent(itemData);
                }
            }
        }

        /// <summary>
        /// 뷰에서 아이템이 추가될 시에만 호출
        /// </summary>
        protected override void OnItemAdded(BrewingRecipeListContainerItemUIViewModel itemViewModel)
        {
            itemViewModel.OnSubmit += OpenInformationPage;
            itemViewModel.OnSelect += SetCurrentSelectedIndex;
            itemViewModel.OnSelect += OnItemSelect;
        }

        /// <summary>
        /// 뷰에서 아이템이 제거될 시에만 호출
        /// </summary>
        protected override void OnItemRemoved(BrewingRecipeListContainerItemUIViewModel itemViewModel)
        {
            itemViewModel.OnSubmit -= OpenInformationPage;
            itemViewModel.OnSelect -= SetCurrentSelectedIndex;
            itemViewModel.OnSelect -= OnItemSelect;
        }

        /// <summary>
        /// The context indices are saved before the base disable runs, then every slot is removed.
        /// </summary>
        protected override void OnDisable()
        {
            _selectedIndex = ContextData.SelectedRecipeIndex;
            _categoryIndex = ContextData.CategoryIndex;
            base.OnDisable();

            _view.RemoveAllItem();
        }

        /// <summary>
        /// Example: with MaxBrewingCount 10 and a consumable recipe whose UseCount is 3, the page
        /// opens with 3. The information page is opened before the list page is closed.
        /// </summary>
        private void OpenInformationPage(int index)
        {
            int recommendedBrewingCount = MaxBrewingCount;
            if (TalviNex.Encyclopedia.TryGetData(_modelList[index].BrewingRecipe.ID, out var data, true) && data.Info is ConsumableRecipeInfo)
            { 
                recommendedBrewingCount = Mathf.Min(recommendedBrewingCount, data.UseCount);
            }

            _brewingInformationPageUIView.Open(new BrewingCraftUIData(_modelList[index].BrewingRecipe, recommendedBrewingCount, ContextData), false);
            _brewingRecipeListPageUIView.Close();
        }

        private void SetCurrentSelectedIndex(int index)
        {
            ContextData.SelectedRecipeIndex = index;
        }

        private void OnItemSelect(int index)
        {
            OnItemSelected.Invoke();
        }
    }
}
