/*
 * Static cat gameplay helpers used by controllers and Lua. Feeding maps a PresentRank to a
 * friendship action name and effect level, applies the action, records the food as preferred and,
 * for a liked or loved fish, also records its base item. Random selection picks a weighted
 * unlocked cat that is neither spawned nor adopted. Other helpers toggle every cat and check or
 * carry out adoption through a shared CatAdoptSystem reference.
 */
using MackySoft.Choice;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.DropsAndPickups;
using TalviNex.Core.ContentDatabase;
using TalviNex.Friendship;
using TalviNex.Interaction;
using TalviNex.UI.Note.Shared;
using TalviNex.UI.Note.ViewModels;
using TalviNex.UI.Note.Views;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.Cat
{
    public static class Utility
    {
        private const string CAT_ACTION_EAT_FOOD_LEVEL1 = "Eat_Food";
        private const string CAT_ACTION_EAT_FOOD_LEVEL2 = "Eat_Favorite_Food";
        private const string CAT_ACTION_EAT_FOOD_LEVEL3 = "Eat_Love_Food";

        private const int CAT_FRIENDSHIP_ACTION_LEVEL1 = 1;
        private const int CAT_FRIENDSHIP_ACTION_LEVEL2 = 2;
        private const int CAT_FRIENDSHIP_ACTION_LEVEL3 = 3;
        private const string FISH_ITEM_CATEGORY_NAME = "Fish";
        private const string UNIQUE_ITEM_SUFFIX = "_Unique";

        /// <summary>
        /// Love maps to the level-3 eat action and Like to level 2; Neutral, Dislike and Hate all
        /// use the level-1 action.
        /// </summary>
        private static Dictionary<PresentRank, string> _catEatFoodActions = new()
        {
            { PresentRank.Love, CAT_ACTION_EAT_FOOD_LEVEL3 },
            { PresentRank.Like, CAT_ACTION_EAT_FOOD_LEVEL2 },
            { PresentRank.Neutral, CAT_ACTION_EAT_FOOD_LEVEL1 },
            { PresentRank.Dislike, CAT_ACTION_EAT_FOOD_LEVEL1 },
            { PresentRank.Hate, CAT_ACTION_EAT_FOOD_LEVEL1 },
        };
        private static Dictionary<PresentRank, int> _catFriendshipLevel = new()
        {
            { PresentRank.Love, CAT_FRIENDSHIP_ACTION_LEVEL3 },
            { PresentRank.Like, CAT_FRIENDSHIP_ACTION_LEVEL2 },
            { PresentRank.Neutral, CAT_FRIENDSHIP_ACTION_LEVEL1 },
            { PresentRank.Dislike, CAT_FRIENDSHIP_ACTION_LEVEL1 },
            { PresentRank.Hate, CAT_FRIENDSHIP_ACTION_LEVEL1 },
        };
        private static CatDataTable _catDataTable;

        /// <summary>
        /// Must be assigned before CheckCanAdoptCat reaches its item check or AdoptCat is called.
        /// </summary>
        internal static CatAdoptSystem _catAdoptSystem;

        public enum VillageZone
        {
            A,
            B,
            C
        }

        /// <summary>
        /// The action runs first, so the full-points check sees the updated points. Full points on
        /// a cat that is not at max level plays the level-up effect; otherwise the emoticon plays
        /// and clears after 3 seconds. With a null effect player, only the action runs.
        /// </summary>
        public static void PerformCatFriendshipAction(string catID, string actionNameOrID, int level, CatEffectPlayer catEffectPlayer)
        {
            FriendshipHandler.PerformFriendshipAction(catID, actionNameOrID);

            if (catEffectPlayer == null)
            {
                return;
            }

            var catData = CatDataManager.GetCatData(catID);

            if (FriendshipHandler.IsFriendshipPointFull(catID) && catData != null && !catData.IsMaxLevel)
            {
                catEffectPlayer.PlayLevelUpEffect();
            }
            else
            {
                catEffectPlayer.PlayFriendshipEffect(level, catData != null && catData.IsMaxLevel, 3);
            }
        }

        /// <summary>
        /// Example: a Like food gives "Eat_Favorite_Food" at level 2, so the fish check runs. A
        /// Neutral food gives level 1 and returns right after the action.
        /// </summary>
        public static void PerformEatFoodAction(string catID, PresentRank presentRank, ItemDefinition food, CatEffectPlayer catEffectPlayer = null)
        {
            CatDataManager.AddUnlockedPreferFoodItemList(catID, food.ID);

            string actionName = _catEatFoodActions[presentRank];
            int levelAction = _catFriendshipLevel[presentRank];

            PerformCatFriendshipAction(catID, actionName, levelAction, catEffectPlayer);

            // Fish Item 해금
            if (levelAction < CAT_FRIENDSHIP_ACTION_LEVEL2)
            {
                return;
            }

            // Matches any category whose name contains "Fish".
            bool isFish = food.Category.name.Contains(FISH_ITEM_CATEGORY_NAME);
            if (isFish)
            {
                AddUnlockedFishData(catID, food);
            }

        }

        /// <summary>
        /// For a name containing "_Unique", the suffix is removed to find the base definition,
        /// which is also unlocked; for example, "X_Unique" leads to "X". Other fish need nothing
        /// more, since the fed item was already recorded.
        /// </summary>
        private static void AddUnlockedFishData(string catID, ItemDefinition item)
        {
            if (item.name.Contains(UNIQUE_ITEM_SUFFIX))
            {
                var originalItemDefinition = InventorySystemManager.GetItemDefinition(item.name.Replace(UNIQUE_ITEM_SUFFIX, ""));
                if (originalItemDefinition != null)
                {
                    CatDataManager.AddUnlockedPreferFoodItemList(catID, originalItemDefinition.ID);
                }
            }
        }

        /// <summary>
        /// Fetched on first access and cached for later calls.
        /// </summary>
        private static CatDataTable CatDataTable
        {
            get
            {
                if (_catDataTable == null)
                {
                    _catDataTable = ContentDatabaseHandler.GetTable<CatDataTable>();
                }
                return _catDataTable;
            }
        }

        /// <summary>
        /// Excludes cats already spawned and the adopted cat. GetCatData creates an entry for any
        /// table name it has not seen.
        /// </summary>
        private static bool IsSelectable(CatDataTable.CatDataAssetWithWeight catDataAssetWithWeight)
        {
            var catData = CatDataManager.GetCatData(catDataAssetWithWeight.Name);
            return catData.IsSpawned == false && catData.ID != CatDataManager.AdoptedCatID;
        }

        /// <summary>
        /// Weights the selectable unlocked cats by CalculatedWeight and draws one with Unity's
        /// random. Returns null when the selector yields no item.
        /// </summary>
        public static CatDataAsset GetRandomCatDataAsset()
        {
            var unlockedCatDataAssetList = CatDataTable.GetUnlockedCatDataAssetList();

            return unlockedCatDataAssetList.FindAll(IsSelectable).ToWeightedSelector(x => x.CalculatedWeight)
                .SelectItemWithUnityRandom()?.CatDataAsset;
        }

        /// <summary>
        /// Exposed to Lua. Records the food and always applies the basic eat action, whatever the
        /// cat's preference; no effects are played.
        /// </summary>
        [LuaMethod]
        public static void FeedPreferredFoodToCat(string catID, string feedItemName)
        {
            var itemDefinition = InventorySystemManager.GetItemDefinition(feedItemName);
            CatDataManager.AddUnlockedPreferFoodItemList(catID, itemDefinition.ID);
            FriendshipHandler.PerformFriendshipAction(catID, CAT_ACTION_EAT_FOOD_LEVEL1);  
        }

        [LuaMethod]
        public static void SetActiveAllCats(bool isActive)
        {
            // Delegates to the spawner controller when one exists. Otherwise it toggles each
            // CatController found and, on activation, sends the start-schedule event to its FSM.
            var spawner = Object.FindObjectOfType<CatSpawnerController>();

            if (spawner != null)
            {
                spawner.SetActiveAllCats(isActive);

                return;
            }

            var cats = Object.FindObjectsOfType<CatController>();

            foreach (var cat in cats)
            {
                cat.gameObject.SetActive(isActive);

                if (isActive)
                {
                    cat.CatFSMOwner.SendEvent(START_CAT_SCHEDULE_EVENT_NAME);
                }
            }
        }

        private const string START_CAT_SCHEDULE_EVENT_NAME = "StartFirstCatSchedule";

        /// <summary>
        /// Requires no cat to be adopted already, a friendship table, a friendship level of exactly
        /// MaxLevel - 2 (for example, 3 when MaxLevel is 5), IsMaxLevel, an unlocked cat, and the
        /// adopt item in the player's inventory. On success it stores catID in the adopt system as
        /// a side effect.
        /// </summary>
        public static bool CheckCanAdoptCat(string catID)
        {
            if (CatDataManager.HasAdoptedCat)
            {
                return false;
            }

            if (!FriendshipHandler.TryGetFriendshipTable(catID, out var table))
            {
                return false;
            }

            var catData = CatDataManager.GetCatData(catID);
            if (FriendshipHandler.GetFriendshipLevel(catID) != table.MaxLevel - 2 || !catData.IsMaxLevel || !catData.IsUnlocked)
            {
                return false;
            }
            
            var itemDefinition = InventorySystemManager.GetItemDefinition("Cat_Adopt_Item");
            var pi = InventoryUtility.PlayerInventory;

            if (pi.HasItem(itemDefinition.DefaultItem))
            {
                _catAdoptSystem._askedAdoptCatID = catID;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Delegates to the adopt system; CheckCanAdoptCat is what records the requested cat ID
        /// there.
        /// </summary>
        public static void AdoptCat()
        {
            _catAdoptSystem.AdoptCat();
        }
    }
}
