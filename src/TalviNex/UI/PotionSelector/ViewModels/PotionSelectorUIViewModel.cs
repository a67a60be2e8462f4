/*
 * Drives the potion selector HUD. At startup it groups top-level potion definitions from a
 * filtering category into one bucket per level theme asset loaded from Resources, sorts each
 * bucket by the slot category order, and creates one slot model per view slot. Opening the HUD
 * picks the first theme usable in the current scene. Every theme change clears the view and slot
 * models, and UpdateContent then refills them from the inventory and draws them; inventory changes
 * and throwable-permission changes also rerun UpdateContent for the selected theme. Navigation
 * moves the slot cursor or cycles through unlocked themes, and submit checks the slot, equips the
 * item through the quick slot controller, closes the HUD and has the holding controller use it. A
 * static tutorial mode, shared by every instance, pins the first theme, blocks navigation and
 * allows only one potion.
 */
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.UI.Inventory;
using Opsive.UltimateInventorySystem.UI.Panels;
using Opsive.UltimateInventorySystem.UI.Views.Inventories;
using Opsive.UltimateInventorySystem.UI.Views.Inventories.Panels;
using TalviNex.UI.PotionSelector.Models;
using TalviNex.UI.PotionSelector.Views;
using TalviNex.Input;
using TalviNex.LevelTheme;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.UI.Panels.Displayers;
using Opsive.Shared.Utility;
using Opsive.Shared.Events;
using TalviNex.UI.Core.UVMP;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.Localization;
using TalviNex.Core.PotionUsage;

namespace TalviNex.UI.PotionSelector.ViewModels
{
    /// <summary>
    /// 포션 선택 HUD의 UIViewModel.
    /// View 를 대상으로 바인딩과 실제 로직 처리를 책임진다.
    /// </summary>
    public class PotionSelectorUIViewModel : UIViewModel<PotionSelectorUIView>
    {
        /// <summary>
        /// 레벨테마에 등록된 포션들을 나타내는 모델 클래스.
        /// </summary>
        private class LevelThemePotionInfo
        {
            public LevelThemeAsset LevelThemeAsset;
            /// <summary>
            /// Falls back to AllLayers when the asset reference is missing or destroyed. Infos
            /// built by InitializeLevelThemePotionInfos always start from a non-null asset.
            /// </summary>
            public LevelThemeType ThemeType
            {
                get
                {
                    if (LevelThemeAsset)
                    {
                        return LevelThemeAsset.ThemeType;
                    }

                    return LevelThemeType.AllLayers;
                }
            }
            /// <summary>
            /// Top-level potion definitions of this theme, filled during initialization and then
            /// put in slot order. Their child definitions are not listed here; each slot model
            /// counts them instead.
            /// </summary>
            public List<ItemDefinition> PotionDefinitions = new List<ItemDefinition>();

            public LevelThemePotionInfo(LevelThemeAsset source)
            {
                this.LevelThemeAsset = source;
            }

            /// <summary>
            /// A theme counts as unlocked as soon as any one of its potions is unlocked in the
            /// encyclopedia, looked up by asset name. A theme with no potions is never unlocked, so
            /// it can never be selected.
            /// </summary>
            public bool IsUnlocked()
            {
                foreach (var potionDefinition in PotionDefinitions)
                {
                    if (TalviNex.Encyclopedia.IsUnlocked(potionDefinition.name))
                    {
                        return true;
                    }
                }

                return false;
            }
            /// <summary>
            /// True only when the theme is unlocked and at least one of its potions is allowed in
            /// the given scene. The allowed potion need not be the unlocked one.
            /// </summary>
            public bool IsAvailable(string currentSceneName)
            {
                if (!IsUnlocked())
                {
                    return false;
                }

                foreach (var potionDefinition in PotionDefinitions)
                {
                    if (PotionUsageRestrictionManager.IsAvailable(currentSceneName, potionDefinition))
                    {
                        return true;
                    }
                }

                return false;
            }

            public void AddPotionDefinition(ItemDefinition potionDefinition)
            {
                PotionDefinitions.Add(potionDefinition);
            }

