using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using TalviNex.UI.Encyclopedia.Views;
using UnityEngine;

namespace TalviNex.UI.Encyclopedia.ViewModels
{
    /// <summary>
    /// The remote page's list. Opening the page lists the entries of the book's current page's category
    /// and theme (a <see cref="RemotePageUIModel"/>); a theme change from the page lists the next or
    /// previous theme of the same category. Each cell is filled from its entry.
    /// </summary>
    public class RemotePageListUIViewModel : FancyScrollUIViewModel<IRemotePageListItemPresenter>, IRemotePageListPresenter
    {
        [SerializeField]
        RemotePage_PageUIView _pageView;
        [SerializeField]
        EncyclopediaListView _encyclopediaListView;

        public RemotePageUIModel Model { get; private set; }

        public override int ItemCount => Model?.ListItems.Count ?? 0;

        protected override void BindViews()
        {
            base.BindViews();

            _pageView.OnOpenEvent += PageView_OnOpen;
            _pageView.BindEvents(PageView_OnChangeTheme);
        }

        protected override void UnbindViews()
        {
            base.UnbindViews();

            _pageView.OnOpenEvent -= PageView_OnOpen;
            _pageView.UnbindEvents(PageView_OnChangeTheme);
        }

        void PageView_OnOpen(IUIData data)
        {
            // The book's current page gives the category (its DataType value), the theme and the page.
            var info = (EncyclopediaInfo)_encyclopediaListView.Items[_encyclopediaListView.SelectedIndex];
            IEncyclopediaContentModelSchema page = TalviNex.Encyclopedia.GetData(info.DataIdentifier);
            int themeIndex = -1;
            var themes = TalviNex.Encyclopedia.ContentData.LevelThemes;
            for (int i = 0; i < themes.Count; i++)
                if (themes[i].ThemeType == page.ThemeType) themeIndex = i;

            SetModel(new RemotePageUIModel((int)page.CategoryType, themeIndex, page.LocalPageIndex));
        }

        void PageView_OnChangeTheme(PageUIView sender, int direction)
        {
            // A theme past either end falls back to the first theme (RemotePageUIModel).
            SetModel(new RemotePageUIModel(Model.CategoryIndex, Model.ThemeIndex + direction, 0));
        }

        void SetModel(RemotePageUIModel model)
        {
            Model = model;
            RefreshViewData();
        }

        public override void OnCellUpdate(IRemotePageListItemPresenter childPresenter)
        {
            int index = childPresenter.Index;
            // Cells past the entries are emptied.
            if (Model == null || index < 0 || index >= Model.ListItems.Count)
            {
                childPresenter.ClearContent();
                return;
            }

            childPresenter.DataIndex = index;
            childPresenter.UpdateFromModel(Model.ListItems[index].Model);
        }
    }
}
