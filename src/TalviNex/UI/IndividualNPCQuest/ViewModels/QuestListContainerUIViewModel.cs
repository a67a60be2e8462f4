/*
 * Owns the quest list rows. Each added row gets a sibling index equal to its add order and has its
 * OnSubmit and OnSelect forwarded to this container's UnityEvents; removal undoes those hooks.
 * OnItemSelected also drives UpdatePreviewPage, which shows _questPreviewUIViewModel for the
 * selected model only when that model has a non-empty summary. After each data update the current
 * first row is subscribed to the page's show-completed event, so it gets focus when the page
 * appears.
 */
using System.Collections.Generic;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.IndividualNPCQuest.Views;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.UI.IndividualNPCQuest.ViewModels
{
    public class QuestListContainerUIViewModel : ListContainerUIViewModel<QuestListItemUIModel, QuestListContainerItemUIViewModel>
    {
        [SerializeField] private UnityEvent _onItemSubmitted = new();
        [SerializeField] private UnityEvent<int> _onItemSelected = new();
        [SerializeField] private QuestPreviewUIViewModel _questPreviewUIViewModel;
        [SerializeField] private IndividualNPCQuestPageUIView _individualNpcQuestPageUIView;
        
        /// <summary>
        /// Holds the rows in add order. OnUpdateData walks this list to unsubscribe every row from
        /// OnShowCompletedEvent before it hooks the current first row.
        /// </summary>
        private List<QuestListContainerItemUIViewModel> _containerItems = new();
        public UnityEvent OnItemSubmitted
        {
            get => _onItemSubmitted;
            private set => _onItemSubmitted = value;
        }

        public UnityEvent<int> OnItemSelected
        {
            get => _onItemSelected;
            private set => _onItemSelected = value;
        }

        private void Start()
        {
            // The null-coalescing assignments cover fields left null by serialization, so the
            // listener below always has an event to attach to.
            _onItemSubmitted ??= new UnityEvent();
            _onItemSelected ??= new UnityEvent<int>();
            _onItemSelected.AddListener(UpdatePreviewPage);
        }

        private void OnDestroy()
        {
            _onItemSelected.RemoveListener(UpdatePreviewPage);
        }

        protected override void OnUpdateData()
        {
            // 컨테이너의 자식으로 생성된 ListContainerItemUIViewModel 캐싱.
            var firstItem = _view.GetItemAtIndex(0);

            if (!firstItem)
                return;

            if (!firstItem.TryGetComponent<QuestListContainerItemUIViewModel>(out var questListContainerItemUIViewModel))
                return;

            // Only the first row is hooked, so it gets selected when the page is shown; the rows
            // hooked by earlier updates are unhooked first.
            foreach (var item in _containerItems)
                _individualNpcQuestPageUIView.OnShowCompletedEvent -= item.Select;
            // Removing a handler that was never added does nothing, so after the loop only the
            // current first row stays subscribed.
            _individualNpcQuestPageUIView.OnShowCompletedEvent += questListContainerItemUIViewModel.Select;
        }
        
        protected override void OnItemAdded(QuestListContainerItemUIViewModel itemViewModel)
        {
            _containerItems.Add(itemViewModel);
            // For example, the third row added gets sibling index 2, and that is the index it
            // later reports through OnSelect.
            itemViewModel.transform.SetSiblingIndex(_containerItems.Count-1);
            itemViewModel.OnSubmit += OnItemSubmitted.Invoke;
            itemViewModel.OnSelect += OnItemSelected.Invoke;
        }

        protected override void OnItemRemoved(QuestListContainerItemUIViewModel itemViewModel)
        {
            _containerItems.Remove(itemViewModel);
            itemViewModel.OnSubmit -= OnItemSubmitted.Invoke;
            itemViewModel.OnSelect -= OnItemSelected.Invoke;
            _individualNpcQuestPageUIView.OnShowCompletedEvent -= itemViewModel.Select;
        }
        private void UpdatePreviewPage(int index)
        {
            var go = _questPreviewUIViewModel.gameObject;
            
            // For example, with 3 models an index of 3 or more hides the preview and returns
            // before the list is indexed.
            if (_modelList.Count <= index)
            {
                if (go.activeSelf) go.SetActive(false);
                return;
            }

            var model = _modelList[index];

            // A null model or a missing summary hides the preview and skips SetContent, so the
            // hidden preview keeps its previous contents.
            if (model == null || string.IsNullOrEmpty(model.Summary))
            {
                if (go.activeSelf)
                {
                    go.SetActive(false);
                }
            }
            else
            {
                if (!go.activeSelf)
                {
                    go.SetActive(true);
                }

                _questPreviewUIViewModel.SetContent(_modelList[index]);
            }
        }
    }
}