            /// <summary>
            /// Orders potions by the index of the first category in the array that inherently
            /// contains them. For example, with categories [HP, MP] an MP potion (1) goes after an
            /// HP potion (0), and a potion in neither gets -1 and sorts before both. List.Sort is
            /// not stable, so potions with equal indices may come out in any order.
            /// </summary>
            public void SortPotionDefinitionByCategory(ItemCategory[] categories)
            {
                PotionDefinitions.Sort((lhs, rhs) =>
                {
                    int findCategoryIndex(ItemDefinition definition)
                    {
                        return Array.FindIndex(categories, category => category.InherentlyContains(definition));
                    }

                    return findCategoryIndex(lhs).CompareTo(findCategoryIndex(rhs));
                });
            }
        }

        /// <summary>
        /// 선택된 레벨테마 슬롯 인덱스.
        /// </summary>
        [SerializeField, ReadOnly]
        private int _selectedThemeIndex;
        /// <summary>
        /// Assigning goes through SetSelectedThemeIndex, so the value is wrapped into range,
        /// ignored for locked themes, forced to 0 in tutorial mode, and the view is cleared and
        /// redrawn.
        /// </summary>
        public int SelectedThemeIndex
        {
            get => _selectedThemeIndex;
            set => SetSelectedThemeIndex(value);
        }

        /// <summary>
        /// 슬롯에 등록된 포션 정보. 레벨테마와는 별개로 들고 있는다.
        /// </summary>
        [SerializeField, ReadOnly]
        private PotionSelectorSlotModel[] _slotPotionInfos;

        /// <summary>
        /// 데이터를 캐시해두는 레벨테마에 등록된 포션 정보.
        /// </summary>
        private List<LevelThemePotionInfo> _cachedLevelThemePotionInfos;

        /// <summary>
        /// 소지품, 그외 대상 목록을 HUD 에 표시하기 위해 연결할 뷰 컨트롤러.
        /// </summary>
        [SerializeField, FormerlySerializedAs("_controller")]
        private QuickSlotController _legacyQuickSlotController;

        /// <summary>
        /// 들고 있는 아이템을 사용하기 위한 컨트롤러.
        /// </summary>
        [SerializeField, FormerlySerializedAs("_holdingItemController")]
        private HoldingItemInputController _holdingItemInputController;

        /// <summary>
        /// 참조할 스테이지 테마 산하의 포션들을 모두 가진 아이템 카테고리.
        /// </summary>
        [SerializeField]
        private ItemCategory _filteringItemCategory;

        /// <summary>
        /// UI에 표시할 포션 아이템 카테고리(HP < MP < 스태미나 < 전부)에 따라 정렬된 카테고리.
        /// </summary>
        [SerializeField]
        private ItemCategory[] _itemCategoriesSlotOrder;

        /// <summary>
        /// 투척 아이템 참조.
        /// </summary>
        [SerializeField]
        private ItemCategory _throwableItemCategory;

        /// <summary>
        /// 아이템이 잠겨있을 때 알리는 메시지.
        /// </summary>
        [SerializeField, Label("해금되지 않음 알림")]
        private LocalizedString _notUnlockedMessage;

        /// <summary>
        /// 아이템은 잠기지 않았으나 현재 상황에서 사용할 수 없는 아이템을 사용하려 했을 때 알리는 메시지.
        /// </summary>
        [SerializeField, Label("사용 불가 알림")]
        private LocalizedString _notAvailableMessage;

        /// <summary>
        /// 아이템의 수가 0일떄 알리는 메시지.
        /// </summary>
        [SerializeField, Label("수량 없음 알림")]
        private LocalizedString _noStockMessage;

        /// <summary>
        /// 아이템을 장착할 수 없을 때 알리는 메시지.
        /// </summary>
        [SerializeField, Label("사용 불가 알림")]
        private LocalizedString _cannotEquipMessage;

        /// <summary>
        /// 해금된 레벨 테마의 갯수.
        /// </summary>
        private int _unlockedLevelThemeCount;




        /// <summary>
        /// Raised by View_Navigate only when a horizontal move actually changed the view's selected
        /// slot.
        /// </summary>
        [Header("이벤트")]
        [SerializeField, Label("슬롯 커서가 이동했을 때")]
        private UnityEvent _onSlotIndexChanged;

