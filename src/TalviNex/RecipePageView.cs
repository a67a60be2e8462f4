/*
 * Fills an encyclopedia spread for a recipe entry: title, theme art, illustration and recipe on
 * the left, summary text and tasks on the right, then hands over to the base page setup.
 */
using NaughtyAttributes;
using TalviNex.LevelTheme;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization.Components;

namespace TalviNex
{
    public class RecipePageView : EncyclopediaPageView
    {
        [Header("References"), HorizontalLine(order = 1)]
        [SerializeField, Header("Left Page", order = 2)] private LocalizeStringEvent _titleText;
        [SerializeField] private Image _titleTextPanelImage;
        [SerializeField] private Image _themeIconImage;
        [SerializeField] private Image _illustrationImage;
        [SerializeField] private LocalizeStringEvent _descriptionText;
        [SerializeField] private string _descriptionTextSuffix = "Summary";
        [SerializeField] private EncyclopediaRecipeView _recipeView;
        [SerializeField] private EncyclopediaTaskUI _taskUI;
        
        private RecipeInfo _recipeInfo;

        public RecipeInfo RecipeInfo => _recipeInfo;
        
        public override void SetUp(int index, IEncyclopediaPage data, IUIData uiData = null)
        {
            // Null for any non-recipe page, so RecipeInfo also reads null after such a setup.
            _recipeInfo = data as RecipeInfo;

            if (_recipeInfo)
            {
                var levelThemeAsset = GetCurrentLevelThemeAsset(_recipeInfo);
                // Recipe keys are built from this predefined name rather than an ID; the
                // description entry becomes the name followed by "_Summary".
                var predefinedPageData = TalviNex.Core.ContentDatabase.InventoryPredefinedRule.GetEssentialName(_recipeInfo.DataIdentifier);
                SetUpLeftPage(predefinedPageData, _recipeInfo, levelThemeAsset);
                SetUpRightPage(predefinedPageData, _recipeInfo, uiData);
            }

            // Called last so the action player starts after the task UI may have queued its stamp.
            base.SetUp(index, data, uiData);
        }

        private void SetUpLeftPage(string localizeTableKeyName, RecipeInfo info, ILevelThemeModelSchema levelThemeModelSchema)
        {
            _titleText.SetTable("Encyclopedia");
            _titleText.SetEntry(localizeTableKeyName + "_" + info.NameTextSuffix);
            _titleTextPanelImage.sprite = levelThemeModelSchema.ContentPage_NamePanelSprite;
            _themeIconImage.sprite = levelThemeModelSchema.IconSprite;

            _illustrationImage.sprite = info.PhotoImage;
            _illustrationImage.SetNativeSize();

            _recipeView.SetUp(info);
        }

        private void SetUpRightPage(string localizeTableKeyName, RecipeInfo info, IUIData data)
        {
            _descriptionText.SetTable("Encyclopedia");
            _descriptionText.SetEntry(localizeTableKeyName + "_" + _descriptionTextSuffix);

            _taskUI.SetUp(info, data);
        }
    }
}
