/*
 * Holds the data behind one remote encyclopedia page: a category, a level theme taken from
 * ContentData.LevelThemes and that theme's contents in the category. Progress and reward queries
 * are forwarded to Encyclopedia for the same theme and category.
 */
using System.Collections.Generic;
using System.Linq;
using static TalviNex.Encyclopedia;
using TalviNex.LevelTheme;
using TalviNex.UI.Encyclopedia.ViewModels;
using DataType = TalviNex.Encyclopedia.DataType;

namespace TalviNex.UI.Encyclopedia
{
    public class RemotePageUIModel: IUIData
    {
        public readonly ILevelThemeModelSchema LevelThemeModel; 
        public readonly IReadOnlyList<ListItemPointer> ListItems;
        public readonly int CategoryIndex;
        public readonly DataType CategoryType;
        public readonly int ThemeIndex;
        public readonly int PageIndex;

        public RemotePageUIModel(int categoryIndex, int themeIndex, int pageIndex)
        {
            var levelThemeAssets = ContentData.LevelThemes;
            
            // An out-of-range theme falls back to the first theme and its first page; an in-range
            // theme leaves pageIndex as given.
            if (themeIndex < 0 || themeIndex >= levelThemeAssets.Count)
            {
                themeIndex = 0;
                pageIndex = 0;
            }
            
            this.CategoryIndex = categoryIndex;
            // Must be set before GetListViewItems, which reads this field rather than its
            // categoryIndex argument.
            CategoryType = (DataType)categoryIndex;
            ThemeIndex = themeIndex;
            PageIndex = pageIndex;
            LevelThemeModel = levelThemeAssets[themeIndex];
            ListItems = GetListViewItems(categoryIndex, LevelThemeModel.ThemeType);
        }

        IReadOnlyList<ListItemPointer> GetListViewItems(int categoryIndex, LevelThemeType themeType)
        {
            // Materialized with ToArray, so the list's length and order are fixed at construction.
            return TalviNex.Encyclopedia.GetThemeContents(themeType, CategoryType).Select(model => new ListItemPointer(categoryIndex, model)).ToArray();
        }

        public float GetThemeProgress()
        {
            return TalviNex.Encyclopedia.GetThemeProgress(LevelThemeModel.ThemeType, CategoryType);
        }

        public float GetThemeProgressTotal()
        {
            return TalviNex.Encyclopedia.GetThemeProgressTotal(LevelThemeModel.ThemeType, CategoryType);
        }

        public IEnumerable<ThemeProgressRewardUIModel> GetThemeRewards()
        {            
            float totalProgressAmount = GetThemeProgressTotal();
            
            // Deferred Select: each enumeration builds new reward models, all using the total read
            // when this method was called. Position scales the percentage onto that total, e.g. 25
            // with a total of 40 gives 10.
            return TalviNex.Encyclopedia.GetThemeRewards(LevelThemeModel.ThemeType, CategoryType).Select(rewardModel => new ThemeProgressRewardUIModel
            {
                Percentage = rewardModel.Percentage,
                Position = (rewardModel.Percentage / 100f) * totalProgressAmount,
                RewardName = rewardModel.Name,
            });
        }
        
        public class ListItemPointer
        {
            public readonly int CategoryIndex;
            public readonly int PageIndex;
            public readonly IEncyclopediaContentModelSchema Model;
            public ListItemPointer(int categoryIndex, IEncyclopediaContentModelSchema model)
            {
                CategoryIndex = categoryIndex;
                // Copied once from the model at construction.
                PageIndex = model.LocalPageIndex;
                Model = model;
            }
        }
    }
}