        /// <summary>
        /// Raised only when a vertical move ends on a different theme index than before.
        /// </summary>
        [SerializeField, Label("테마를 변경했을 때")]
        private UnityEvent _onThemeIndexChanged;



        protected override void OnValidate()
        {
            base.OnValidate();
        }

        /// <summary>
        /// Order matters here. The theme buckets must exist before SelectedThemeIndex is set at the
        /// end. The shared static tutorial state is reset so this instance starts outside tutorial
        /// mode.
        /// </summary>
        protected override void Awake()
        {
            // The canvas is switched on here, then the HUD is hidden below by closing the view
            // without animation.
            if(TryGetComponent(out Canvas canvas))
            {
                canvas.enabled = true;
            }

            base.Awake();

            InitializeLevelThemePotionInfos();

            UnloadTutorialData();


            // The slot array is sized once from the view; UpdateContent fills at most this many
            // potions per theme and ignores the rest. Every slot has its model, so the slots a theme
            // with fewer potions leaves empty are drawn (and skipped by the tutorial) as empty.
            _slotPotionInfos = Enumerable.Range(0, _view.SlotCount).Select(_ => new PotionSelectorSlotModel()).ToArray();
            _view.Close(skipAnimation: true);

            // Selects theme 0 through SetSelectedThemeIndex, which fills the slots only if that
            // theme is unlocked. Otherwise _selectedThemeIndex keeps its previous value and the
            // slots stay cleared.
            SelectedThemeIndex = 0;
        }

        /// <summary>
        /// Input, pause, the named close event, inventory updates and throwable-permission changes
        /// are all subscribed here and removed in UnbindViews, so the two lists must stay matched.
        /// </summary>
        protected override void BindViews()
        {
            RegisterExternalEvents();

            _view.NavigatePerformed += View_Navigate;
            _view.SubmitPerformed += View_Submit;
            _view.ClosePerformed += View_Close;
        }
        protected override void UnbindViews()
        {
            UnregisterExternalEvents();

            _view.NavigatePerformed -= View_Navigate;
            _view.SubmitPerformed -= View_Submit;
            _view.ClosePerformed -= View_Close;
        }

        private void RegisterExternalEvents()
        {
            PlayerInputController.OpenPotionSelectorPerformed += Open;
            PauseController.OnInputPause += Close;
            // The close request arrives as a string-named global event, so the same string must be
            // used when unregistering.
            Opsive.Shared.Events.EventHandler.RegisterEvent("PotionSelectorHUDClose", Close);

            // UpdateContent runs on every inventory change even while the HUD is closed.
            _legacyQuickSlotController.Inventory.OnInventoryUpdated += UpdateContent;
            _holdingItemInputController.AllowEquipThrowableItemStateChanged += UpdateContent;
        }
        private void UnregisterExternalEvents()
        {
            PlayerInputController.OpenPotionSelectorPerformed -= Open;
            PauseController.OnInputPause -= Close;
            Opsive.Shared.Events.EventHandler.UnregisterEvent("PotionSelectorHUDClose", Close);

            _legacyQuickSlotController.Inventory.OnInventoryUpdated -= UpdateContent;
            _holdingItemInputController.AllowEquipThrowableItemStateChanged -= UpdateContent;
        }

