/*
 * Holds one cat's saved state: its ID, its unlocked preferred food items, a give-up count and a
 * packed int of boolean flags, which the bool properties read and write bit by bit. The "Updated"
 * values mark changes not yet acknowledged; IsUpdated combines them and ClearUpdatedFlags resets
 * them. The favorite-register check matches updated food IDs against present definitions fetched
 * by ID from the content database.
 */
using TalviNex.Core.ContentDatabase;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex.Cat
{
    [System.Serializable]
    public class CatData
	{
		public string ID;				// The ID of the cat, which is used to identify the cat in the game(Not asset ID)
		public uint[] UnlockedPreferFoodItems;		// Unlocked Prefer Food Items, as a serialized array for saving/loading
		/// <summary>
		/// Null until assigned elsewhere; every reader in this class treats null the same as an
		/// empty list.
		/// </summary>
		public List<uint> UpdatedUnlockedPreferFoodItems = null;

		// Considering cat itme could be removed/updated from the content database, we cannot store the item definition directly.
		List<PresentDefinitionInfo> _presentItemInfos = null;

		public int GiveUpCount;

		// Bit Flags
		[SerializeField]
		int _flag = 0;

		#region Bit Flag Properties

		public bool IsUnlocked { get => _flag.IsTrue((int)FlagIndex.Unlocked); set => _flag = _flag.Set((int)FlagIndex.Unlocked, value); }
        public bool IsNameUnlocked { get => _flag.IsTrue((int)FlagIndex.NameUnlocked); set => _flag = _flag.Set((int)FlagIndex.NameUnlocked, value); }
        public bool IsFull { get => _flag.IsTrue((int)FlagIndex.Full); set => _flag = _flag.Set((int)FlagIndex.Full, value); }

		public bool IsUnlockUpdated { get => _flag.IsTrue((int)FlagIndex.UnlockUpdated); set => _flag = _flag.Set((int)FlagIndex.UnlockUpdated, value); }
        public bool IsNameUnlockUpdated { get => _flag.IsTrue((int)FlagIndex.NameUnlockUpdated); set => _flag = _flag.Set((int)FlagIndex.NameUnlockUpdated, value); }
        public bool IsFavoriteRegisterUpdated
        {
			get
            {
				// Fetched once and cached; if no present data exists for ID, the field stays null,
				// so the lookup is retried on the next read.
				_presentItemInfos ??= ContentDatabaseHandler.GetTable<CatPresentTableAsset>().GetPresentData(ID)?.PresentDefinitionInfos;
				return UpdatedUnlockedPreferFoodItems != null && UpdatedUnlockedPreferFoodItems.Count != 0 && UpdatedUnlockedPreferFoodItems
					.Any(updatedItemId =>
					{
						return _presentItemInfos != null && _presentItemInfos.
							Any(presentInfo =>
							{
								// An updated ID counts only if it matches a present ranked Like or
								// Love; a match at any other rank returns false.
								if (presentInfo.ItemDefinition.ID == updatedItemId)
								{
									var presentRank = presentInfo.PresentRank;
									return presentRank is PresentRank.Like or PresentRank.Love;
								}
								return false;
							});
					});
            }
        }
		public bool IsFriendshipUpdated { get => _flag.IsTrue((int)FlagIndex.FriendshipUpdated); set => _flag = _flag.Set((int)FlagIndex.FriendshipUpdated, value); }

		public bool IsHiding { get => _flag.IsTrue((int)FlagIndex.Hide); set => _flag = _flag.Set((int)FlagIndex.Hide, value); }

		/// <summary>
		/// Because of short-circuiting, the content-database lookup runs only when the three
		/// flag-based checks are all false.
		/// </summary>
		public bool IsUpdated { get => IsUnlockUpdated || IsNameUnlockUpdated || IsFriendshipUpdated || IsFavoriteRegisterUpdated; }
		public bool IsMaxLevel { get => _flag.IsTrue((int)FlagIndex.MaxLevel); set => _flag = _flag.Set((int)FlagIndex.MaxLevel, value); }

        public bool IsSpawned { get => _flag.IsTrue((int)FlagIndex.Spawned); set => _flag = _flag.Set((int)FlagIndex.Spawned, value); }

		#endregion

		#region Public Methods

		public bool HasUpdatedPreferFoodItem(uint itemDefinitionID) => UpdatedUnlockedPreferFoodItems != null && UpdatedUnlockedPreferFoodItems.Contains(itemDefinitionID);

		public void ClearUpdatedFlags()
		{
            IsUnlockUpdated = false;
            IsNameUnlockUpdated = false;
            IsFriendshipUpdated = false;
			// IsFavoriteRegisterUpdated has no flag bit, so emptying this list is what makes it
			// false again.
			UpdatedUnlockedPreferFoodItems?.Clear();
        }
        #endregion

		public CatData(string id)
		{
			ID = id;
		}

		enum FlagIndex
		{
			Unlocked = 0,
			NameUnlocked = 1,
			Full = 2,
			UnlockUpdated = 3,
			NameUnlockUpdated = 4,
			/// <summary>
			/// Bit 5 is unused; these values are bit positions in the serialized _flag, so
			/// renumbering them would change the meaning of saved data.
			/// </summary>
			FriendshipUpdated = 6,
			Hide = 7,
			MaxLevel = 8,
			Spawned = 9,
		}
    }
}
