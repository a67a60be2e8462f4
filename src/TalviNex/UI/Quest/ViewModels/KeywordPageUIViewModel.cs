/*
 * Serves the keyword category page of the quest screen. A boolean global variable decides whether
 * the page is unlocked, and keyword metadata decides whether it is dirty. Showing and hiding the
 * page are forwarded to the nested note keyword view model.
 */
using GameplayIngredients;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.UI.Quest.ViewModels
{
    public class KeywordPageUIViewModel : ConsolidateQuestPageUIViewModel
    {
        [SerializeField, Label("키워드 타이틀")]
        private LocalizedString _titleText;

        [SerializeField, GlobalVariableSelector(allowType: GlobalVariableData.Type.Boolean)]
        [Label("키워드 기능 해금 여부")]
        private int _featureUnlockGlobalVariableID;

        [SerializeField]
        private NoteKeywordUIViewModel _noteKeywordViewModel;

        /// <summary>
        /// The page stays locked until the boolean global variable chosen in the inspector is true.
        /// </summary>
        public override bool IsUnlocked => GlobalVariable.Get<bool>(_featureUnlockGlobalVariableID);
        public override bool IsDirty => IsAnyContentDirty();
        public override LocalizedString TitleText => _titleText;

        public override CategoryPageType Page => CategoryPageType.Keyword;

        protected override void BindViews()
        {
        }

        protected override void UnbindViews()
        {
        }

        /// <summary>
        /// listItemID is ignored; only withoutNotify is passed on.
        /// </summary>
        protected override void View_OnShow(string listItemID = null, bool withoutNotify = false)
        {
            _noteKeywordViewModel.OnShow(withoutNotify);
        }

        protected override void View_OnHide()
        {
            _noteKeywordViewModel.OnHide();
        }

        /// <summary>
        /// Returns true at the first General keyword whose metadata is updated or not yet read, so
        /// scanning stops early. An empty keyword list means not dirty.
        /// </summary>
        private bool IsAnyContentDirty()
        {
            var manager = Manager.Get<KeywordManager>();
            foreach (var data in manager.GetKeywordDataList(KeywordCategory.General, true))
            {
                var meta = manager.GetKeywordMetadata(data.Id);
                if (meta.Updated || !meta.ReadCheck)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