        /// <summary>
        /// 레벨테마별로 가진 포션 정보를 초기화한다.
        /// </summary>
        private void InitializeLevelThemePotionInfos()
        {
            // Besides the two special values, a type must appear in LevelThemeTypeExtension.VALUES
            // to be used as a bucket key.
            static bool IsValidLevelThemeType(LevelThemeType levelThemeType)
            {
                switch (levelThemeType)
                {
                    case LevelThemeType.Unknown:
                    case LevelThemeType.AllLayers:
                        // 이 둘은 나중에 레벨 적용 테마 검사에서 사용하는 특수한 값이므로 사용할 수 없다.
                        return false;
                }

                int index = Array.IndexOf(LevelThemeTypeExtension.VALUES, levelThemeType);
                return index != -1;
            }



            // GetAllChildrenElements fills the pooled array and returns how many entries are
            // valid. Only the first count entries are read, and the array goes back to the pool at
            // the end.
            var items = GenericObjectPool.Get<ItemDefinition[]>();
            int count = _filteringItemCategory.GetAllChildrenElements(ref items, false);
            _cachedLevelThemePotionInfos = new List<LevelThemePotionInfo>();

            // Assets are ordered by theme type, so bucket index order follows enum order. A null
            // asset sorts as Unknown and is dropped below.
            var levelThemes = Resources.LoadAll<LevelThemeAsset>("LevelThemes")
                .OrderBy(asset => asset ? asset.ThemeType : LevelThemeType.Unknown);
            var themeTypeIndexMap = new Dictionary<LevelThemeType, int>();
            foreach (var levelTheme in levelThemes)
            {
                if (levelTheme && IsValidLevelThemeType(levelTheme.ThemeType))
                {
                    // Maps a theme type to its bucket index. If two assets share a type, the later
                    // one wins the map entry and receives every potion of that type. The earlier
                    // one stays in the list with no potions, so it is never unlocked.
                    themeTypeIndexMap[levelTheme.ThemeType] = _cachedLevelThemePotionInfos.Count;
                    _cachedLevelThemePotionInfos.Add(new LevelThemePotionInfo(levelTheme));

                }
            }

            for (int i = 0; i < count; i++)
            {
                var itemDefinition = items[i];

                // Only top-level definitions become slots. Child definitions are counted into
                // their parent's slot by PotionSelectorSlotModel.
                if (itemDefinition.Parent != null)
                {
                    continue;
                }

                // Potions whose LevelTheme attribute is missing, Unknown, AllLayers or not in
                // VALUES are left out of every theme.
                if (!itemDefinition.TryGetAttributeValue("LevelTheme", out LevelThemeType levelType, true)
                    || !IsValidLevelThemeType(levelType))
                {
                    continue;
                }

                int levelIndex = themeTypeIndexMap[levelType];
                _cachedLevelThemePotionInfos[levelIndex].AddPotionDefinition(itemDefinition);
            }

            // Sorting here fixes the slot order once, and UpdateContent assigns potions to slots
            // in this order.
            foreach(var potionInfo in _cachedLevelThemePotionInfos)
            {
                potionInfo.SortPotionDefinitionByCategory(_itemCategoriesSlotOrder);
            }

            GenericObjectPool.Return(items);
        }

        /// <summary>
        /// 슬롯에 보여줄 '컨텐츠'(아이템, 수량, 잠금여부) 업데이트.
        /// </summary>
        private void UpdateContent()
        {
            // If the selected theme is locked, nothing is loaded or drawn.
            var levelThemePotionInfo = _cachedLevelThemePotionInfos[SelectedThemeIndex];
            var levelThemeAsset = levelThemePotionInfo.LevelThemeAsset;
            if (!levelThemePotionInfo.IsUnlocked())
            {
                return;
            }

            string currentScneneName = gameObject.scene.name;
            var slotInfo = default(PotionSelectorSlotModel);
            int usedSlotCount = 0;
            bool icon_available = false;
            foreach (var potionDefinition in levelThemePotionInfo.PotionDefinitions)
            {
                // Slots are filled in sorted order up to the slot count, and a null entry is
                // replaced with a new model. For example, 5 potions and 4 slots fill slots 0-3 and
                // drop the fifth.
                slotInfo = _slotPotionInfos[usedSlotCount] ?? (_slotPotionInfos[usedSlotCount] = new PotionSelectorSlotModel());
                slotInfo.LoadInfo(potionDefinition, _legacyQuickSlotController.Inventory, currentScneneName);
                // IsThrowable is set here because LoadInfo does not set it.
                slotInfo.IsThrowable = _throwableItemCategory.InherentlyContains(potionDefinition);
                // The theme icon is marked usable when at least one loaded potion is available in
                // this scene, regardless of stock or throwable permission.
                icon_available |= slotInfo.IsAvailable;

                usedSlotCount++;
                if (usedSlotCount >= _slotPotionInfos.Length)
                {
                    break;
                }
            }

            _view.ThemeIcon = levelThemeAsset.PotionSelectorIconSprite;
            
            // In tutorial mode the tutorial routine draws the slots and marks the theme available
            // itself, so SetThemeAvailable below is not reached.
            if(_tutorialMode)
            {
                UpdateContentForTutorial();
            }
            else
            {
                usedSlotCount = 0;
                // Every slot is drawn, including those past the theme's potions, which hold
                // cleared models with a null definition.
                while (usedSlotCount < _slotPotionInfos.Length)
                {
                    slotInfo = _slotPotionInfos[usedSlotCount];
                    bool slotAvailable = slotInfo.IsAvailable;

                    // A throwable slot is drawn as usable only while the holding controller allows
                    // equipping throwables. That flag's change event reruns this method.
                    if (slotInfo.IsThrowable)
                    {
                        slotAvailable &= _holdingItemInputController.AllowEquipThrowableItem;
                    }

                    _view.SetItemSlotContentByIndex(usedSlotCount, slotInfo.PotionDefinition, slotInfo.Amount, slotInfo.IsUnlocked, slotAvailable);
                    usedSlotCount++;
                }

            _view.SetThemeAvailable(icon_available);
            }
        }

