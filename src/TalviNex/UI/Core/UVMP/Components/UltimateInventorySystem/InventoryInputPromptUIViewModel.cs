/*
 * Keeps a list of input prompt entries in step with its prompt models and routes animation
 * requests to them. OnItemAdded and OnItemRemoved mirror the base container's item view models
 * into _itemViewModels. OnUpdateData pushes each model into the entry at the same index. The play
 * and stop methods find entries by index, by InputActionReference, or by the id of an InputAction.
 */
using System.Collections.Generic;
using System.Linq;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem;
using UnityEngine.InputSystem;
using UnityEngine.Scripting.APIUpdating;

namespace TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem
{
    [MovedFrom("TalviNex.UI.NewInventory.ViewModels", sourceAssemblyName: "TalviNex.UI.NewInventory")]
    public class InventoryInputPromptUIViewModel : ListContainerUIViewModel<InventoryInputPrompt, InventoryInputPromptItemUIViewModel>, IInventoryInputPromptListPresenter
    {
        public IReadOnlyList<InventoryInputPrompt> InputPrompts
        {
            get => _modelList;
        }

        /// <summary>
        /// Ordered as the base reports additions, so entry i here is paired with model i in
        /// OnUpdateData.
        /// </summary>
        private List<InventoryInputPromptItemUIViewModel> _itemViewModels = new List<InventoryInputPromptItemUIViewModel>();

        protected override void OnUpdateData()
        {
            // Stops at the shorter of the two lists. With 4 models and 3 entries, the fourth model
            // gets no entry.
            for (int i = 0; i < _modelList.Count; i++) {
                if (i >= _itemViewModels.Count) {
                    break;
                }

                _itemViewModels[i].SetContent(_modelList[i]);
            }
        }

        protected override void OnItemAdded(InventoryInputPromptItemUIViewModel itemViewModel)
        {
            _itemViewModels.Add(itemViewModel);
        }

        protected override void OnItemRemoved(InventoryInputPromptItemUIViewModel itemViewModel)
        {
            _itemViewModels.Remove(itemViewModel);
        }

        public void PlayPerformAnimationByIndex(int index)
        {
            // An out-of-range index gives null, so nothing plays.
            var itemViewModel = _itemViewModels.ElementAtOrDefault(index);
            itemViewModel?.PlayPerformAnimation();
        }

        public void PlayPerformAnimationByAction(InputActionReference reference)
        {
            foreach (var itemViewModel in _itemViewModels) {
                // Destroyed entries fail Unity's bool check and are skipped.
                if (!itemViewModel) {
                    continue;
                }

                var inputPrompt = itemViewModel.InputPrompt;
                // Matches by InputActionReference equality, so a different reference asset
                // pointing at the same action does not match. The InputAction overload compares
                // action ids instead.
                if (inputPrompt == null || inputPrompt.InputActionReference != reference) {
                    continue;
                }

                itemViewModel.PlayPerformAnimation();
            }
        }

        public void PlayPerformAnimationByAction(InputAction action)
        {
            if (action == null) {
                return;
            }

            foreach (var itemViewModel in _itemViewModels) {
                if (!itemViewModel) {
                    continue;
                }

                var inputPrompt = itemViewModel.InputPrompt;
                // Comparing action.id lets any reference that resolves to the same action match.
                // Entries with no reference are skipped before .action is read.
                if (inputPrompt == null || !inputPrompt.InputActionReference || inputPrompt.InputActionReference.action.id != action.id) {
                    continue;
                }

                itemViewModel.PlayPerformAnimation();
            }
        }

        public void PlayHoldAnimationByAction(InputActionReference reference, float fillDuration)
        {
            foreach (var itemViewModel in _itemViewModels) {
                if (!itemViewModel) {
                    continue;
                }

                var inputPrompt = itemViewModel.InputPrompt;
                // Every matching entry starts its own fill, each one restarting from 0.
                if (inputPrompt == null || inputPrompt.InputActionReference != reference) {
                    continue;
                }

                itemViewModel.PlayHoldAnimation(fillDuration);
            }
        }

        public void StopHoldAnimationByAction(InputActionReference reference)
        {
            foreach (var itemViewModel in _itemViewModels) {
                if (!itemViewModel) {
                    continue;
                }

                var inputPrompt = itemViewModel.InputPrompt;
                if (inputPrompt == null || inputPrompt.InputActionReference != reference) {
                    continue;
                }

                itemViewModel.StopHoldAnimation();
            }
        }
    }
}
