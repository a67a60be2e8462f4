/*
 * Keeps the runtime state of every cat in a static dictionary keyed by cat ID. The dictionary is
 * seeded from the content table's cat list, and saved entries replace those defaults on load.
 * Before the first scene loads, Initialize resets the adoption state, rebuilds the dictionary,
 * clears two of the events and hooks the level-exit event so addressable caches are released.
 * Unlocks, friendship level-ups and food unlocks change entries and raise events or notifications.
 * The adoption methods keep HasAdoptedCat and AdoptedCatID in step and then call into the
 * friendship, schedule and achievement managers. GetCatData creates a blank entry for an unknown
 * ID, so lookups through it always return an object.
 */
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.Friendship;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex.Cat
{
    public static class CatDataManager
    {
        /// <summary>
        /// Set only in Initialize. GetCatDataAsset, GetAllCatData and InitializeCatData read it, so
        /// they depend on Initialize having run.
        /// </summary>
        private static CatDataTable _catDataTable;
        /// <summary>
        /// Holds the live CatData objects. DynamicCatDataDictionary exposes this same dictionary,
        /// so CatDataSaver and the spawners read and write these entries directly.
        /// </summary>
        private static Dictionary<string, CatData> _dynamicCatDataDictionary = new();

        public static bool HasAdoptedCat { get; private set; }
        public static string AdoptedCatID { get; private set; }
        public static Dictionary<string, CatData> DynamicCatDataDictionary => _dynamicCatDataDictionary;

        public static event Action<uint> OnUnlockedPreferFoodItemListUpdated = null!;
        public static event Action OnUnlocked = null!;
        public static event Action OnLoaded = null!;

        /// <summary>
        /// Runs at startup before the first scene loads, so the dictionary is filled before any
        /// spawner or saver touches it. The -= before += keeps a single subscription if Initialize
        /// runs more than once.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialize()
        {
            HasAdoptedCat = false;
            AdoptedCatID = string.Empty;

            _catDataTable = ContentDatabaseHandler.GetTable<CatDataTable>();
            InitializeCatData();

            // Only these two events are cleared here; OnLoaded keeps its subscribers.
            OnUnlockedPreferFoodItemListUpdated = null;
            OnUnlocked = null;

            GameLevelTransistor.OnExitGameLevelCompleted -= UnloadAddressableAssets;
            GameLevelTransistor.OnExitGameLevelCompleted += UnloadAddressableAssets;

            ReleaseAllAddressableCaches();
        }

        /// <summary>
        /// Matches the level-exit event's signature; the scene and target arguments are ignored.
        /// </summary>
        private static void UnloadAddressableAssets(string scene, GameObject transferTarget)
        {
            ReleaseAllAddressableCaches();
        }

        public static void ReleaseAllAddressableCaches()
        {
            CatDataAsset.CatPrefabLoader.ReleaseAllCaches();
            CatDataAsset.AnimatorOverrideControllerLoader.ReleaseAllCaches();
            Debug.Log($"[CatDataManager] 어드레서블 리소스 모두 정리 됨.");
        }

        /// <summary>
        /// Replaces every entry with a fresh CatData named after its table entry. TryAdd skips
        /// repeated names, so the first table entry with a given name wins.
        /// </summary>
        private static void InitializeCatData()
        {
            _dynamicCatDataDictionary.Clear();

            foreach (var asset in _catDataTable.CatDataList)
            {
                string name = asset.Name;
                _dynamicCatDataDictionary.TryAdd(name, new CatData(name));
            }
        }

        /// <summary>
        /// Data is applied before the adopted ID is set, so OnLoaded listeners see both.
        /// </summary>
        internal static void OnLoad(CatData[] catDatas, string adoptedCatID)
        {
            ApplyData(catDatas);

            SetAdoptedCatData(adoptedCatID);
            OnLoaded?.Invoke();
        }

        /// <summary>
        /// Resets to table defaults first, so cats absent from the save keep fresh entries, and a
        /// null array leaves only defaults. A saved ID not in the table is added through TryAdd;
        /// one that is in the table replaces the seeded default through the indexer. If the save
        /// repeats an ID, the last copy wins.
        /// </summary>
        private static void ApplyData(CatData[] catDatas)
        {
            InitializeCatData();

            if (catDatas == null)
            {
                return;
            }

            foreach (var data in catDatas)
            {
                if (_dynamicCatDataDictionary.TryAdd(data.ID, data))
                {
                    continue;
                }
                _dynamicCatDataDictionary[data.ID] = data;
            }
        }

        /// <summary>
        /// Unknown IDs get a new CatData that is stored, so repeated calls return the same object.
        /// A null ID makes the dictionary throw.
        /// </summary>
        public static CatData GetCatData(string id)
        {
            _dynamicCatDataDictionary.TryAdd(id, new CatData(id));
            return _dynamicCatDataDictionary[id];
        }

        public static CatDataAsset GetAdoptedCatDataAsset()
        {
            var adoptedId = string.IsNullOrEmpty(AdoptedCatID) ? string.Empty : AdoptedCatID;
            return GetCatDataAsset(adoptedId);
        }

        public static CatDataAsset GetCatDataAsset(string id)
        {
            return _catDataTable.GetCatDataAsset(id);
        }

        /// <summary>
        /// Logs and returns on an unknown ID, and unlike GetCatData it creates no entry. A second
        /// unlock of the same cat is also rejected, so the event and notification fire once per
        /// cat.
        /// </summary>
        public static void Unlock(string id)
        {
            if (!_dynamicCatDataDictionary.TryGetValue(id, out var catData))
            {
                Debug.LogError($"[CatDataManager] {id}는 고양이 데이터가 존재하지 않는 ID 입니다.");
                return;
            }

            if (catData.IsUnlocked)
            {
                Debug.LogError($"[CatDataManager] {id}는 이미 해금된 고양이 ID 입니다.");
                return;
            }

            catData.IsUnlocked = true;
            catData.IsUnlockUpdated = true;

            string superscript = StaticVariable.UnlockNotificationSuperscript.GetLocalizedString();
            Notify(catData, superscript);

            OnUnlocked?.Invoke();
        }

        /// <summary>
        /// Does nothing for a null or still-locked cat. The name shows as "???" until
        /// IsNameUnlocked is set. The note page is pointed at this cat's page before a
        /// high-priority acquisition message is posted.
        /// </summary>
        public static void Notify(CatData catData, string superscript)
        {
            if (catData == null || !catData.IsUnlocked)
            {
                return;
            }

            string name = catData.IsNameUnlocked ? GetCatDataAsset(catData.ID)?.Name : "???";

            var uiController = UIManager.GetRootUI("DefaultUI").GetUIController<UI.Note.Views.NotePageUIView>();
            uiController.GetComponent<UI.Note.ViewModels.NotePageUIViewModel>().SetCurrentPage(UI.Note.Shared.ConsolidateNotePageUIViewModel.CategoryPage.Cat, catData.ID);

            var cataDataAsset = GetCatDataAsset(catData.ID);
            NotificationCenter.Notify<IAcquireMessageFormat>(NotificationPath.AcquirementItemMessage, Priority.High,
                new EncyclopediaMessageFormat(cataDataAsset.NotificationIcon, name, superscript, EncyclopediaSingleLineUI.FrameType.Normal, true));
        }

        /// <summary>
        /// 게임에 등장하는 모든 고양이 정보를 가져옴 플레이어가 실제로 만났는지는 확인하지 않음
        /// </summary>
        /// <returns>CatDataAsset, CatData 튜플을 반환</returns>
        public static IEnumerable<(CatDataAsset catDataAsset, CatData catData)> GetAllCatData()
        {
            // Follows table order, so only cats listed in the table are returned. A table entry
            // whose name is missing from the dictionary is paired with null.
            foreach (var catDataAssetWithWeight in _catDataTable.CatDataList)
            {
                if (_dynamicCatDataDictionary.TryGetValue(catDataAssetWithWeight.Name, out var catData))
                {
                    yield return (catDataAssetWithWeight.CatDataAsset, catData);
                }
                else
                {
                    yield return (catDataAssetWithWeight.CatDataAsset, null);
                }
            }
        }

        /// <summary>
        /// Records a newly liked food both in the saved array and in the per-cat list of recent
        /// additions. Example: the array holds [10, 20] and item 30 arrives, so the array becomes
        /// [10, 20, 30], the list gains 30 and the event fires with 30. A repeated item returns
        /// without firing the event.
        /// </summary>
        public static void AddUnlockedPreferFoodItemList(string catID, uint itemID)
        {
            var catData = GetCatData(catID);

            catData.UpdatedUnlockedPreferFoodItems ??= new List<uint>();

            if (catData.UnlockedPreferFoodItems != null)
            {
                var unlockedPreferFoodItems = catData.UnlockedPreferFoodItems;
                if (unlockedPreferFoodItems.Contains(itemID))
                {
                    return;
                }
                // Array.Resize allocates a new array, so the result has to be assigned back to the
                // cat.
                Array.Resize(ref unlockedPreferFoodItems, unlockedPreferFoodItems.Length + 1);
                unlockedPreferFoodItems[^1] = itemID;
                catData.UnlockedPreferFoodItems = unlockedPreferFoodItems;
                catData.UpdatedUnlockedPreferFoodItems.Add(itemID);
            }
            else
            {
                catData.UnlockedPreferFoodItems = new uint[1] { itemID };
                catData.UpdatedUnlockedPreferFoodItems.Add(itemID);
            }

            OnUnlockedPreferFoodItemListUpdated?.Invoke(itemID);
        }

        /// <summary>
        /// Stops at the first cat whose IsUpdated is set. An empty dictionary gives false.
        /// </summary>
        public static bool IsAnyContentDirty()
        {
            foreach (var (_, catData) in _dynamicCatDataDictionary)
            {
                if (catData.IsUpdated)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Logs and ignores unknown IDs. Levels 1 through 4 each unlock their own achievement; any
        /// other level only sets the flag and sends the notification.
        /// </summary>
        public static void OnFriendshipLevelUp(string characterid, int level)
        {
            if (!_dynamicCatDataDictionary.TryGetValue(characterid, out var catData))
            {
                Debug.LogError($"[CatDataManager] {characterid}는 고양이 데이터가 존재하지 않는 ID 입니다.");
                return;
            }

            catData.IsFriendshipUpdated = true;

            string superscript = StaticVariable.CatFriendshipStepNotificationSuperscript.GetLocalizedStringSafe(level);
            Notify(catData, superscript);

            StatsAndAchievement.StatsAndAchievementManager statsAndAchievementManager = GameplayIngredients.Manager.Get<StatsAndAchievement.StatsAndAchievementManager>();
            switch (level)
            {
                case 1:
                    statsAndAchievementManager.UnlockAchievement("ACH_GAIN_FRIENDSHIP_CAT_LV1");
                    break;
                case 2:
                    statsAndAchievementManager.UnlockAchievement("ACH_GAIN_FRIENDSHIP_CAT_LV2");
                    break;
                case 3:
                    statsAndAchievementManager.UnlockAchievement("ACH_GAIN_FRIENDSHIP_CAT_LV3");
                    break;
                case 4:
                    statsAndAchievementManager.UnlockAchievement("ACH_GAIN_FRIENDSHIP_CAT_LV4");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clears only the IsFull and IsSpawned flags on each cat. Unlocks, friendship and adoption
        /// data are kept.
        /// </summary>
        public static void ResetCatData()
        {
            foreach (var catData in _dynamicCatDataDictionary.Values)
            {
                catData.IsFull = false;
                catData.IsSpawned = false;
            }
        }

        /// <summary>
        /// 입양한 고양이 데이터 설정
        /// </summary>
        public static void SetAdoptedCatData(string catID)
        {
            // A null or empty ID clears HasAdoptedCat, and the given value is stored as
            // AdoptedCatID unchanged.
            if (string.IsNullOrEmpty(catID))
            {
                HasAdoptedCat = false;
                AdoptedCatID = catID;
                return;
            }

            HasAdoptedCat = true;
            AdoptedCatID = catID;
        }

        /// <summary>
        /// Adoption state is set before the cat's data is changed and before the schedule manager
        /// is initialized. The friendship level is raised and the points are then reset through
        /// FriendshipHandler.
        /// </summary>
        public static void AdoptCat(string catID)
        {
            SetAdoptedCatData(catID);

            var catData = GetCatData(catID);
            catData.IsMaxLevel = false;

            FriendshipHandler.FriendshipLevelUp(catID);
            FriendshipHandler.InitializeFriendshipPoint(catID);

            GameplayIngredients.Manager.Get<AdoptedCatScheduleManager>().Initialize();

            GameplayIngredients.Manager.Get<StatsAndAchievement.StatsAndAchievementManager>().UnlockAchievement("ACH_ADOPT_CAT");
        }

        /// <summary>
        /// Does nothing unless a cat is adopted with a non-empty ID. If a friendship table exists,
        /// the cat drops to level 2 with points equal to the table's requirement to leave level 2.
        /// The schedule manager is initialized while AdoptedCatID still holds the old ID, and the
        /// adoption state is cleared last.
        /// </summary>
        public static void GiveUpAdoptedCat()
        {
            if (HasAdoptedCat && !string.IsNullOrEmpty(AdoptedCatID))
            {
                var catData = GetCatData(AdoptedCatID);
                catData.IsMaxLevel = true;
                catData.GiveUpCount++;

                if (FriendshipHandler.TryGetFriendshipTable(AdoptedCatID, out var friendshipTable))
                {
                    FriendshipHandler.SetFriendshipLevel(AdoptedCatID, 2);

                    int pointsToNextLevel = friendshipTable.GetPointsToNextLevel(AdoptedCatID, 2);
                    FriendshipHandler.SetFriendshipPoint(AdoptedCatID, pointsToNextLevel);
                }

                GameplayIngredients.Manager.Get<AdoptedCatScheduleManager>().Initialize();

                HasAdoptedCat = false;
                AdoptedCatID = string.Empty;
            }
        }

        /// <summary>
        /// Exposed to Lua. Goes through GetCatData, so an unknown ID gets a fresh entry and returns
        /// its default count.
        /// </summary>
        [LuaMethod]
        public static int GetGiveUpCount(string catID)
        {
            return GetCatData(catID).GiveUpCount;
        }

        [LuaMethod]
        public static int GetAdoptedCatGiveUpCount()
        {
            // Returns -1 when no cat is adopted, so callers can tell it apart from a real count.
            if (string.IsNullOrEmpty(AdoptedCatID))
            {
                Debug.LogError("[CatDataManager] 현재 입양한 고양이가 없습니다.");
                return -1;
            }

            return GetCatData(AdoptedCatID).GiveUpCount;
        }
    }
}