        /// <summary>
        /// 기존에 캐싱되어있던 슬롯 정보를 비운다.
        /// </summary>
        private void ClearData()
        {
            // Models are cleared in place rather than replaced, so the array keeps its size. Null
            // entries are skipped.
            foreach (var slotInfo in _slotPotionInfos)
            {
                slotInfo?.Clear();
            }
        }

        /// <summary>
        /// 지정한 레벨테마에 등록된 포션(타입) 슬롯을 연다. 해금되지 않았다면 아무런 아이콘도 표시하지 않고 그대로 있는다.
        /// </summary>
        public void Open()
        {
            // Opening an already open HUD does nothing, so the theme selection is not reset while
            // it is shown.
            if (_view.IsOpened)
            {
                return;
            }

            _view.Open();

            // The unlocked-theme count is recomputed on each open. It gates the theme arrows and
            // vertical navigation until the next open.
            _unlockedLevelThemeCount = 0;
            foreach(var potionInfo in _cachedLevelThemePotionInfos)
            {
                if(potionInfo.IsUnlocked())
                {
                    _unlockedLevelThemeCount += 1;
                }
            }
            _view.SetThemeArrowVisible(_unlockedLevelThemeCount > 1);
            // Prefers the first theme, in enum order, that has a potion usable in this scene. If
            // none qualifies, the current index is applied again, which clears and redraws the
            // slots.
            if(TryGetCurrentLevelThemeIndex(out int levelThemeIndex))
            {
                SetSelectedThemeIndex(levelThemeIndex);
                return;
            }
            
            SetSelectedThemeIndex(SelectedThemeIndex);
        }
        public void Close()
        {
            if(!_view.IsOpened)
            {
                return;
            }

            // Closing also ends tutorial mode, and because the tutorial fields are static this
            // affects every instance.
            _view.Close(skipAnimation: false);

            UnloadTutorialData();
        }

        private bool TryGetCurrentLevelThemeIndex(out int levelThemeIndex)
        {
            string currentScneneName = gameObject.scene.name;
            // On failure the out value is left equal to the theme count, so callers must check the
            // return value before using it.
            for (levelThemeIndex = 0; levelThemeIndex < _cachedLevelThemePotionInfos.Count; levelThemeIndex++)
            {
                if (_cachedLevelThemePotionInfos[levelThemeIndex].IsAvailable(currentScneneName))
                {
                    return true;
                }
            }
            return false;
        }

        private void SetSelectedThemeIndex(int index)
        {
            // The view and every slot model are cleared before the index is checked. An invalid or
            // locked target therefore leaves the HUD blank while _selectedThemeIndex keeps its old
            // value.
            _view.ClearContent();


            ClearData();



            if(_tutorialMode)
            {
                // 강제로 0 처리, 즉 첫 번째 테마
                index = 0;
            }

            // 아직 존재하지 않은 테마에 대한 예외처리
            int themeCount = _cachedLevelThemePotionInfos.Count;
            // With no theme buckets the method stops here, before the modulo below would divide by
            // zero.
            if (themeCount == 0)
            {
                return;
            }


            // 인덱스 최적화
            index = (int)Mathf.Repeat(t: index % themeCount, length: themeCount);

            // The wrap above maps any integer into [0, themeCount). For example, with 3 themes, -1
            // % 3 = -1 and Mathf.Repeat(-1, 3) = 2, while 4 gives 1.
            if (!_cachedLevelThemePotionInfos[index].IsUnlocked())
            {
                return;
            }

            // Writes the backing field directly, because going through the property here would
            // recurse.
            _selectedThemeIndex = index;

            UpdateContent();
        }

