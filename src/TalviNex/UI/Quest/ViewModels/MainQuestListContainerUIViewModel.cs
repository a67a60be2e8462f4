/*
 * Defines the data for one chapter row, plus the list that spawns those rows. The list subscribes
 * to each row's select, deselect, submit and toggle events when the row is added. It unsubscribes
 * when the row is removed, and re-raises each event unchanged, so one subscriber hears every
 * chapter.
 */
using System;
using System.Collections.Generic;
using PixelCrushers;
using TalviNex.UI.Core.UVMP.Components;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.UI.Quest.ViewModels
{
    public class MainQuestListContainerItemModel
    {
        /// <summary>
        /// A string used as the chapter number in sub-item prefixes such as "2-1. ".
        /// </summary>
        public string Index;
        public string Chapter;
        public List<PixelCrushers.QuestMachine.Quest> Quests;
        /// <summary>
        /// The selection to restore, matched against Chapter and against each quest's id.
        /// </summary>
        public ItemSelectedArgs ItemSelectedArgs;
        /// <summary>
        /// Ignored and treated as unfolded when ItemSelectedArgs names a quest in this chapter.
        /// </summary>
        public bool IsFolded;
        public Sprite UIBackgroundImage;
        /// <summary>
        /// Content-quest rows get no numbering prefix and can show the empty label when they hold
        /// no quests.
        /// </summary>
        public bool IsContentQuest;

    }

    public class MainQuestListContainerUIViewModel : ListContainerUIViewModel<MainQuestListContainerItemModel, MainQuestListContainerItemUIViewModel>
    {
        public event Action<ItemSelectedArgs> OnSelect;
        public event Action OnDeselect;
        public event Action OnSubmit;
        public event Action OnToggle;

        protected override void OnUpdateData()
        {
        }

        protected override void OnItemAdded(MainQuestListContainerItemUIViewModel itemViewModel)
        {
            itemViewModel.OnSelect += ItemViewModel_OnSelect;
            itemViewModel.OnDeselect += ItemViewModel_OnDeselect;
            itemViewModel.OnSubmit += ItemViewModel_OnSubmit;
            itemViewModel.OnToggle += ItemViewModel_OnToggle;
        }

        /// <summary>
        /// Mirrors OnItemAdded, so a removed row no longer forwards events through this list.
        /// </summary>
        protected override void OnItemRemoved(MainQuestListContainerItemUIViewModel itemViewModel)
        {
            itemViewModel.OnSelect -= ItemViewModel_OnSelect;
            itemViewModel.OnDeselect -= ItemViewModel_OnDeselect;
            itemViewModel.OnSubmit -= ItemViewModel_OnSubmit;
            itemViewModel.OnToggle -= ItemViewModel_OnToggle;
        }

        private void ItemViewModel_OnSelect(ItemSelectedArgs itemSelectedArgs)
        {
            OnSelect?.Invoke(itemSelectedArgs);
        }

        private void ItemViewModel_OnDeselect()
        {
            OnDeselect?.Invoke();
        }

        private void ItemViewModel_OnSubmit()
        {
            OnSubmit?.Invoke();

        }

        private void ItemViewModel_OnToggle()
        {
            OnToggle?.Invoke();
        }
    }
}
