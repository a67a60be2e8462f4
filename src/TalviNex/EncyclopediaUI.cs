/*
 * Drives the encyclopedia screen, made of category tabs, one list view that shows the pages of the
 * current category, and a remote-page view with its prompts. Input moves go through MovePage or
 * MoveCategory into SetPage, which refreshes the tab indicators, binds the category's filtered
 * pages into the list view through SetCategory and BindPageData, then picks the page.
 * CurrentCategoryIndex and a per-category list of remembered page indices are the state these
 * methods share. Initialize, guarded to run once, must fill that list before Open or any move
 * indexes into it. Open reads an optional EncyclopediaUIData to decide focus, pausing and which
 * page to show, and Close undoes the pause.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Coffee.UIParticle;
using DG.Tweening;
using NaughtyAttributes;
using Opsive.Shared.Events;
using TalviNex.LevelTheme;
using TalviNex.UI.Core;
using TalviNex.UI.Core.UVMP.Components.Prompt;
using TalviNex.UI.Encyclopedia.Views;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalviNex
{
    public class EncyclopediaUI : MonoBehaviour, IUIController
    {
        /// <summary>
        /// Tab order must match the order of Encyclopedia.ContentData.Contents, because the new and
        /// updated indicators and SetLatestPage pair categories with tabs by position.
        /// </summary>
        [SerializeField] private List<EncyclopediaCategoryView> _categories = null;
        [SerializeField] private EncyclopediaListView _listView = null;
        [SerializeField] private NavigationAutoConfigure _categoryNavigationConfigure = null;

        [SerializeField] private RemotePage_PageUIView _remotePageView = null;
        [SerializeField] private InputPromptUIView _openRemotePagePromptView = null;
        [SerializeField] private InputPromptUIView _registerWishListPromptView = null;
        
        /// <summary>
        /// The three IDs below name boolean global variables: the first two hide pages of the
        /// matching level theme while false, and the third backs IsFeatureUnlocked.
        /// </summary>
        [Header("=== [임시 기능] ===")]
        [SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Boolean), Label("구름 계곡 해금")]
        private int _rainbowForestUnlockID = 0;
        [SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Boolean), Label("별바다 동굴 해금")]
        private int _starSeaCaveUnlockID = 0;
        [SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Boolean, true, true), Label("도감 기능 해금 여부")]
        private int _featureUnlockGlobalVariableID = 0;

        [SerializeField] private UnityEvent _onOpen = new UnityEvent();
        [SerializeField] private UnityEvent _onClose = new UnityEvent();
        [SerializeField] private UnityEvent _onMoveCategory = new UnityEvent();
        [SerializeField] private UnityEvent _onContentChanged = new UnityEvent();
        
        /// <summary>
        /// Remembered page index per tab, one zero per tab after SetUpCategory; SetPage writes it
        /// and category moves and forced opens read it back.
        /// </summary>
        private readonly List<int> _listViewIndices = new List<int>();
        private bool _isInitialized = false;
        /// <summary>
        /// When true, opening pauses the game and tabs are selected through the EventSystem; when
        /// false, tabs are selected directly and no pause happens.
        /// </summary>
        private bool _focusSelectable = false;
        private bool _forceVisibleAllPages = false;
        
        public bool IsOpened { get; private set; } = false;

        /// <summary>
        /// The events forward to the serialized UnityEvents, so listeners added in code and in the
        /// inspector fire from the same Invoke.
        /// </summary>
        public event UnityAction OnOpen
        {
            add { _onOpen.AddListener(value); }
            remove { _onOpen.RemoveListener(value); }
        }
        public event UnityAction OnClose
        {
            add { _onClose.AddListener(value); }
            remove { _onClose.RemoveListener(value); }
        }

        [field: SerializeField]
        public SequentialActionPlayer ActionPlayer { get; private set; }

        public bool IsFeatureUnlocked => GlobalVariable.Get<bool>(_featureUnlockGlobalVariableID);
        
        public int CurrentCategoryIndex { get; private set; }
        /// <summary>
        /// Falls back to 0 when the current category has no remembered entry, for example before
        /// Initialize has filled the list.
        /// </summary>
        public int CurrentPageIndex
        {
            get
            {
                if (CurrentCategoryIndex < 0 || CurrentCategoryIndex >= _listViewIndices.Count)
                    return 0;
                
                return _listViewIndices[CurrentCategoryIndex];
            }
        }

        #region Unity Events

        /// <summary>
        /// The debug refresh handler is registered here and removed in OnDestroy, so the global
        /// event never calls into a destroyed object.
        /// </summary>
        private void Awake()
        {
            Opsive.Shared.Events.EventHandler.RegisterEvent("Encyclopedia_DebugRefresh", DebugRefresh);
        }

        private void OnDestroy()
        {
            Opsive.Shared.Events.EventHandler.UnregisterEvent("Encyclopedia_DebugRefresh", DebugRefresh);
        }

        private void Start()
        {
            Initialize();
        }
        
        /// <summary>
        /// Internal so that other code can force setup before Start; the guard keeps a second call
        /// from appending another set of remembered indices.
        /// </summary>
        internal void Initialize()
        {
            if (_isInitialized)
                return;
            
            SetUpCategory();
            BindPageData(0);
            _isInitialized = true;
        }
        
        #endregion
        
        #region IUIController Methods

        /// <summary>
        /// A repeated Open while already open is ignored, so the pause below is taken at most once
        /// per Open and Close pair.
        /// </summary>
        void IUIController.Open(IUIData data)
        {
            if (IsOpened)
                return;
            
            _onOpen.Invoke();
            NotificationCenter.Verify<IAcquireMessageFormat>(NotificationPath.RegistrationMessage);
            NotificationCenter.Verify<INotificationArgument>(NotificationPath.LargeCenterMessage);
            
            _listView.UIData = data;

            bool openLatestPage = true;
            int categoryIndex = 0;
            int pageIndex = 0;

            // Without EncyclopediaUIData the screen takes focus, filters pages normally and opens
            // the latest page.
            if (data is EncyclopediaUIData encyclopediaUIData)
            {
                _focusSelectable = encyclopediaUIData.Focus;
                _forceVisibleAllPages = encyclopediaUIData.ForceVisibleAllPages;
                openLatestPage = encyclopediaUIData.OpenLatestPage;

                categoryIndex = encyclopediaUIData.CategoryIndex;
                pageIndex = encyclopediaUIData.PageIndex;
            }
            else
            {
                _focusSelectable = true;
                _forceVisibleAllPages = false;
            }

            if (_focusSelectable)
            {
                // Close resumes with the same type and name, and reads the same stored flag, so
                // each pause taken here is matched there.
                PauseController.Pause(PauseType.UI, new PauseResumeExecuteInfo(nameof(EncyclopediaUI)));
            }
            
            // The potion tab is shown only when at least one potion entry has been used;
            // navigation is then reconfigured after its visibility is settled.
            int validPageCount = Encyclopedia.GetEnumerableFromType(Encyclopedia.DataType.Potion)
                .Count(x => x.data.UseCount > 0);
            _categories.FirstOrDefault(x => x.CategoryType == Encyclopedia.DataType.Potion)
                ?.gameObject.SetActive(validPageCount > 0);
            _categoryNavigationConfigure.AutoConfigure();

            // In forced mode the requested indices and the latest-page option are ignored, and the
            // current tab reopens at its remembered page.
            if (_forceVisibleAllPages)
            {
                SetPage(CurrentCategoryIndex, _listViewIndices[CurrentCategoryIndex]);
            }
            else
            {
                if (openLatestPage)
                    SetLatestPage();
                else
                    SetPage(categoryIndex, pageIndex);
            }

            IsOpened = true;
        }

        void IUIController.Close()
        {
            if (!IsOpened)
                return;

            // The remote page is closed first, so it does not stay open over a closed
            // encyclopedia.
            if (_remotePageView.IsOpened)
                _remotePageView.Close(true);
            
            _onClose.Invoke();
            _listView.CleanIfAnimationInterrupted();

            if (_focusSelectable)
            {
                PauseController.Resume(PauseType.UI, new PauseResumeExecuteInfo(nameof(EncyclopediaUI)));
            }

            IsOpened = false;
        }

        void IUIController.Show()
        {
        }

        void IUIController.Hide()
        {
        }

        void IUIController.ReceiveExtraData(IUIData extraData)
        {
        }

        #endregion

        /// <summary>
        /// Refreshes only while open; a refresh event received while closed is dropped.
        /// </summary>
        private void DebugRefresh()
        {
            if (!IsOpened)
                return;
            
            _listView.RequestRefresh();
        }
        
        private void SetUpCategory()
        {
            _categories.ForEach(category => category.SetUp());
            // One zero per tab, so each category first opens at its first page.
            _listViewIndices.AddRange(Enumerable.Repeat(0, _categories.Count));
        }
        
        #region Move Data

        public void UnityEvent_OnMove(AxisEventData axis)
        {
            // When the action player reports a skip, the input is spent on it and nothing moves.
            if (ActionPlayer.Skip())
                return;
            
            switch (axis.moveDir)
            {
                // Left and right flip pages with the animation; up and down change category
                // without it.
                case MoveDirection.Left:
                    MovePage(-1, true);
                    break;
                case MoveDirection.Right:
                    MovePage( 1, true);
                    break;
                case MoveDirection.Up:
                    MoveCategory(-1);
                    break;
                case MoveDirection.Down:
                    MoveCategory( 1);
                    break;
            }
        }

        /// <summary>
        /// Starts from the current tab's remembered page. If an entry was updated last, it switches
        /// to that entry's category and page and clears the marker, so this happens once. A recipe
        /// page with zero uses, or a page index of -1 because the entry is missing from the bound
        /// list, falls back to category 0, page 0.
        /// </summary>
        private void SetLatestPage()
        {
            int category = CurrentCategoryIndex;
            int page = _listViewIndices[category];
            
            if (Encyclopedia.LastUpdatedInfo != null)
            {
                var lastInfo = Encyclopedia.LastUpdatedInfo;
                category = Array.FindIndex(Encyclopedia.ContentData.Contents, category => category.Pages.Contains(lastInfo));
                BindPageData(category);
                page = _listView.Items.IndexOf(lastInfo);
                
                Encyclopedia.LastUpdatedInfo = null;
            }

            // ElementAtOrDefault yields null for an out-of-range page, so the pattern fails and
            // the page index is kept.
            if (_listView.Items.ElementAtOrDefault(page) is ConsumableRecipeInfo recipeInfo && Encyclopedia.GetData(recipeInfo.DataIdentifier).UseCount == 0)
            {
                page = -1;
            }
            
            if (page < 0)
            {
                category = 0;
                page = 0;
            }
            
            SetPage(category, page);
        }
        
        /// <summary>
        /// With focus, the EventSystem selects the current tab and the other tabs are deselected.
        /// Without focus, every tab is deselected and the current one is selected directly. The
        /// remote page and its prompt appear only for non-potion tabs, and the wish-list prompt is
        /// hidden only for the default category type.
        /// </summary>
        public void SetCategory(int category)
        {
            BindPageData(category);
            // Reads CurrentCategoryIndex instead of the argument, because BindPageData changes it
            // only when a content category matches.
            var currentCategory = _categories[CurrentCategoryIndex];

            if (_focusSelectable)
            {
                _categories.ForEach(x =>
                {
                    if (currentCategory.gameObject != x.gameObject)
                    {
                        x.Deselect();
                    }
                });
                EventSystem.current.SetSelectedGameObject(currentCategory.gameObject);
            }
            else
            {
                _categories.ForEach(x => x.Deselect());
                currentCategory.Select();
            }
            
            bool storeLinkVisible = CanOpenRemotePage();
            _remotePageView.gameObject.SetActive(storeLinkVisible);
            _openRemotePagePromptView.gameObject.SetActive(storeLinkVisible);
            
            bool wishListRegistrationVisible = CanRegisterCategory(CurrentCategoryIndex);
            _registerWishListPromptView.gameObject.SetActive(wishListRegistrationVisible);
        }

        /// <summary>
        /// Indicators are recomputed before the category is bound, and content-changed fires even
        /// when the same-page check then returns early. The stored index is whatever the list view
        /// reports after SetIndex.
        /// </summary>
        public void SetPage(int category, int page, bool playFlipAnimation = false, bool ignoreSamePage = false)
        {
            if (!_forceVisibleAllPages)
                UpdateCategoriesNewIndicator();
            
            SetCategory(category);
            _onContentChanged.Invoke();

            if (ignoreSamePage && page == _listView.SelectedIndex)
                return;
            
            _listView.SetIndex(page, playFlipAnimation);
            _listViewIndices[category] = _listView.SelectedIndex;
        }

        /// <summary>
        /// Moves relative to the selected page without wrapping: with five items at index 4, a step
        /// of +1 gives 5, which is past the end, so the move is ignored.
        /// </summary>
        public void MovePage(int page, bool playFlipAnimation = false)
        {
            int index = _listView.SelectedIndex + page;

            if (index < 0 || index > _listView.Items.Count - 1)
                return;
            
            SetPage(CurrentCategoryIndex, index, playFlipAnimation);
        }

        public void MoveCategory(int category)
        {
            int index = CurrentCategoryIndex + category;
            // Wraps over the number of active tabs: with three active, -1 from tab 0 gives
            // Mathf.Repeat(-1, 3) = 2, and +1 from tab 2 gives 0.
            index = (int)Mathf.Repeat(index, _categories.Count(x => x.isActiveAndEnabled));
            SetPage(index, _listViewIndices[index]);

            _onMoveCategory.Invoke();
        }

        public bool CanOpenRemotePage()
        {
            return _categories[CurrentCategoryIndex].CategoryType != Encyclopedia.DataType.Potion;
        }

        private bool CanRegisterCategory(int currentCategoryIndex)
        {
            // Only a category whose type is the enum's default value rejects registration.
            return _categories[currentCategoryIndex].CategoryType switch
            {
                default(Encyclopedia.DataType) => false,
                _ => true
            };
        }

        /// <summary>
        /// Finds the content category whose type matches the tab. Non-potion pages are filtered by
        /// theme unlock, and potion pages are kept only when used at least once, with a missing
        /// entry counting as zero. With no match nothing is bound and the current category is
        /// unchanged.
        /// </summary>
        private void BindPageData(int categoryIndex)
        {
            if (Encyclopedia.ContentData.Contents.TryFind(
                x => x.DataType.Equals(_categories[categoryIndex].CategoryType), out var contentData))
            {
                IEncyclopediaPage[] page = null;

                if (contentData.DataType != Encyclopedia.DataType.Potion)
                {
                    page = QueryCategoryPages(contentData).ToArray();
                }
                else
                {
                    var recipePages = contentData.Pages.OfType<EncyclopediaInfo>()
                        .Where(x => (Encyclopedia.GetData(x.DataIdentifier)?.UseCount ?? 0) > 0)
                        .ToArray();

                    page = recipePages;
                }
                
                _listView.Bind(page);
                CurrentCategoryIndex = categoryIndex;
            }
        }

        /// <summary>
        /// Lazily yields the pages that pass the filters. It logs and skips objects that are not
        /// EncyclopediaInfo, and skips the two gated themes while their global variable is false.
        /// </summary>
        private IEnumerable<IEncyclopediaPage> QueryCategoryPages(EncyclopediaContentData.Category categoryData)
        {
            foreach (var pageObject in categoryData.Pages)
            {
                if (pageObject is not EncyclopediaInfo pageData)
                {
                    Debug.LogError($"[{nameof(EncyclopediaUI)}] {pageObject}는 {nameof(EncyclopediaInfo)}가 아닙니다.");
                    continue;
                }

                switch (pageData.LevelThemeType)
                {
                    case LevelThemeType.RainbowForest:
                        if (!GlobalVariable.Get<bool>(_rainbowForestUnlockID))
                            continue;
                        break;
                    case LevelThemeType.StarSeaCave:
                        if (!GlobalVariable.Get<bool>(_starSeaCaveUnlockID))
                            continue;
                        break;
                    default:
                        break;
                }
                
                yield return pageData;
            }
        }
        
        /// <summary>
        /// A page counts only if its use count is -1 or positive; a missing entry makes every
        /// comparison false. Example: a category holding one page at Unlock and another that is
        /// updated shows only the new indicator, because the update indicator requires that no new
        /// page exists.
        /// </summary>
        private void UpdateCategoriesNewIndicator()
        {
            bool NewUnlockedPageSelector(UnityEngine.Object obj)
            {
                if (obj is EncyclopediaInfo data)
                {
                    var encyclopediaData = Encyclopedia.GetData(data.DataIdentifier);
                    if (encyclopediaData?.UseCount == -1 || encyclopediaData?.UseCount > 0)
                        return encyclopediaData?.UnlockLevel == Encyclopedia.UnlockLevel.Unlock;
                }
                return false;
            }
            
            bool UpdatedPageSelector(UnityEngine.Object obj)
            {
                if (obj is EncyclopediaInfo data)
                {
                    var encyclopediaData = Encyclopedia.GetData(data.DataIdentifier);
                    if (encyclopediaData?.UseCount == -1 || encyclopediaData?.UseCount > 0)
                        return encyclopediaData?.IsUpdated ?? false;
                }
                return false;
            }
            
            int index = 0;
            foreach (var contentData in Encyclopedia.ContentData.Contents)
            {
                bool existNewPage = contentData.Pages.Count(NewUnlockedPageSelector) > 0;
                _categories[index].SetNewIndicatorVisibility(existNewPage);
                _categories[index].SetUpdateIndicatorVisibility(!existNewPage && contentData.Pages.Count(UpdatedPageSelector) > 0);

                index++;
            }
        }
        
        #endregion
    }

    /// <summary>
    /// Open uses OpenLatestPage ahead of CategoryIndex and PageIndex, and ForceVisibleAllPages
    /// overrides all three. A default-constructed value has Focus false, unlike the constructor's
    /// default of true.
    /// </summary>
    public readonly struct EncyclopediaUIData : IUIData
    {
        public readonly bool Focus;
        public readonly bool ForceVisibleAllPages;
        public readonly bool OpenLatestPage;
        public readonly int CategoryIndex;
        public readonly int PageIndex;

        /// <summary>
        /// 도감 UI 데이터
        /// </summary>
        /// <param name="focus">상점 UI 오픈 시 도감의 조작을 가져오는 지에 대한 여부</param>
        /// <param name="forceVisibleAllPages">모든 포션을 노출할 지에 대한 여부 (당첨 보상도록감 전용)</param>
        /// <param name="openLatestPage">최신 상태의 포션을 강조해서 연출할 지에 대한 여부</param>
        /// <param name="categoryIndex">인덱스 설정 시 최신 페이지 강조가 비활성화되며 입력한 카테고리의 페이지 인덱스에서 초기화됨</param>
        /// <param name="pageIndex">인덱스 설정 시 최신 페이지 강조가 비활성화되며 입력한 카테고리의 페이지 인덱스에서 초기화됨</param>
        public EncyclopediaUIData(bool focus = true, bool forceVisibleAllPages = false, bool openLatestPage = true, int categoryIndex = 0, int pageIndex = 0)
        {
            Focus = focus;
            ForceVisibleAllPages = forceVisibleAllPages;
            OpenLatestPage = openLatestPage;
            CategoryIndex = categoryIndex;
            PageIndex = pageIndex;
        }
    }
}
