/*
 * Opens a page that lists a quest's unlock conditions. It sets an indexed image to 1 when every
 * condition is unlocked and to 0 otherwise. Close unloads the list and closes the view.
 */
using System.Collections.Generic;
using System.Linq;
using TalviNex.UI.Core.UVMP.Components;
using UnityEngine;

namespace TalviNex.UI.Quest.ViewModels
{
    public class
        QuestLockPageUIViewModel : PageUIViewModel<PageUIView>
    {
        [SerializeField] private QuestUnlockConditionListContainerUIViewModel _listContainerUIViewModel;
        [SerializeField] private IndexedImageUIViewModel _indexedImageViewModel;

        // 函式

        public void Open(List<QuestUnlockConditionListContainerItemModel> itemDataList)
        {
            _view.Open();

            _listContainerUIViewModel.SetData(itemDataList);

            // All returns true for an empty list, so no conditions selects index 1.
            var isAllUnlock = itemDataList.All(x => x.IsUnlock);
            _indexedImageViewModel.Index = isAllUnlock ? 1 : 0;
        }

        public void Close()
        {
            _listContainerUIViewModel.UnloadData();
            _view.Close();
        }
    }
}