        private void SeekLevelTheme(int direction)
        {
            if (direction == 0 || (_cachedLevelThemePotionInfos.Count == 0))
            {
                _view.ClearContent();
                return;
            }
            // Only the sign is kept, so each call moves one theme at a time.
            direction = Math.Sign(direction);
            int index = SelectedThemeIndex;
            int themeCount = _cachedLevelThemePotionInfos.Count;

            // Steps through the themes with wrap-around until it finds an unlocked one or arrives
            // back at the current index. For example, with 3 themes, theme 1 locked, current 0 and
            // direction +1, it visits 1 and then stops at 2.
            do
            {
                index = (int)(Mathf.Repeat(t: (index + direction) % themeCount, length: themeCount));
            }
            while (!_cachedLevelThemePotionInfos[index].IsUnlocked() && SelectedThemeIndex != index);


            // If the loop came back to the start, the same index is set again, which still clears
            // and redraws the slots.
            SelectedThemeIndex = index;
        }

        /// <summary>
        /// Navigate 이벤트 수신 시, 슬롯 간 이동 처리.
        /// 가로(슬롯): 슬롯 커서 이동
        /// 세로(테마): 해금된 테마가 둘 이상이면 테마 변경
        /// </summary>
        private void View_Navigate(Vector2Int direction)
        {
            if (_tutorialMode)
            {
                // 슬롯 선택 못함
                return;
            }

            // Horizontal input wins, so a diagonal move only moves the slot cursor. The slot event
            // fires only if the view's index actually changed after the assignment.
            if (direction.x != 0)
            {
                int initialSlotIndex = _view.SelectedSlotIndex;
                _view.SelectedSlotIndex += direction.x;

                if (initialSlotIndex != _view.SelectedSlotIndex)
                {
                    _onSlotIndexChanged?.Invoke();
                }
            }
            else if (_unlockedLevelThemeCount > 1 && direction.y != 0)
            {
                // Holds a theme index, compared after seeking to decide whether the theme event
                // fires.
                int previousSlot = SelectedThemeIndex;
                SeekLevelTheme(direction.y);

                if (previousSlot != SelectedThemeIndex)
                {
                    _onThemeIndexChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// Submit 이벤트 수신 시, 선택된 포션 사용전 확인.
        /// </summary>
        private void View_Submit()
        {
            // The slot comes from the view's cursor, so the view's slot index must stay within the
            // slot model array.
            var slotInfo = _slotPotionInfos[_view.SelectedSlotIndex];
            // Empty slots are ignored without a message.
            if (!slotInfo.PotionDefinition)
            {
                return;
            }

            if(!EnsureSlotCanUse(slotInfo))
            {
                return;
            }

            var inventory = _legacyQuickSlotController.Inventory;
            var useDefinition = slotInfo.PotionDefinition;

            // When the parent has child variants, the first child in list order with stock is
            // used. If none has stock, the Amount check has already shown the parent itself has
            // stock, so the parent is used.
            if (slotInfo.ChildPotionDefinitions.Count > 0)
            {
                foreach (var childPotionDefinition in slotInfo.ChildPotionDefinitions)
                {
                    int count = inventory.GetItemCount(childPotionDefinition);

                    if (count > 0)
                    {
                        useDefinition = childPotionDefinition;
                        break;
                    }
                }
            }

            // A failed equip shows the cannot-equip message and keeps the HUD open.
            if (!_legacyQuickSlotController.EquipDesignatedItem(useDefinition))
            {
                NotifySystemMessage(_cannotEquipMessage);
                return;
            }

            // The HUD closes before the holding controller takes and uses the item.
            Close();

            var itemInfo = inventory.GetItemInfo(useDefinition, false).Value;
            _holdingItemInputController.HoldItem(itemInfo);
            _holdingItemInputController.PerformAction();
        }

        private bool EnsureSlotCanUse(PotionSelectorSlotModel slotInfo)
        {
            // Tutorial mode replaces every check below with a single ID match against the tutorial
            // potion.
            if(_tutorialMode)
            {
                return EnsureSlotIsCanUseForTutorial(slotInfo);
            }

            // Checks run in a fixed order and only the first failure is reported: locked, then not
            // usable in this scene, then no stock, then throwable equipping not allowed.
            if (!slotInfo.IsUnlocked)
            {
                NotifySystemMessage(_notUnlockedMessage);
                return false;
            }
            if(!slotInfo.IsAvailable)
            {
                NotifySystemMessage(_notAvailableMessage);
                return false;
            }
            if (slotInfo.Amount <= 0)
            {
                NotifySystemMessage(_noStockMessage);
                return false;
            }
            if (slotInfo.IsThrowable)
            {
                if(!_holdingItemInputController.AllowEquipThrowableItem)
                {
                    NotifySystemMessage(_cannotEquipMessage);
                    return false;
                }
            }

            return true;
        }

        private void NotifySystemMessage(LocalizedString messageString)
        {
            // The localized text is resolved at call time and posted as a low-priority system
            // message.
            NotificationCenter.Notify(
                NotificationPath.SystemMessage, Priority.Low,
                new SystemMessageFormat(messageString.GetLocalizedString()));
        }


        /// <summary>
        /// Close 이벤트 수신 시, HUD 를 닫는다.
        /// </summary>
        private void View_Close()
        {
            Close();
        }







        /// <summary>
        /// Tutorial state is static, so starting or finishing a tutorial affects every selector
        /// instance, and Awake or Close on any instance resets it.
        /// </summary>
        private static bool _tutorialMode;
        private static ItemDefinition _tutorialPotion;

        private static void SetupTutorialMode(ItemDefinition tutorialPotion)
        {
            _tutorialMode = true;
            _tutorialPotion = tutorialPotion;
        }

        private static void UnloadTutorialData()
        {
            _tutorialMode = false;
            _tutorialPotion = null;
        }




        /// <summary>
        /// Only sets the static flags. The slots reflect tutorial mode the next time UpdateContent
        /// runs, for example when Open selects the forced first theme.
        /// </summary>
        public static void PotionSelector_StartTutorial(ItemDefinition tutorialPotion)
        {
            SetupTutorialMode(tutorialPotion);
        }
        public static void PotionSelector_FinishTutorial()
        {
            UnloadTutorialData();
        }
        /// <summary>
        /// The slot whose definition ID matches the tutorial potion is drawn as unlocked and usable
        /// whatever its real state, and every other slot as unusable. The cursor moves to that
        /// slot, or to slot 0 if no slot holds it; if several match, the last one gets the cursor.
        /// </summary>
        private void UpdateContentForTutorial()
        {
            PotionSelectorSlotModel slotModel;

            int tutorialPotionSlotIndex = 0;
            for(int i = 0; i < _slotPotionInfos.Length; i++)
            {
                slotModel = _slotPotionInfos[i];
                if(slotModel.PotionDefinition && slotModel.PotionDefinition.ID == _tutorialPotion.ID)
                {
                    tutorialPotionSlotIndex = i;
                    _view.SetItemSlotContentByIndex(i, slotModel.PotionDefinition, slotModel.Amount, true, true);
                    
                }
                else
                {
                    _view.SetItemSlotContentByIndex(i, slotModel.PotionDefinition, slotModel.Amount, slotModel.IsUnlocked, false);
                }
            }

            _view.SetThemeAvailable(true);
            _view.SelectedSlotIndex = tutorialPotionSlotIndex;
        }

        /// <summary>
        /// PotionDefinition is non-null here because View_Submit returns earlier for empty slots.
        /// </summary>
        private bool EnsureSlotIsCanUseForTutorial(PotionSelectorSlotModel slotInfo)
        {
            return _tutorialMode && slotInfo.PotionDefinition.ID == _tutorialPotion.ID;
        }
    }
}
