/*
 * Migrates a player's saved data from one game version to the next. Each derived class gives a
 * Version and an OnMigrate body, and the explicit IMigrationScript.OnMigrate runs that body
 * between PreMigration and PostMigration. Every read and write goes through ES3 with the settings
 * stored in PreMigration. Some data is edited in memory and written back in PostMigration: the
 * global variable dictionaries, the dialogue SavedGameData, the inventory SaveData and the cloned
 * quests. Friendship, encyclopedia, mail and individual NPC quest data have load and save pairs
 * that the derived OnMigrate calls itself, while grid building and merchant catalog edits are
 * saved at once. Dialogue variables and sim statuses are edited by running regexes over the
 * serialized "DialogueData" text instead of deserializing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Array = System.Array;
using FriendshipSaver = TalviNex.Friendship.FriendshipDataContainerSaver;
using Opsive.Shared.Utility;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;
using Opsive.UltimateInventorySystem.SaveSystem;
using PixelCrushers;
using PixelCrushers.QuestMachine;
using TalviNex.Friendship;
using TalviNex.GridBuildingSystem;
using TalviNex.LevelTheme;
using TalviNex.MailSystem;
using TalviNex.Time;
using TalviNex.Utilities;
using UnityEngine;

namespace TalviNex
{
	public abstract partial class MigrationScript : IMigrationScript
	{
		/// <summary>
		/// Finds one regex match inside the "DialogueData" record. A derived class parses that
		/// match, and GetData writes the edited value back by replacing matches of the same regex
		/// in the whole record. IsValid is false when nothing matched or when any step of the
		/// constructor threw, and every caller checks it before touching the parsed state.
		/// </summary>
		private abstract class Parser
		{
			public readonly bool IsValid;
			private Regex _regex;
			/// <summary>
			/// A snapshot of the record taken at construction. GetData edits this copy, so writes
			/// made through another parser after this one was built are not seen; that is why each
			/// caller builds a fresh parser right before editing.
			/// </summary>
			private string _temporaryDialogueData;
			/// <summary>
			/// Holds only the text of the first match; it is empty when nothing matched.
			/// </summary>
			protected readonly string _matchString;

			protected abstract string GetSaveString();

			public Parser(PixelCrushers.SavedGameData savedData, string regexString)
			{
				try
				{
					// When savedData is null, for example when SetSimStatusWithoutDeserialize runs
					// before the dialogue data is loaded, this call throws and the catch below
					// reports IsValid as false.
					_temporaryDialogueData = savedData.GetData("DialogueData");
					_regex = new Regex(regexString);
					// Match returns only the first occurrence. Value is the empty string on no
					// match, which the next check turns into IsValid false.
					_matchString = _regex.Match(_temporaryDialogueData).Value;

					if (string.IsNullOrEmpty(_matchString))
					{
						IsValid = false;
						return;
					}

					IsValid = true;
				}
				catch
				{
					IsValid = false;
				}
			}

			public string GetData()
			{
				// Regex.Replace substitutes every match, not just the first, and returns the whole
				// record text with the new value in place. Callers store this text back with
				// SetData.
				return _regex.Replace(_temporaryDialogueData, GetSaveString());
			}
		}

		/// <summary>
		/// Reads and writes the SimX field of one conversation: a semicolon-separated list of
		/// alternating entry IDs and status letters. For example, "3;u;5;d" parses to {3:"u",
		/// 5:"d"}, and saving rebuilds the same flat form.
		/// </summary>
		private sealed class SimStatusParser : Parser
		{
			private Dictionary<string, string> _simStatusDictionary;

			/// <summary>
			/// The lookbehind and lookahead leave only the text between the quotes in the match.
			/// Replacing it keeps the Conversation[id].SimX=" prefix and the closing quote intact.
			/// </summary>
			public SimStatusParser(PixelCrushers.SavedGameData savedData, int conversationId) : base(savedData, string.Format("(?<=Conversation\\[{0}\\].SimX=\")(.*?)(?=\")", conversationId))
			{
				if (!IsValid) return;
#pragma warning disable CS8620
				// Tokens are paired by index / 2: tokens 0 and 1 form group 0, tokens 2 and 3 form
				// group 1, and so on. The first token of a group becomes the key and the second
				// the value. With an odd token count the last key gets a null value from
				// ElementAtOrDefault. A repeated entry ID makes ToDictionary throw, and because
				// that happens outside the base try block, the exception leaves the constructor.
				_simStatusDictionary = _matchString.Split(';').Select((x, index) => (x, index))
					.GroupBy(x => x.index / 2)
					.ToDictionary(group => group.ElementAtOrDefault(0).x,
						group => group.ElementAtOrDefault(1).x);
#pragma warning restore
			}


			/// <summary>
			/// Overwrites the letter of an existing entry or adds a new pair. Error has no letter
			/// of its own and is written as "X".
			/// </summary>
			public void SetSimStatus(string entryId, SimStatus simStatus)
			{
				var statusString = SimStatusToString(simStatus);
				if (_simStatusDictionary.ContainsKey(entryId))
					_simStatusDictionary[entryId] = statusString;
				else
					_simStatusDictionary.Add(entryId, statusString);
			}

			/// <summary>
			/// Returns false for an unknown entry ID. Any letter other than u, d or o reads back as
			/// Error, so asking about Error also matches "X" and any corrupt letter.
			/// </summary>
			public bool CheckSimStatus(string entryId, SimStatus simStatus)
			{
				return _simStatusDictionary.TryGetValue(entryId, out var statusString) &&
				       simStatus == StringToSimStatus(statusString);
			}

			/// <summary>
			/// Flattens the pairs back into "key;value;key;value". For example, {3:"u", 5:"o"}
			/// becomes "3;u;5;o".
			/// </summary>
			protected override string GetSaveString()
			{
				return string.Join(";", _simStatusDictionary.Select(x => $"{x.Key};{x.Value}"));
			}

			private string SimStatusToString(SimStatus sim)
			{
				return sim switch
				{
					SimStatus.Untouched => "u",
					SimStatus.WasDisplayed => "d",
					SimStatus.WasOffered => "o",
					_ => "X"
				};
			}

			private SimStatus StringToSimStatus(string c)
			{
				return c switch
				{
					"u" => SimStatus.Untouched,
					"d" => SimStatus.WasDisplayed,
					"o" => SimStatus.WasOffered,
					_ => SimStatus.Error
				};
			}

			public string[] GetAllDialogueEntryIndex(int conversationID)
			{
				return _simStatusDictionary.Keys.ToArray();
			}
		}

		/// <summary>
		/// Reads one dialogue variable from the serialized variable table: the match is the text
		/// after ["id"]= up to the next comma. Types are tried in order: int, then float, then
		/// bool, then string. So "5" becomes int 5, "2.5" becomes float 2.5, "true" becomes a bool,
		/// and a quoted value becomes a string with its quotes removed.
		/// </summary>
		private sealed class VariableParser : Parser
		{
			public object ParsedVariable;

			public VariableParser(PixelCrushers.SavedGameData savedData, string variableId)
				: base(savedData, string.Concat("(?<=\\[\"", variableId, "\"\\]=)(.*?)(?=,)"))
			{
				if (!IsValid) return;
				// Int is tried first so that whole numbers stay ints. Because of this,
				// GetDialogueVariable<float> on a stored "5" does not find a float.
				if (int.TryParse(_matchString, out var i))
				{
					ParsedVariable = i;
					return;
				}

				if (float.TryParse(_matchString, out var f))
				{
					ParsedVariable = f;
					return;
				}

				if (bool.TryParse(_matchString, out var b))
				{
					ParsedVariable = b;
					return;
				}

				var s = _matchString;

				// Removes at most one quote from each end. An unquoted value that is not a number
				// or a bool is kept as it is.
				if (s.StartsWith('"')) s = s[1..];
				if (s.EndsWith('"')) s = s[..^1];

				ParsedVariable = s;
			}

			/// <summary>
			/// Turns ParsedVariable back into table text. bool.ToString gives "True", so it is
			/// lowercased to "true". Strings get their quotes back, so setting "abc" writes "abc"
			/// wrapped in quotes.
			/// </summary>
			protected override string GetSaveString()
			{
				if (ParsedVariable is bool b)
					return b.ToString().ToLowerInvariant();

				if (ParsedVariable is string str)
					return $"\"{str}\"";

				// Any other value is written with string.Format.
				return
					string.Format(
						"{0}",
						ParsedVariable);
			}
		}

		/// <summary>
		/// Picks the InventoryMigrationProcessor used for a save key and tags each entry of
		/// _builtInInventorySaveKeys.
		/// </summary>
		public enum InventoryType
		{
			Inventory,
			Equipment,
			Store,
			Storage,
			[Obsolete("대신 Equipment를 사용하세요.")]
			Vehicle,
			Currency
		}

		/// <summary>
		/// The status letters are u, d and o. Error stands for any other letter read back from the
		/// save.
		/// </summary>
		protected enum SimStatus
		{
			Untouched,
			WasDisplayed,
			WasOffered,
			Error,
		}

		#region Field

		/// <summary>
		/// Set by PreMigration and passed to every ES3 call in this class, so no helper works
		/// before the interface entry point has run.
		/// </summary>
		private ES3Settings _settings;
		/// <summary>
		/// Null until LoadAndDeserializeDialogueSaveData runs. The quest and dialogue helpers share
		/// it, and SerializeAndSaveDialogueSaveData writes it out and sets it back to null.
		/// </summary>
		private PixelCrushers.SavedGameData _savedGameData;
		/// <summary>
		/// Filled by LoadEncyclopediaData. It stays null when that load fails, and then
		/// SaveMigratedEncyclopediaData writes nothing.
		/// </summary>
		private (string ID, EncyclopediaSaver.SaveData Data)[]
			_encyclopediaSaveData;
		private readonly string _encyclopediaDataSaveKey = "Player_Encyclopedia_Data";
		/// <summary>
		/// Keyed by friendship ID. LoadFriendshipData fills it and SaveFriendshipData empties it.
		/// </summary>
		protected Dictionary<string, FriendshipSaver.SaveData> _friendshipData { get; private set; } = new();
		protected const string SAVE_KEY_FRIENDSHIP = "System_FriendshipData";

		/// <summary>
		/// The three caches are loaded in PreMigration and written back whole in PostMigration. A
		/// variable's type decides which dictionary holds it.
		/// </summary>
		private Dictionary<int, bool> _globalVariableBoolTypeCache;
		private Dictionary<int, int> _globalVariableIntTypeCache;
		private Dictionary<int, string> _globalVariableStringTypeCache;

		/// <summary>
		/// True once the inventory JSON has been loaded during this run. PostMigration writes the
		/// inventory only when it is set.
		/// </summary>
		private bool _useInventory;
		private SaveData _inventorySaveData;
		protected const string PREFIX_STORE_INVENTORY = "StoreInventorySaveID_";

		protected const string SAVE_KEY_INVENTORY_SYSTEM_MANAGER_ITEM =
			"InventorySaver_Opsive.UltimateInventorySystem.SaveSystem.InventorySystemManagerItemSaver_InventorySystemManager";

		protected const string SAVE_KEY_PLAYER_INVENTORY =
			"Inventory_TalviNex.Save.FixedSizeInventorySaver_EllieInventory";

		protected const string SAVE_KEY_PLAYER_EQUIPMENT =
			"Equipment_Opsive.UltimateInventorySystem.SaveSystem.InventorySaver_EllieEquipment";

		protected const string SAVE_KEY_PLAYER_CURRENCY =
			"Inventory_Opsive.UltimateInventorySystem.SaveSystem.CurrencyOwnerSaver_EllieCurrency";

		[Obsolete("대신 SAVE_KEY_PLAYER_EQUIPMENT를 사용하세요.")]
		protected const string SAVE_KEY_PLAYER_VEHICLE_INVENTORY =
			"VehicleDriver_Opsive.UltimateInventorySystem.SaveSystem.InventorySaver_Ellie_Vehicles";

		protected const string SAVE_KEY_ELLIE_HOUSE_MAIN_STORAGE_INVENTORY = "StorageData_EllieHouseMain";
		protected const string SAVE_KEY_ELLIE_HOUSE_BOOK_SHELF_STORAGE_INVENTORY = "StorageData_EllieHouseBookShelf";
		protected const string SAVE_KEY_ELLIE_HOUSE_QUEST_BOX_STORAGE_INVENTORY = "StorageData_EllieHouseQuestBox";

		protected const string SAVE_KEY_ELLIE_HOUSE_BROOM_LOCKER_STORAGE_INVENTORY =
			"StorageData_EllieHouseBroomLocker";

		/// <summary>
		/// Built-in inventories, in the order the all-inventory helpers visit them. Storage-box
		/// keys found in the save are appended after these.
		/// </summary>
		private readonly InventorySaveKey[] _builtInInventorySaveKeys =
		{
			new(InventoryType.Inventory, SAVE_KEY_PLAYER_INVENTORY),
			new(InventoryType.Equipment, SAVE_KEY_PLAYER_EQUIPMENT),
			new(InventoryType.Currency, SAVE_KEY_PLAYER_CURRENCY),
			new(InventoryType.Vehicle, SAVE_KEY_PLAYER_VEHICLE_INVENTORY),
			new(InventoryType.Storage, SAVE_KEY_ELLIE_HOUSE_MAIN_STORAGE_INVENTORY),
			new(InventoryType.Storage, SAVE_KEY_ELLIE_HOUSE_BOOK_SHELF_STORAGE_INVENTORY),
			new(InventoryType.Storage, SAVE_KEY_ELLIE_HOUSE_QUEST_BOX_STORAGE_INVENTORY),
			new(InventoryType.Storage, SAVE_KEY_ELLIE_HOUSE_BROOM_LOCKER_STORAGE_INVENTORY),
		};

		protected struct InventorySaveKey
		{
			public InventoryType InventoryType;
			public string SaveKey;

			public InventorySaveKey(InventoryType inventoryType, string saveKey)
			{
				InventoryType = inventoryType;
				SaveKey = saveKey;
			}
		}

		/// <summary>
		/// Rebuilt from scratch each time the inventory data is loaded.
		/// </summary>
		private readonly List<InventorySaveKey> _inventorySaveKeyList = new();

		/// <summary>
		/// The most attachments, items and currencies together, that one migration mail may hold.
		/// </summary>
		private int _maxItemCount = 24;
		private MailBoxDataSaver.MailBoxSaveData _mailBoxSaveData;
		/// <summary>
		/// Set to true whenever ChangeAllItemInMails replaces an item, and reset by
		/// InitializeMigrationMailData.
		/// </summary>
		private bool _hasReplacedItem = false;
		private const string MIGRATION_CATALOG_ID_DEFAULT = "MigrationMail_Default";
		private const string _migrationSaveKey = "94702b4e-9f36-4c1e-a3a5-4772873ef5fc_MailBoxData";

		/// <summary>
		/// Attachments queued by SetItemToAttach and SetCurrencyToAttach until
		/// SaveMigrationMailData turns them into mails.
		/// </summary>
		private List<ItemDefinitionNameWithAmount> _itemDefinitionNameWithAmount = new();
		private List<CurrencyNameWithAmount> _currencyNameWithAmount = new();

		/// <summary>
		/// Maps a quest ID to a cloned quest plus the record key and index where its bytes live. It
		/// is filled lazily by GetQuest, and PostMigration serializes each entry back.
		/// </summary>
		private Dictionary<string, QuestDataForMigration> _changedQuestDataList = new();

		private IndividualNPCQuestDataHandler _individualNpcQuestDataHandler;

		/// <summary>
		/// QuestIndex is the position of the quest ID in staticQuestIds; staticQuestData holds that
		/// quest's bytes at the same position.
		/// </summary>
		protected struct QuestDataForMigration
		{
			public PixelCrushers.QuestMachine.Quest Quest;
			public QuestListContainer.SaveData QuestSaveData;
			public string QuestDataKey;
			public int QuestIndex;

			public QuestDataForMigration(PixelCrushers.QuestMachine.Quest quest, QuestListContainer.SaveData questSaveData, string questDataKey,
				int questIndex)
			{
				Quest = quest;
				QuestSaveData = questSaveData;
				QuestDataKey = questDataKey;
				QuestIndex = questIndex;
			}
		}

		#endregion

		public abstract string Version { get; }

		protected abstract void OnMigrate();

		/// <summary>
		/// Order is fixed: the caches are set up first, the derived OnMigrate body runs next, and
		/// PostMigration writes back whatever the body changed.
		/// </summary>
		void IMigrationScript.OnMigrate(ES3Settings settings)
		{
			PreMigration(settings);
			OnMigrate();
			PostMigration(settings);
		}

		/// <summary>
		/// Stores the settings and loads the global variables eagerly, so OnMigrate can read them
		/// without a load call. _useInventory is reset so each run reloads the inventory JSON. An
		/// override that skips the base call leaves _settings and the caches unset.
		/// </summary>
		protected virtual void PreMigration(ES3Settings settings)
		{
			_settings = settings;

			_useInventory = false;

			// 글로벌 변수
			LoadGlobalVariables();
		}

		/// <summary>
		/// Both quest and dialogue steps need _savedGameData: the quest step writes quest bytes
		/// into it, and the dialogue step serializes it and then sets it to null, so the quest step
		/// must come first.
		/// </summary>
		protected virtual void PostMigration(ES3Settings settings)
		{
			// 인벤토리 (게임 데이터로 보냄)
			SerializeInventory();

			// 글로벌 변수
			SaveGlobalVariables();

			// 퀘스트 (게임 데이터로 보냄)
			SetQuestDataToGameData();

			// 대화
			SerializeAndSaveDialogueSaveData();
		}

		#region 슈퍼 유틸 함수

		/// <summary>
		/// Returns false when the key is missing, when ES3 fails to load it, or when the loaded
		/// value is null. For a value type T, a successful load always returns true.
		/// </summary>
		protected bool TryLoad<T>(string key, out T value)
		{
			if (!ES3.KeyExists(key, _settings))
			{
				value = default;
				return false;
			}

			try
			{
				value = ES3.Load<T>(key, _settings);
			}
			catch (Exception)
			{
				value = default;
				return false;
			}

			return value != null;
		}

		/// <summary>
		/// ES3 returns defaultValue when the key is missing.
		/// </summary>
		protected T Load<T>(string key, T defaultValue = default) => ES3.Load(key, defaultValue, _settings);

		protected void Save<T>(string key, T value) => ES3.Save(key, value, _settings);

		/// <summary>
		/// Runs the callback and saves only when TryLoad succeeds. A missing or unreadable key is
		/// left as it is.
		/// </summary>
		protected void Replace<T>(string key, Func<T, T> callback)
		{
			if (!TryLoad<T>(key, out var value)) return;

			value = callback(value);

			Save(key, value);
		}

		/// <summary>
		/// A null filter returns every key in the save.
		/// </summary>
		protected IEnumerable<string> GetKeys(Func<string, bool> keyFilter) =>
			keyFilter == null ? ES3.GetKeys(_settings) : ES3.GetKeys(_settings).Where(keyFilter);

		/// <summary>
		/// Blackboard values are stored under keys of the form "{id}_{variableName}", and the three
		/// helpers build the same key.
		/// </summary>
		protected object GetBlackboardVariable(string id, string variableName) =>
			ES3.Load($"{id}_{variableName}", _settings);

		protected void SetBlackboardVariable<T>(string id, string variableName, T value) =>
			ES3.Save($"{id}_{variableName}", value, _settings);

		protected void DeleteBlackboardVariable(string id, string variableName) =>
			ES3.DeleteKey($"{id}_{variableName}", _settings);

		#endregion

		/// <summary>
		/// Reads and writes go to ES3 right away; this value is not cached.
		/// </summary>
		public GameDateTime System_GameTime
		{
			get => Load("System_GameTime", default(GameDateTime));
			set => Save("System_GameTime", value);
		}

		public double System_TotalRealSeconds
		{
			get => Load("System_TotalRealSeconds", 0d);
			set => Save("System_TotalRealSeconds", value);
		}

		public DateTime System_RealTime
		{
			// Falls back to the current local time when the key is missing.
			get => Load("System_RealTime", DateTime.Now);
			set => Save("System_RealTime", value);
		}

		#region 친밀도

		/// <summary>
		/// A missing or null array leaves the dictionary empty. Entries with a null ID are skipped,
		/// and when an ID repeats, the first entry is kept.
		/// </summary>
		protected void LoadFriendshipData()
		{
			_friendshipData.Clear();

			if (Load<FriendshipSaver.SaveData[]>(SAVE_KEY_FRIENDSHIP, null) is not
			    { } friendshipSaveData) return;

			foreach (var friendshipData in friendshipSaveData)
			{
				if (friendshipData._id == null) continue;
				if (_friendshipData.ContainsKey(friendshipData._id)) continue; // 중복 방지

				_friendshipData[friendshipData._id] = friendshipData;
			}
		}

		/// <summary>
		/// Nothing is written when the dictionary is empty, so an empty dictionary never overwrites
		/// stored friendship data. The dictionary is cleared after saving, so call
		/// LoadFriendshipData again before reading friendship values.
		/// </summary>
		protected void SaveFriendshipData()
		{
			if (_friendshipData.Count == 0) return;

			var friendshipSaveData = _friendshipData.Select(kvPair => kvPair.Value).ToArray();

			Save(SAVE_KEY_FRIENDSHIP, friendshipSaveData);

			_friendshipData.Clear();
		}

		/// <summary>
		/// Returns -1 for an empty ID or for an ID that LoadFriendshipData did not load.
		/// </summary>
		protected int GetFriendshipLevel(string characterID)
		{
			// ID가 유효하지 않을 경우
			if (string.IsNullOrEmpty(characterID) || !_friendshipData.TryGetValue(characterID, out var data))
				return -1;

			return data._level;
		}

		#endregion

		#region 글로벌 변수

		private void LoadGlobalVariables()
		{
			_globalVariableBoolTypeCache = ES3.Load<Dictionary<int, bool>>("System_Variables_Bool", _settings);
			_globalVariableIntTypeCache = ES3.Load<Dictionary<int, int>>("System_Variables_Int", _settings);
			_globalVariableStringTypeCache = ES3.Load<Dictionary<int, string>>("System_Variables_String", _settings);
		}

		private void SaveGlobalVariables()
		{
			ES3.Save("System_Variables_Bool", _globalVariableBoolTypeCache, _settings);
			ES3.Save("System_Variables_Int", _globalVariableIntTypeCache, _settings);
			ES3.Save("System_Variables_String", _globalVariableStringTypeCache, _settings);
		}

		/// <summary>
		/// Falls back to defaultValue, after the warning that TryGetGlobalVariable logs, when the
		/// ID is not in the cache for T.
		/// </summary>
		protected T GetGlobalVariable<T>(int id, T defaultValue = default)
		{
			if (TryGetGlobalVariable(id, out T value)) return value;

			return defaultValue;
		}

		/// <summary>
		/// An empty or unparsable string falls back to the saved game time in System_GameTime.
		/// </summary>
		protected GameDateTime GetGlobalVariableAsDateTime(int id)
		{
			var dateString = GetGlobalVariable(id, string.Empty);
			if (!GameDateTime.TryParse(dateString, out var dateTime)) return System_GameTime;

			return dateTime;
		}

		/// <summary>
		/// T decides which cache is searched; only bool, int and string are supported. For example,
		/// a variable stored as int 3 and read as bool is not found: a warning is logged and
		/// default is returned. Convert.ChangeType only converts the value back to T.
		/// </summary>
		protected bool TryGetGlobalVariable<T>(int id, out T variable)
		{
			var type = typeof(T);

			if (type == typeof(bool))
			{
				if (_globalVariableBoolTypeCache.TryGetValue(id, out var boolVariable))
				{
					variable = (T)Convert.ChangeType(boolVariable, typeof(bool));
					return true;
				}
			}
			else if (type == typeof(int))
			{
				if (_globalVariableIntTypeCache.TryGetValue(id, out var intVariable))
				{
					variable = (T)Convert.ChangeType(intVariable, typeof(int));
					return true;
				}
			}
			else if (type == typeof(string))
			{
				if (_globalVariableStringTypeCache.TryGetValue(id, out var stringVariable))
				{
					variable = (T)Convert.ChangeType(stringVariable, typeof(string));
					return true;
				}
			}

			Debug.LogWarning(
				$"[Migration] {GlobalVariableUtility.GetVariableIdString(id)} 값을 불러올 수 없습니다!. 불러오려는 값의 타입이 {typeof(T)} 입니다.");
			variable = default;
			return false;
		}

		/// <summary>
		/// Writes to the cache that matches T, as TryGetGlobalVariable reads it; any other T logs a
		/// warning and writes nothing.
		/// </summary>
		protected void SetGlobalVariable<T>(int id, T value)
		{
			// The bool and int branches test the value at run time, so
			// SetGlobalVariable<object>(id, true) still goes to the bool cache. The string branch
			// tests T itself, so a null string is stored as null.
			if (value is bool boolValue) _globalVariableBoolTypeCache[id] = boolValue;
			else if (value is int intValue) _globalVariableIntTypeCache[id] = intValue;
			else if (typeof(T) == typeof(string)) _globalVariableStringTypeCache[id] = value as string;
			else Debug.LogWarning($"[Migration] {GlobalVariableUtility.GetVariableIdString(id)} 값을 저장할 수 없습니다! 저장하려는 값의 타입이 {typeof(T)} 입니다.");
		}

		/// <summary>
		/// Removes the ID from all three caches, so after a later Set it exists under one type
		/// only.
		/// </summary>
		protected void RemoveGlobalVariable(int id)
		{
			_globalVariableBoolTypeCache.Remove(id);
			_globalVariableIntTypeCache.Remove(id);
			_globalVariableStringTypeCache.Remove(id);
		}

		/// <summary>
		/// Used when a variable changes type. For example, int 1 becomes bool true: removing it
		/// first means it ends up only in the bool cache.
		/// </summary>
		protected void ChangeDataTypeGlobalVariable<T>(int id, T value)
		{
			RemoveGlobalVariable(id);
			SetGlobalVariable(id, value);
		}

		#endregion

		#region 타이틀에서 메일 마이그레이션

		/// <summary>
		/// Loads the saved mailbox, or creates empty lists when there is none, and clears any
		/// queued attachments. Call it before the other mail helpers, which read _mailBoxSaveData
		/// without a null check.
		/// </summary>
		protected void InitializeMigrationMailData()
		{
			_mailBoxSaveData = Load<MailBoxDataSaver.MailBoxSaveData>(_migrationSaveKey,
				new MailBoxDataSaver.MailBoxSaveData(new List<Mail>(),
					new List<Mail>(), new List<string>()));

			_hasReplacedItem = false;

			_itemDefinitionNameWithAmount.Clear();
			_currencyNameWithAmount.Clear();
		}

		/// <summary>
		/// Looks only at the registered catalog IDs, not at the mails themselves.
		/// </summary>
		protected bool HasMail(string catalogID)
		{
			List<string> catalogIDList = _mailBoxSaveData.RegisteredIDs;

			if (catalogIDList == null) return false;

			return catalogIDList.Contains(catalogID);
		}

		/// <summary>
		/// Removes the ID from the registered list and removes every mail with that catalog ID from
		/// both mail lists.
		/// </summary>
		protected void RemoveMail(string catalogID)
		{
			List<string> catalogIDList = _mailBoxSaveData.RegisteredIDs;
			List<Mail> normalMails = _mailBoxSaveData.NormalMails;
			List<Mail> migrationMails = _mailBoxSaveData.MigrationMails;

			if (catalogIDList == null)
			{
			}
			else
			{
				catalogIDList.RemoveAll(id => id == catalogID);
			}

			normalMails?.RemoveAll(mail => mail.CatalogID == catalogID);
			migrationMails?.RemoveAll(mail => mail.CatalogID == catalogID);
		}

		/// <summary>
		/// Touches only the first normal mail with this catalog ID. The given flags replace the
		/// whole state.
		/// </summary>
		protected void SetMailState(string catalogID, Mail.MailState stateFlags)
		{
			List<Mail> mailList = _mailBoxSaveData.NormalMails;

			if (mailList is null || mailList.Count == 0) return;

			Mail mail = mailList.FirstOrDefault(mail => mail.CatalogID == catalogID);
			if (mail == null) return;

			mail.State = stateFlags;
		}

		/// <summary>
		/// Returns true if any of the given flag bits is set, not only when all of them are.
		/// </summary>
		protected bool CheckMailState(string catalogID, Mail.MailState stateFlags)
		{
			List<Mail> mailList = _mailBoxSaveData.NormalMails;

			if (mailList is null || mailList.Count == 0) return false;

			Mail mail = mailList.FirstOrDefault(mail => mail.CatalogID == catalogID);
			if (mail == null) return false;

			return (mail.State & stateFlags) != 0;
		}

		/// <summary>
		/// Item names are compared exactly, across normal and migration mails.
		/// </summary>
		protected bool HasItemInAllMails(string itemName)
		{
			foreach (Mail mail in _mailBoxSaveData.NormalMails.Concat(_mailBoxSaveData.MigrationMails))
			{
				if (mail.ItemIDWithAmount != null)
				{
					if (mail.ItemIDWithAmount.Any(x => x.Object == itemName))
						return true;
				}
			}

			return false;
		}

		protected void SaveMigrationMailDataAsDefault()
		{
			SaveMigrationMailData(MIGRATION_CATALOG_ID_DEFAULT);
		}

		/// <summary>
		/// Flushes the queued attachments into one or more mails, then saves the mailbox. The
		/// queues are not cleared here; InitializeMigrationMailData clears them.
		/// </summary>
		protected void SaveMigrationMailData(string catalogID)
		{
			if (_itemDefinitionNameWithAmount.Count > 0 || _currencyNameWithAmount.Count > 0)
				SaveMigrationMailByMaxCount(catalogID, _itemDefinitionNameWithAmount.ToArray(),
					_currencyNameWithAmount.ToArray());

			Save(_migrationSaveKey, _mailBoxSaveData);
		}

		/// <summary>
		/// Saves the mailbox as it is, without turning queued attachments into mails.
		/// </summary>
		protected void SaveMigrationMailData()
		{
			Save(_migrationSaveKey, _mailBoxSaveData);
		}

		/// <summary>
		/// Splits attachments so that no mail holds more than _maxItemCount entries, and all
		/// currencies go into the first mail. Example with a limit of 24: 30 items and 2 currencies
		/// make one mail with 22 items and 2 currencies, then a recursive call with the remaining 8
		/// items and no currencies. If the currencies alone exceed the limit, Take with a negative
		/// count returns nothing, so the first mail holds only currencies.
		/// </summary>
		private void SaveMigrationMailByMaxCount(string catalogID,
			ItemDefinitionNameWithAmount[] itemWithAmounts, CurrencyNameWithAmount[] currencyWithAmounts)
		{
			if (itemWithAmounts.Length + currencyWithAmounts.Length > _maxItemCount)
			{
				var takeItemAmount = _maxItemCount - currencyWithAmounts.Length;

				ItemDefinitionNameWithAmount[] firstItemWithAmounts = itemWithAmounts.Take(takeItemAmount).ToArray();
				ItemDefinitionNameWithAmount[] restItemWithAmounts = itemWithAmounts.Skip(takeItemAmount).ToArray();

				AddMigrationMail(catalogID, firstItemWithAmounts, currencyWithAmounts);
				SaveMigrationMailByMaxCount(catalogID, restItemWithAmounts, Array.Empty<CurrencyNameWithAmount>());
			}
			else
			{
				AddMigrationMail(catalogID, itemWithAmounts, currencyWithAmounts);
			}
		}

		private void AddMigrationMail(string catalogID, ItemDefinitionNameWithAmount[] itemWithAmounts,
			CurrencyNameWithAmount[] currencyWithAmounts)
		{
			Mail mail = new Mail(catalogID, itemWithAmounts, currencyWithAmounts);
			_mailBoxSaveData.MigrationMails.Add(mail);
		}

		protected void AddMigrationMail(string catalogID, MailAsset mailAsset)
		{
			Mail mail = new Mail(catalogID, mailAsset);
			_mailBoxSaveData.MigrationMails.Add(mail);
		}

		/// <summary>
		/// Null entries are skipped. Each item is queued under its asset name and merged with
		/// earlier amounts through SetItemToAttach.
		/// </summary>
		protected void SetAllItemToAttach(List<ObjectWithAmount<ItemDefinition>> itemWithAmountList)
		{
			if (itemWithAmountList.Count <= 0) return;

			foreach (var idAmountSaveData in itemWithAmountList.Where(idAmountSaveData => idAmountSaveData != null))
			{
				SetItemToAttach(idAmountSaveData.Object.name, idAmountSaveData.Amount);
			}
		}

		/// <summary>
		/// An existing entry is removed, increased and added again, so it moves to the end of the
		/// queue. For example, [A:2, B:1] plus A:3 becomes [B:1, A:5].
		/// </summary>
		protected void SetItemToAttach(string name, int amount)
		{
			if (CheckItemAlreadyMigrated(name, out var itemDefinition))
			{
				_itemDefinitionNameWithAmount.Remove(itemDefinition);
				itemDefinition.Amount = itemDefinition.Amount + amount;
				_itemDefinitionNameWithAmount.Add(itemDefinition);
			}
			else
			{
				ItemDefinitionNameWithAmount data = new(name, amount);
				_itemDefinitionNameWithAmount.Add(data);
			}
		}

		/// <summary>
		/// Finds the first queued entry with this exact name.
		/// </summary>
		private bool CheckItemAlreadyMigrated(string name, out ItemDefinitionNameWithAmount itemDefinition)
		{
			ItemDefinitionNameWithAmount item = _itemDefinitionNameWithAmount.Find(x => x.Object == name);

			if (item == null)
			{
				itemDefinition = null;
				return false;
			}

			itemDefinition = item;
			return true;
		}

		/// <summary>
		/// Works the same way as SetItemToAttach, for the currency queue.
		/// </summary>
		protected void SetCurrencyToAttach(string name, int amount)
		{
			if (CheckCurrencyAlreadyMigrated(name, out var currencyDefinition))
			{
				_currencyNameWithAmount.Remove(currencyDefinition);
				currencyDefinition.Amount = currencyDefinition.Amount + amount;
				_currencyNameWithAmount.Add(currencyDefinition);
			}
			else
			{
				CurrencyNameWithAmount data = new(name, amount);
				_currencyNameWithAmount.Add(data);
			}
		}

		private bool CheckCurrencyAlreadyMigrated(string name, out CurrencyNameWithAmount currencyDefinition)
		{
			CurrencyNameWithAmount item = _currencyNameWithAmount.Find(x => x.Object == name);

			if (item == null)
			{
				currencyDefinition = null;
				return false;
			}

			currencyDefinition = item;
			return true;
		}

		protected void RemoveItemInAllMails(string targetItemName)
		{
			RemoveAllItemInMails(targetItemName, _mailBoxSaveData.NormalMails);
			RemoveAllItemInMails(targetItemName, _mailBoxSaveData.MigrationMails);
		}

		/// <summary>
		/// In each mail, only the first entry with this name is removed. Mails with no item array
		/// are skipped.
		/// </summary>
		protected void RemoveAllItemInMails(string targetItemName, List<Mail> mailList)
		{
			foreach (Mail mail in mailList)
			{
				if (mail.ItemIDWithAmount != null)
				{
					List<ItemDefinitionNameWithAmount> itemDefinitionNameWithAmounts =
						mail.ItemIDWithAmount.ToList();

					ItemDefinitionNameWithAmount targetItemDefinitionNameWithAmount =
						itemDefinitionNameWithAmounts.Find(x => x.Object == targetItemName);

					if (targetItemDefinitionNameWithAmount != null)
					{
						itemDefinitionNameWithAmounts.Remove(targetItemDefinitionNameWithAmount);
						mail.ItemIDWithAmount = itemDefinitionNameWithAmounts.ToArray();
					}
				}
			}
		}

		protected int GetItemCountInAllMails(string targetItemName)
		{
			return GetItemCountInMails(targetItemName, _mailBoxSaveData.NormalMails) +
			       GetItemCountInMails(targetItemName, _mailBoxSaveData.MigrationMails);
		}

		/// <summary>
		/// Adds up every matching entry in every mail of the list that has items.
		/// </summary>
		protected int GetItemCountInMails(string targetItemName, List<Mail> mailList)
		{
			return mailList
				.Where(mail => mail.ItemIDWithAmount != null)
				.SelectMany(mail => mail.ItemIDWithAmount.Where(x => x.Object == targetItemName))
				.Sum(item => item.Amount);
		}

		/// <summary>
		/// Both lists are always processed, because each call is stored before the results are
		/// combined.
		/// </summary>
		protected bool ChangeItemInAllMails(string lastItemName, string changeItemName)
		{
			bool normalMailsChanged = ChangeAllItemInMails(lastItemName, changeItemName, _mailBoxSaveData.NormalMails);
			bool migrationMailsChanged =
				ChangeAllItemInMails(lastItemName, changeItemName, _mailBoxSaveData.MigrationMails);
			
			return normalMailsChanged || migrationMailsChanged;
		}

		/// <summary>
		/// Replaces the first matching entry in each mail with a new entry that keeps the amount
		/// and sits at the end of the array. The return value and _hasReplacedItem say whether any
		/// mail changed.
		/// </summary>
		protected bool ChangeAllItemInMails(string lastItemName, string changeItemName, List<Mail> mailList)
		{
			bool changed = false;
	
			foreach (Mail mail in mailList)
			{
				if (mail.ItemIDWithAmount != null)
				{
					List<ItemDefinitionNameWithAmount> itemDefinitionNameWithAmounts = mail.ItemIDWithAmount.ToList();
		
					ItemDefinitionNameWithAmount targetItemDefinitionNameWithAmount =
						itemDefinitionNameWithAmounts.Find(x => x.Object == lastItemName);

					if (targetItemDefinitionNameWithAmount != null)
					{
						itemDefinitionNameWithAmounts.Remove(targetItemDefinitionNameWithAmount);
						ItemDefinitionNameWithAmount changeItem = new(changeItemName,
							targetItemDefinitionNameWithAmount.Amount);
						itemDefinitionNameWithAmounts.Add(changeItem);
						mail.ItemIDWithAmount = itemDefinitionNameWithAmounts.ToArray();
						changed = true;
					}
				}
			}
			_hasReplacedItem |= changed;
			return changed;
		}

		protected void ChangeItemInMail(string catalogID, string itemNameToChange, string changeItemName)
		{
			List<Mail>
				normalMailsInMails =
					_mailBoxSaveData.NormalMails.FindAll(x =>
						x.CatalogID ==
						catalogID); // 범위가 한정되지만, 같은 CatalogID가 여러 개일 수 있기 대문에 FindAll로 걸러서 foreach에 넣음.

			ChangeItemInMails(normalMailsInMails, itemNameToChange, changeItemName);

			List<Mail>
				migrationMailsInMails =
					_mailBoxSaveData.MigrationMails.FindAll(x =>
						x.CatalogID ==
						catalogID); // 범위가 한정되지만, 같은 CatalogID가 여러 개일 수 있기 대문에 FindAll로 걸러서 foreach에 넣음.

			ChangeItemInMails(migrationMailsInMails, itemNameToChange, changeItemName);
		}

		/// <summary>
		/// Merges into an existing entry of the new name. For example, mail [A:2, B:3] with A
		/// changed to B becomes [B:5]. When the new name is absent, its ItemDefinition is looked up
		/// from the InventorySystemManager and added with A's amount. Every mail with items gets
		/// its array reassigned, even if nothing changed.
		/// </summary>
		private void ChangeItemInMails(List<Mail> mailInMails, string itemNameToChange, string changeItemName)
		{
			if (mailInMails.Count <= 0) return;

			foreach (Mail mail in mailInMails)
			{
				if (mail.ItemIDWithAmount != null)
				{
					List<ItemDefinitionNameWithAmount> itemDefinitionNameWithAmounts = mail.ItemIDWithAmount.ToList();

					ItemDefinitionNameWithAmount targetItemDefinitionNameWithAmount =
						itemDefinitionNameWithAmounts.Find(x => x.Object == itemNameToChange);

					if (targetItemDefinitionNameWithAmount != null)
					{
						itemDefinitionNameWithAmounts.Remove(targetItemDefinitionNameWithAmount);
						ItemDefinitionNameWithAmount targetItemWithAmount = itemDefinitionNameWithAmounts.Find(x => x.Object == changeItemName);

						if (targetItemWithAmount != null)
						{
							targetItemWithAmount.Amount += targetItemDefinitionNameWithAmount.Amount;
						}
						else
						{
							var targetItemDefinition =
								Opsive.UltimateInventorySystem.Core.InventorySystemManager.GetItemDefinition(
									changeItemName);
							itemDefinitionNameWithAmounts.Add(new ItemDefinitionNameWithAmount(new ObjectWithAmount<ItemDefinition>(targetItemDefinition, targetItemDefinitionNameWithAmount.Amount)));
						}
					}

					mail.ItemIDWithAmount = itemDefinitionNameWithAmounts.ToArray();
				}
			}
		}

		#endregion

		#region 퀘스트

		private void Initialize()
		{
			_changedQuestDataList.Clear();
		}

		/// <summary>
		/// Quest state lives in the dialogue save, so that data is loaded first. Every quest asset
		/// under Resources/QuestDatabases is registered so that GetQuestAsset can find it, and the
		/// individual NPC quest data is loaded. EndQuestDataMigration saves that data.
		/// </summary>
		protected void StartQuestDataMigration()
		{
			Initialize();

			LoadAndDeserializeDialogueSaveData();

			var databases = Resources.LoadAll<QuestDatabase>("QuestDatabases");
			foreach (var quest in databases.Where(x => x != null && x.questAssets is not null)
				         .SelectMany(x => x.questAssets))
			{
				QuestMachine.RegisterQuestAsset(quest);
			}

			_individualNpcQuestDataHandler = new IndividualNPCQuestDataHandler(
				Load<Dictionary<string, IndividualNpcQuestDataSet>>("System_IndividualNPCQuestData", new Dictionary<string, IndividualNpcQuestDataSet>()),
				Load<Dictionary<string, IndividualDeliveryQuestDataSet>>("System_IndividualNPCQuestData_DeliveryQuestData", new()));
		}

		/// <summary>
		/// Dropped entries are neither written back nor destroyed in PostMigration.
		/// </summary>
		protected void ResetChangedQuestDataList()
		{
			_changedQuestDataList.Clear();
		}

		/// <summary>
		/// Saves only the individual NPC quest data. The quest bytes themselves are written later,
		/// in PostMigration.
		/// </summary>
		protected void EndQuestDataMigration()
		{
			QuestMachine.UnregisterAllQuestAssets();

			Save("System_IndividualNPCQuestData",
				_individualNpcQuestDataHandler.DefaultDataSets);

			Save("System_IndividualNPCQuestData_DeliveryQuestData",
				_individualNpcQuestDataHandler.DeliveryDataSets);
		}

		/// <summary>
		/// Returns the cached clone when there is one. Otherwise it clones and restores the quest
		/// on first use. A quest that is not found returns null and is not cached, so each later
		/// call searches again.
		/// </summary>
		protected PixelCrushers.QuestMachine.Quest GetQuest(string questID)
		{
			if (_changedQuestDataList.ContainsKey(questID)) return _changedQuestDataList[questID].Quest;

			SetQuestDataForMigration(questID, out PixelCrushers.QuestMachine.Quest questInstance);
			return questInstance;
		}

		/// <summary>
		/// When the quest is not found, nothing is added to the dictionary and the indexer throws
		/// KeyNotFoundException.
		/// </summary>
		protected QuestDataForMigration GetQuestMigrationData(string questID)
		{
			if (_changedQuestDataList.ContainsKey(questID)) return _changedQuestDataList[questID];

			SetQuestDataForMigration(questID, out PixelCrushers.QuestMachine.Quest _);
			return _changedQuestDataList[questID];
		}

		/// <summary>
		/// The asset is cloned so that edits do not change the shared asset. The saved bytes,
		/// including game value overrides, are restored into the clone, and the key and index are
		/// kept for writing back.
		/// </summary>
		private void SetQuestDataForMigration(string questID, out PixelCrushers.QuestMachine.Quest questInstance)
		{
			var questAsset = QuestMachine.GetQuestAsset(questID);

			var questSaveData = FindQuestData(questID, out var questDataKey);

			if (questSaveData == null)
			{
				questInstance = null;
				return;
			}

			var index = questSaveData.staticQuestIds.FindIndex(x => x.Equals(questID));

			questInstance = questAsset.Clone();

			QuestStateSerializer.DeserializeInto(questInstance, questSaveData.staticQuestData[index].bytes,
				deserializeGameValueOverrides: true);

			QuestDataForMigration questDataForMigration = new(questInstance, questSaveData, questDataKey, index);

			_changedQuestDataList.Add(questID, questDataForMigration);
		}

		private QuestNode GetQuestNode(string questID, string nodeID)
		{
			PixelCrushers.QuestMachine.Quest quest = GetQuest(questID);

			return quest != null ? quest.GetNode(nodeID) : null;
		}

		protected bool CheckQuestState(string questID, QuestState questState)
		{
			PixelCrushers.QuestMachine.Quest quest = GetQuest(questID);

			return quest == null ? questState == QuestState.WaitingToStart : quest.GetState() == questState;
		}

		protected void SetQuestNodeState(string questID, string nodeID, QuestNodeState questNodeState)
		{
			GetQuestNode(questID, nodeID)?.SetStateRaw(questNodeState);
		}

		protected void SetQuestState(string questID, QuestState questNodeState)
		{
			PixelCrushers.QuestMachine.Quest quest = GetQuest(questID);

			if (quest == null) return;

			quest.SetStateRaw(questNodeState);
		}

		protected bool CheckQuestNodeState(string questID, string checkNodeID, QuestNodeState questNodeState)
		{
			var quest = GetQuest(questID);

			if (quest == null) return false;

			var questNode = quest.GetNode(checkNodeID);

			if (questNode != null) return (questNode.GetState() == questNodeState);

			Debug.LogError($"[Migration] 퀘스트 '{quest.id.value}' 에 퀘스트 노드 '{checkNodeID}' 가 존재하지 않습니다.");
			return false;
		}

		/// <summary>
		/// Scans every record. The greedy pattern spans from the first "staticQuestIds" to the last
		/// "staticQuestData", and the ID is searched for with its quotes, so "Q1" does not match
		/// "Q10". The first record that contains the ID wins.
		/// </summary>
		private QuestListContainer.SaveData FindQuestData(string questID, out string questDataKey)
		{
			foreach (var record in _savedGameData.Dict)
			{
				var matches = Regex.Matches(record.Value.data, "staticQuestIds.+staticQuestData");

				if (matches.Count <= 0) continue;
				if (matches[0].ToString().Contains("\"" + questID + "\""))
				{
					questDataKey = record.Key;
					return SaveSystem.Deserialize<QuestListContainer.SaveData>(_savedGameData.GetData(questDataKey));
				}
			}

			Debug.LogError($"[Migration] 퀘스트 '{questID}' 가 존재하지 않습니다.");

			questDataKey = null;
			return null;
		}

		/// <summary>
		/// A blank quest ID throws before the handler is called.
		/// </summary>
		protected void GiveQuestToNPCQuestAction(string questID, string npcName)
		{
			if (string.IsNullOrWhiteSpace(questID))
				throw new InvalidOperationException("[MigrationScript.GiveQuestToNPCQuestAction] questID가 지정되지 않았습니다.");
			
			_individualNpcQuestDataHandler.GiveIndividualQuest(questID, npcName);
		}

		/// <summary>
		/// A blank title throws. Errors from the handler are logged and not rethrown.
		/// </summary>
		protected void SetConversationDataQuestAction(string questID, string conversationTitle, int conversationEntryID)
		{
			if (string.IsNullOrWhiteSpace(conversationTitle))
				throw new InvalidOperationException("[MigrationScript.SetConversationDataQuestAction] questID가 지정되지 않았습니다.");

			try
			{
				_individualNpcQuestDataHandler.SetConversationData(conversationTitle, conversationEntryID, questID);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		/// <summary>
		/// The record is deserialized again for each quest instead of reusing the cached
		/// QuestSaveData. That way, when two quests share a record, the second write keeps the
		/// first. The scene index is preserved, and the clone is destroyed after its bytes are
		/// stored.
		/// </summary>
		private void SetQuestDataToGameData()
		{
			if (_changedQuestDataList.Count <= 0) return;

			foreach (var questData in _changedQuestDataList)
			{
				var questSaveData = SaveSystem.Deserialize<QuestListContainer.SaveData>(_savedGameData.GetData(questData.Value.QuestDataKey));
				questSaveData.staticQuestData[questData.Value.QuestIndex].bytes =
					QuestStateSerializer.Serialize(questData.Value.Quest);

				_savedGameData.SetData(questData.Value.QuestDataKey,
					_savedGameData.GetDataInfo(questData.Value.QuestDataKey).sceneIndex,
					SaveSystem.Serialize(questSaveData));
				
				UnityEngine.Object.Destroy(questData.Value.Quest);
			}
		}

		/// <summary>
		/// There is no cache check here, and the result is added with Dictionary.Add. Calling it
		/// twice for the same ID, or after GetQuest has cached that ID, throws on the duplicate
		/// key.
		/// </summary>
		protected PixelCrushers.QuestMachine.Quest GetQuestInPlayerStoryData(string questID)
		{
			SetQuestDataForMigrationInPlayerStoryData(questID, out PixelCrushers.QuestMachine.Quest questInstance);
			return questInstance;
		}

		private void SetQuestDataForMigrationInPlayerStoryData(string questID, out PixelCrushers.QuestMachine.Quest questInstance)
		{
			var questAsset = QuestMachine.GetQuestAsset(questID);

			var questSaveData = FindQuestDataInPlayerStoryData(questID, out var questDataKey);

			if (questSaveData == null)
			{
				questInstance = null;
				return;
			}

			var index = questSaveData.staticQuestIds.FindIndex(x => x.Equals(questID));

			questInstance = questAsset.Clone();

			QuestStateSerializer.DeserializeInto(questInstance, questSaveData.staticQuestData[index].bytes,
				deserializeGameValueOverrides: true);

			QuestDataForMigration questDataForMigration = new(questInstance, questSaveData, questDataKey, index);

			_changedQuestDataList.Add(questID, questDataForMigration);
		}

		/// <summary>
		/// Looks only in the "Player" record; the first regex match must contain the quoted ID.
		/// </summary>
		private QuestListContainer.SaveData FindQuestDataInPlayerStoryData(string questID, out string questDataKey)
		{
			if (_savedGameData.Dict.TryGetValue("Player", out var record))
			{
				var matches = Regex.Matches(record.data, "staticQuestIds.+staticQuestData");

				if (matches.Count <= 0)
				{
					Debug.LogError($"[Migration] 퀘스트 '{questID}' 가 존재하지 않습니다.");
					questDataKey = null;
					return null;
				}

				if (matches[0].ToString().Contains("\"" + questID + "\""))
				{
					questDataKey = "Player";
					return SaveSystem.Deserialize<QuestListContainer.SaveData>(_savedGameData.GetData(questDataKey));
				}
			}

			Debug.LogError($"[Migration] 퀘스트 '{questID}' 가 존재하지 않습니다.");
			questDataKey = null;
			return null;
		}

		/// <summary>
		/// Works like the Player search, but looks in the record named by questContainerID.
		/// </summary>
		protected QuestListContainer.SaveData FindQuestDataInQuestContainer(string questID, string questContainerID ,out string questDataKey)
		{
			if (_savedGameData.Dict.TryGetValue(questContainerID, out var record))
			{
				var matches = Regex.Matches(record.data, "staticQuestIds.+staticQuestData");

				if (matches.Count <= 0)
				{
					Debug.LogError($"[Migration] 퀘스트 '{questID}' 가 존재하지 않습니다.");
					questDataKey = null;
					return null;
				}

				if (matches[0].ToString().Contains("\"" + questID + "\""))
				{
					questDataKey = questContainerID;
					return SaveSystem.Deserialize<QuestListContainer.SaveData>(_savedGameData.GetData(questDataKey));
				}
			}

			Debug.LogError($"[Migration] 퀘스트 '{questID}' 가 존재하지 않습니다.");
			questDataKey = null;
			return null;
		}

		/// <summary>
		/// Returns the whole Player container for direct editing. Pass it back through
		/// SaveQuestData to store the changes.
		/// </summary>
		protected QuestListContainer.SaveData FindQuestDataInPlayerStoryData(out string questDataKey)
		{
			if (_savedGameData.Dict.TryGetValue("Player", out var _))
			{
				questDataKey = "Player";
				return SaveSystem.Deserialize<QuestListContainer.SaveData>(_savedGameData.GetData(questDataKey));
			}

			Debug.LogError($"[Migration] 퀘스트 데이터 'Player' 가 존재하지 않습니다.");
			questDataKey = null;
			return null;
		}
		
		/// <summary>
		/// Keeps the record's existing scene index when its text is replaced.
		/// </summary>
		protected void SaveQuestData(string questDataKey, QuestListContainer.SaveData questSaveData)
		{
			_savedGameData.SetData(questDataKey,
				_savedGameData.GetDataInfo(questDataKey).sceneIndex,
				SaveSystem.Serialize(questSaveData));
		}

		#endregion

		#region 대화

		/// <summary>
		/// Loads only while _savedGameData is null, so repeated calls reuse the same object until
		/// SerializeAndSaveDialogueSaveData clears it.
		/// </summary>
		protected void LoadAndDeserializeDialogueSaveData()
		{
			if (_savedGameData != null) return;

			var dialogueData = Load("Player_Dialogue", string.Empty);
			_savedGameData = SaveSystem.Deserialize<PixelCrushers.SavedGameData>(dialogueData);
		}

		/// <summary>
		/// Setting the field to null means the next migration run loads fresh dialogue data.
		/// </summary>
		private void SerializeAndSaveDialogueSaveData()
		{
			if (_savedGameData == null) return;

			var serializedData = SaveSystem.Serialize(_savedGameData);
			Save("Player_Dialogue", serializedData);

			_savedGameData = null;
		}

		/// <summary>
		/// Each call builds a new parser and parses the conversation string again.
		/// </summary>
		protected bool CheckSimStatus(int conversationId, int entryId, SimStatus simStatus)
		{
			LoadAndDeserializeDialogueSaveData();
			SimStatusParser parser = new(_savedGameData, conversationId);

			if (parser.IsValid)
				return parser.CheckSimStatus(entryId.ToString(), simStatus);

			Debug.LogWarning($"[Migration] (conversation={conversationId}, entry={entryId})에 대응하는 데이터가 없거나 오류가 있습니다.");
			return false;
		}

		/// <summary>
		/// The record is stored with scene index -1, and so are the other dialogue writes below.
		/// </summary>
		protected void SetSimStatus(int conversationId, int entryId, SimStatus simStatus)
		{
			LoadAndDeserializeDialogueSaveData();
			SimStatusParser parser = new(_savedGameData, conversationId);

			if (parser.IsValid) parser.SetSimStatus(entryId.ToString(), simStatus);
			else
			{
				Debug.LogWarning($"[Migration] (conversation={conversationId}, entry={entryId})에 대응하는 데이터가 없거나 오류가 있습니다.");
				return;
			}

			_savedGameData.SetData("DialogueData", -1, parser.GetData());
		}

		/// <summary>
		/// Expects _savedGameData to be loaded already. If it is null, the parser comes back
		/// invalid and only a warning is logged.
		/// </summary>
		protected void SetSimStatusWithoutDeserialize(int conversationId, int entryId, SimStatus simStatus)
		{
			SimStatusParser parser = new(_savedGameData, conversationId);

			if (parser.IsValid) parser.SetSimStatus(entryId.ToString(), simStatus);
			else
			{
				Debug.LogWarning($"[Migration] (conversation={conversationId}, entry={entryId})에 대응하는 데이터가 없거나 오류가 있습니다.");
				return;
			}

			_savedGameData.SetData("DialogueData", -1, parser.GetData());
		}

		/// <summary>
		/// Returns null when the conversation has no SimX data. The entry IDs are returned as
		/// strings.
		/// </summary>
		public string[] GetAllDialogueEntryIDInConversation(int conversationId)
		{
			LoadAndDeserializeDialogueSaveData();

			SimStatusParser parser = new(_savedGameData, conversationId);

			if (parser.IsValid) return parser.GetAllDialogueEntryIndex(conversationId);

			Debug.LogWarning($"[Migration] (conversation={conversationId})에 대응하는 데이터가 없거나 오류가 있습니다.");
			return null;
		}

		/// <summary>
		/// In the error branch ParsedVariable is always null, because an invalid parser never sets
		/// it.
		/// </summary>
		protected object GetDialogueVariable(string id)
		{
			LoadAndDeserializeDialogueSaveData();

			VariableParser parser = new(_savedGameData, id);

			if (parser.IsValid)
				return parser.ParsedVariable;

			Debug.LogError($"[Migration] (variable={id})를 가져오려 시도했으나 대응하는 데이터가 " +
			               $"없거나 오류가 있습니다. (변수 유형 : {parser.ParsedVariable?.GetType().Name})");
			return null;
		}

		/// <summary>
		/// The pattern match needs the exact boxed type. For example, a stored "5" parses to int,
		/// so asking for float logs an error and returns 0.
		/// </summary>
		protected T GetDialogueVariable<T>(string id)
		{
			LoadAndDeserializeDialogueSaveData();

			VariableParser parser = new(_savedGameData, id);

			if (parser.IsValid && parser.ParsedVariable is T variable)
				return variable;

			Debug.LogError($"[Migration] {typeof(T).Name} 타입으로 (variable={id})를 가져오려 시도했으나 대응하는 데이터가 " +
			               $"없거나 오류가 있습니다. (변수 유형 : {parser.ParsedVariable?.GetType().Name})");
			return default;
		}

		/// <summary>
		/// 변수로 선언된 날짜를 GameDateTime 타입으로 가져옵니다.
		/// </summary>
		/// <param name="id"> 변수 id입니다. </param>
		protected GameDateTime GetDialogueVariableAsDateTime(string id)
		{
			// Only a quoted value parses as string; any other value falls back to System_GameTime.
			var dateString = GetDialogueVariable<string>(id);
			if (!GameDateTime.TryParse(dateString, out var dateTime)) return System_GameTime;

			return dateTime;
		}

		/// <summary>
		/// The new value is written exactly as VariableParser formats it, so a string is written
		/// with quotes.
		/// </summary>
		protected void SetDialogueVariable(string id, object value)
		{
			LoadAndDeserializeDialogueSaveData();
			VariableParser parser = new(_savedGameData, id);

			if (parser.IsValid)
				parser.ParsedVariable = value;
			else
			{
				Debug.LogWarning($"[Migration] (variable={id})에 대응하는 데이터가 없거나 오류가 있습니다.");
				return;
			}

			// Every match of the variable's pattern in the record gets the new text.
			_savedGameData.SetData("DialogueData", -1, parser.GetData());
		}

		/// <summary>
		/// For each entry, the check and the write each build their own parser, and each write is
		/// stored right away, so the next check sees the previous writes. Entry IDs go through
		/// int.Parse, which throws on any non-numeric key.
		/// </summary>
		protected void ChangeAllDialogueEntriesSimStatusInConversation(int conversationID, SimStatus simStatus)
		{
			var dialogueEntryIDList = GetAllDialogueEntryIDInConversation(conversationID);

			if (dialogueEntryIDList == null || dialogueEntryIDList.Any() == false)
			{
				Debug.LogError($"[{nameof(MigrationScript)}] '{conversationID}' 를 Title로 가진 대화가 존재하지 않습니다.");
				return;
			}

			LoadAndDeserializeDialogueSaveData();

			foreach (string id in dialogueEntryIDList)
			{
				if (!CheckSimStatus(conversationID, int.Parse(id), simStatus))
				{
					SetSimStatusWithoutDeserialize(conversationID, int.Parse(id), simStatus);
				}
			}
		}

		#endregion

		#region 도감

		/// <summary>
		/// On failure TryLoad leaves the field null, and the later helpers that index the array
		/// need it to be loaded.
		/// </summary>
		protected void LoadEncyclopediaData()
		{
			if (!TryLoad(_encyclopediaDataSaveKey, out _encyclopediaSaveData))
				Debug.LogError("[도감 데이터 마이그레이션] 저장된 도감 데이터가 존재하지 않습니다. 저장키 혹은 세이브데이터를 확인해주세요.");
		}

		protected void SaveMigratedEncyclopediaData()
		{
			if (_encyclopediaSaveData != null)
				Save(_encyclopediaDataSaveKey, _encyclopediaSaveData);
		}

		/// <summary>
		/// Example: progress 3 of a total of 4 gives 75, so a reward that needs 70 qualifies. An
		/// unknown reward ID returns false.
		/// </summary>
		protected bool IsSavedThemeRewardQualified(string rewardID)
		{
			// Reward가 없을 경우
			if (!Encyclopedia.LevelThemeRewardIDLookupTable.TryGetValue(rewardID, out var data))
				return false;

			var (levelThemeType, reward) = data;

			var type = (Encyclopedia.DataType)reward.CategoryType;
			var progress = GetSavedThemeProgress(levelThemeType, type);
			var progressTotal = Encyclopedia.GetThemeProgressTotal(levelThemeType, type);

			var percentage = (progress / progressTotal) * 100;

			// NaN일 경우 0으로 나누어졌을 경우 (0.0f == progressTotal : TRUE)
			if (float.IsNaN(percentage)) return false;

			return reward.Percentage <= percentage;
		}

		protected bool IsSavedThemeRewardReceived(string rewardID)
		{
			var variableID = Encyclopedia.GetThemeRewardReceivedVariableByID(rewardID);

			// Reads the bool cache; a variable that was never set counts as not received.
			return GetGlobalVariable(variableID, false);
		}

		protected void SetSavedThemeRewardReceived(string rewardID, bool state = true)
		{
			var variableID = Encyclopedia.GetThemeRewardReceivedVariableByID(rewardID);

			SetGlobalVariable(variableID, state);
		}

		/// <summary>
		/// Adds up one score per content of the category that has this level theme and appears in
		/// the save. The category lookup with First throws when no category has this type. Contents
		/// missing from the save are skipped, because the default tuple has a null ID.
		/// </summary>
		protected float GetSavedThemeProgress(LevelThemeType levelThemeType, Encyclopedia.DataType categoryType)
		{
			var category =
				Encyclopedia.ContentData.Contents.First(content => content.DataType == categoryType);

			if (category.Pages == null)
				throw new NullReferenceException($"[{nameof(MigrationScript)}] 도감 분류 {categoryType}을 찾을 수 없습니다.");

			var contents = category.Pages.OfType<EncyclopediaInfo>()
				.Where(page => page.LevelThemeType == levelThemeType);
			var score = 0f;

			foreach (var content in contents)
			{
				var savedContent =
					_encyclopediaSaveData.FirstOrDefault(pair => pair.ID == content.DataIdentifier);

				if (savedContent.ID == null)
					continue;

				var taskScore = GetTaskScore(content.Container);

				// Recipe의 경우, UnlockLevel이 0 초과면 (레시피를 확인한 상태) 해금 보상을 줌
				if (categoryType == Encyclopedia.DataType.Consumable &&
				    Encyclopedia.IsUnlocked(savedContent.Data.UnlockLevel))
					taskScore += 1;

				score += taskScore;
			}

			return score;

			// A content scores the lowest tier among its tasks, so one weak task holds the score
			// down; a content with no tasks scores 0.
			int GetTaskScore<T>(TaskContainer<T> taskContainer) where T : Task
			{
				if (taskContainer.Tasks.Count == 0) return 0;

				var minTier = int.MaxValue;

				foreach (var task in taskContainer.Tasks)
				{
					minTier = Mathf.Min(minTier, GetTier(task));
				}

				return minTier;
			}

			int GetTier(Task task)
			{
				return GetHighestTierIndex(task) + 1;
			}

			// Returns the last tier whose goal the variable's value reaches. For goals [1, 5, 10]
			// and a value of 6, the index is 1 and the tier is 2. A value of 0 gives -1 and tier
			// 0.
			int GetHighestTierIndex(Task task)
			{
				return Array.FindLastIndex(task.GoalScoresForEachTiers,
					goalScore => GetGlobalVariable<int>(task.VariableID, 0) >= goalScore);
			}
		}

		/// <summary>
		/// An unknown ID makes FindIndex return -1, and indexing with it throws; the three helpers
		/// below behave the same.
		/// </summary>
		protected int GetRecipeUseCount(string dataID)
		{
			var targetIndex =
				Array.FindIndex(_encyclopediaSaveData, x => x.Item1.Equals(dataID));

			return _encyclopediaSaveData[targetIndex].Data.UseCount;
		}

		protected void SetRecipeUseCount(string dataID, int useCount)
		{
			var targetIndex =
				Array.FindIndex(_encyclopediaSaveData, x => x.Item1.Equals(dataID));

			_encyclopediaSaveData[targetIndex].Data.UseCount = useCount;
		}

		protected void IncreaseRecipeUseCount(string dataID)
		{
			var targetIndex =
				Array.FindIndex(_encyclopediaSaveData, x => x.Item1.Equals(dataID));

			_encyclopediaSaveData[targetIndex].Data.UseCount++;
		}

		protected void DecreaseRecipeUseCount(string dataID)
		{
			var targetIndex =
				Array.FindIndex(_encyclopediaSaveData, x => x.Item1.Equals(dataID));

			_encyclopediaSaveData[targetIndex].Data.UseCount--;
		}

		#endregion

		#region 인벤토리

		/// <summary>
		/// Writes the inventory as JSON only when it was loaded during this run.
		/// </summary>
		private void SerializeInventory()
		{
			if (!_useInventory) return;

			Save("Player_Inventory", JsonUtility.ToJson(_inventorySaveData));
		}

		/// <summary>
		/// Loads the inventory JSON once per run and rebuilds the key list; the flag is set first,
		/// so later calls return at once.
		/// </summary>
		private void DeserializeInventorySaveData()
		{
			if (_useInventory) return;

			_useInventory = true;

			var jsonString = Load("Player_Inventory", string.Empty);
			_inventorySaveData = JsonUtility.FromJson<SaveData>(jsonString);

			InitializeInventorySaveKeyList();
		}

		/// <summary>
		/// 플레이어의 인벤토리에 특정 아이템이 있는 지 확인합니다.
		/// </summary>
		/// <param name="inventoryType"> 인벤토리 종류를 고릅니다. </param>
		/// <param name="itemDefinitionID"> 아이템의 ID를 입력하세요. </param>
		/// <param name="saveKey"> 세이브키 단어를 입력하세요. </param>
		/// <param name="collectionName"> 인벤토리 안에 서랍 이름을 입력하세요.(대부분 안씁니다.) </param>
		protected bool CheckIfItemIsInInventory(InventoryType inventoryType, uint itemDefinitionID, string saveKey,
			string collectionName = "")
		{
			DeserializeInventorySaveData();

			// When no processor fits the inventory type, the result is false.
			var migrationProcessor = InventoryMigrationProcessor.GetAppropriateMigrationProcessor(inventoryType);

			if (migrationProcessor == null) return false;

			return CheckIfItemIsInInventory(saveKey, itemDefinitionID, collectionName, migrationProcessor);
		}
		/// <summary>
		/// Returns null when the save key or the item saver record is missing.
		/// </summary>
		protected List<ItemAmount> GetItemAmountsInInventory(InventoryType inventoryType, string saveKey,
			string collectionName = "")
		{
			DeserializeInventorySaveData();

			var migrationProcessor = InventoryMigrationProcessor.GetAppropriateMigrationProcessor(inventoryType);

			return GetAllItemAmountsListInInventory(saveKey, collectionName, migrationProcessor);
		}

		/// <summary>
		/// Only inventories that hold the item are read, and stacks from every inventory, storage
		/// boxes included, are added together.
		/// </summary>
		protected int GetItemAmountInAllInventory(uint itemDefinitionID)
		{
			DeserializeInventorySaveData();

			int amount = 0;

			foreach (var inventory in _inventorySaveKeyList)
			{
				if (CheckIfItemIsInInventory(inventory.InventoryType, itemDefinitionID, inventory.SaveKey))
				{
					var itemInInventory = GetItemAmountsInInventory(inventory.InventoryType, inventory.SaveKey);
					
					var targetItems
						= itemInInventory.FindAll(x => x.Item.ItemDefinitionID == itemDefinitionID);

					if (targetItems.Count > 0)
					{
						amount += targetItems.Sum(foundItem => foundItem.Amount);
					}
				}
			}
			return amount;
		}

		/// <summary>
		/// 플레이어의 인벤토리에서 특정 아이템을 지웁니다.
		/// </summary>
		/// <param name="inventoryType"> 인벤토리 종류를 고릅니다. </param>
		/// <param name="itemDefinitionID"> 아이템의 ID를 입력하세요. </param>
		/// <param name="saveKey"> 세이브키 단어를 입력하세요. </param>
		/// <param name="amount"> 제거할 수량을 입력하세요. (기본값 = -1 : 스택에 있는 모든 수량을 지웁니다.) </param>
		/// <param name="collectionName"> 서랍 이름을 입력하세요. (대부분 안씁니다.) </param>
		protected void RemoveItemFromInventory(InventoryType inventoryType, uint itemDefinitionID, string saveKey,
			int amount = -1, string collectionName = "")
		{
			DeserializeInventorySaveData();

			var migrationProcessor = InventoryMigrationProcessor.GetAppropriateMigrationProcessor(inventoryType);

			RemoveItemFromInventory(saveKey, itemDefinitionID, migrationProcessor, amount, collectionName);
		}

		/// <summary>
		/// Removes each listed stack by its definition ID and amount.
		/// </summary>
		protected void RemoveAllItemInInventory(InventoryType inventoryType, string saveKey,
			string collectionName = "")
		{
			DeserializeInventorySaveData();

			var migrationProcessor = InventoryMigrationProcessor.GetAppropriateMigrationProcessor(inventoryType);

			foreach (ItemAmount itemAmount in GetAllItemAmountsListInInventory(saveKey, collectionName,
				         migrationProcessor))
			{
				RemoveItemFromInventory(saveKey, itemAmount.Item.ItemDefinitionID, migrationProcessor,
					itemAmount.Amount, collectionName);
			}
		}

		/// <summary>
		/// Removes every stack of the item from every listed inventory.
		/// </summary>
		protected void RemoveItemInAllInventory(uint itemDefinitionID)
		{
			DeserializeInventorySaveData();

			foreach (var inventory in _inventorySaveKeyList)
			{
				if (CheckIfItemIsInInventory(inventory.InventoryType, itemDefinitionID, inventory.SaveKey))
					RemoveItemFromInventory(inventory.InventoryType, itemDefinitionID, inventory.SaveKey);
			}
		}

		/// <summary>
		/// Removes one unit from the first inventory in list order that holds the item, then stops;
		/// built-in inventories come before storage boxes.
		/// </summary>
		protected void RemoveOneItemInAllInventory(uint itemDefinitionID)
		{
			DeserializeInventorySaveData();

			foreach (var inventory in _inventorySaveKeyList)
			{
				if (CheckIfItemIsInInventory(inventory.InventoryType, itemDefinitionID, inventory.SaveKey))
				{
					RemoveItemFromInventory(inventory.InventoryType, itemDefinitionID, inventory.SaveKey, 1);
					break;
				}
			}
		}

		/// <summary>
		/// Returns false, with size 0, when the player inventory key is missing.
		/// </summary>
		protected bool TryGetPlayerInventorySize(out int size)
		{
			size = 0;
			DeserializeInventorySaveData();

			if (!TryGetDeserializedData(SAVE_KEY_PLAYER_INVENTORY, out var data, out _))
				return false;

			using PlayerInventoryMigrationProcessor processor = new();

			size = processor.GetInventorySize(data);

			return true;
		}
		
		/// <summary>
		/// 인벤토리에 있는 슬롯의 수를 지정한 사이즈만큼 변경합니다.
		/// </summary>
		/// <param name="size">변경할 인벤토리의 사이즈(int).</param>
		protected void ModifyPlayerInventorySize(int size)
		{
			// Re-serializes into the same Serialization wrapper and stores it back, as the other
			// inventory edits do.
			DeserializeInventorySaveData();

			if (!TryGetDeserializedData(SAVE_KEY_PLAYER_INVENTORY, out var data, out var serializedData))
				return;

			using PlayerInventoryMigrationProcessor processor = new();

			processor.ModifyInventorySize(data, size);

			serializedData.Serialize(data, true);
			_inventorySaveData.Set(SAVE_KEY_PLAYER_INVENTORY, serializedData);
		}

		/// <summary>
		/// The slot snapshot is set only while the action runs and is cleared afterwards. The
		/// processor is disposed when the method ends.
		/// </summary>
		protected void MigrateEquipmentInventory(string saveKey, PlayerEquipmentMigrationProcessor.ItemSlotsSnapshot slotsSnapshot,
			Action<PlayerEquipmentMigrationProcessor, object> action)
		{
			DeserializeInventorySaveData();
			
			if (!TryGetDeserializedData(saveKey, out var data, out var serializedData))
				return;

			using PlayerEquipmentMigrationProcessor processor = new();

			processor.SetSlotSnapshot(slotsSnapshot);
			action?.Invoke(processor, data);
			processor.SetSlotSnapshot(null);
			
			serializedData.Serialize(data, true);
			_inventorySaveData.Set(saveKey, serializedData);
		}

		/// <summary>
		/// Removes every amount (-1) of the item from each save key that starts with the store
		/// prefix.
		/// </summary>
		protected void RemoveItemInAllStoreInventory(uint itemDefinitionID)
		{
			DeserializeInventorySaveData();
			List<uint> itemIDList = GetItemIDsFromItemSaver(itemDefinitionID);

			if (itemIDList.Count == 0) return;

			var allStoreKeys = _inventorySaveData.SaveDataKeys.Where(x => x.StartsWith(PREFIX_STORE_INVENTORY));
			
			foreach (var key in allStoreKeys)
			{
				if (TryGetDeserializedData(key, out var data, out var serializedData))
				{
					using StoreInventoryMigrationProcessor processor = new();

					processor.RemoveItemFromInventory(data, itemIDList, -1, null);

					serializedData.Serialize(data, true);
					_inventorySaveData.Set(key, serializedData);
				}
			}
		}

		/// <summary>
		/// Does nothing when the item saver has no item of this definition or the key is missing.
		/// </summary>
		protected void ModifyItemAmountFromStoreInventory(string saveKey, uint itemDefinitionID, int amount,
			string collectionName = "")
		{
			DeserializeInventorySaveData();
			var itemIDList = GetItemIDsFromItemSaver(itemDefinitionID);
			if (itemIDList.Count == 0) return;

			if (!TryGetDeserializedData(saveKey, out var data, out var serializedData))
				return;

			using StoreInventoryMigrationProcessor processor = new();

			processor.ModifyItemAmount(data, itemIDList, amount, collectionName);
			
			serializedData.Serialize(data, true);
			_inventorySaveData.Set(saveKey, serializedData);
		}

		protected void ModifyCurrencyAmount(string saveKey, Currency currency, int amount, string collectionName = null)
		{
			DeserializeInventorySaveData();

			if (!TryGetDeserializedData(saveKey, out var data, out var serializedData))
				return;

			using CurrencyInventoryMigrationProcessor processor = new();

			processor.ModifyCurrencyAmount(data, currency.ID, amount);

			serializedData.Serialize(data, true);
			_inventorySaveData.Set(saveKey, serializedData);
		}

		/// <summary>
		/// Only the first item instance with this definition is used, matched against the last save
		/// entry with that ID. If none exists, the indexing throws and the catch logs it. The
		/// attribute collection is deserialized before reading and serialized after the override,
		/// so the new value goes into the saved fields.
		/// </summary>
		protected void ModifyItemAttributeValue<T>(uint itemDefinitionID, string attributeName, Func<T, T> callback)
		{
			try
			{
				DeserializeInventorySaveData();

				var searchingItemIDs = GetItemIDsFromItemSaver(itemDefinitionID);

				if (!_inventorySaveData.TryGetValue(SAVE_KEY_INVENTORY_SYSTEM_MANAGER_ITEM, out var serializedData))
					return;

				var allItemData =
					(Opsive.UltimateInventorySystem.SaveSystem.InventorySystemManagerItemSaver.ItemsSaveData)
					serializedData.DeserializeFields(MemberVisibility.All);

				var lastIndex =
					Array.FindLastIndex(allItemData.Items, x => x.ID == searchingItemIDs[0]);
				var targetItemAttributeCollection = allItemData.Items[lastIndex].GetItemAttributeCollection();
				targetItemAttributeCollection.Deserialize();
				var attribute = allItemData.Items[lastIndex].GetAttribute<Attribute<T>>(attributeName);

				if (attribute != null)
				{
					attribute.SetOverrideValue(callback(attribute.GetValue()));
					targetItemAttributeCollection.Serialize();

					serializedData.Serialize(allItemData, true, MemberVisibility.All);
					_inventorySaveData.Set(SAVE_KEY_INVENTORY_SYSTEM_MANAGER_ITEM, serializedData);
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		protected bool InventoryKeyExists(string saveKey)
		{
			if (string.IsNullOrEmpty(saveKey)) return false;

			DeserializeInventorySaveData();

			return _inventorySaveData.TryGetValue(saveKey, out _);
		}

		/// <summary>
		/// Adds the instance only when the key does not exist yet; existing data is never
		/// overwritten.
		/// </summary>
		protected void CreateBoxedInventorySaveData(string saveKey, object saveDataInstance)
		{
			DeserializeInventorySaveData();

			if (_inventorySaveData.TryGetValue(saveKey, out _)) return;

			var serializedInstance = new Serialization();
			serializedInstance.Serialize(saveDataInstance, true);
			_inventorySaveData.Set(saveKey, serializedInstance);
		}

		private bool CheckIfItemIsInInventory(string saveKey, uint itemDefinitionId, string collectionName,
			InventoryMigrationProcessor processor)
		{
			var itemIDList = GetItemIDsFromItemSaver(itemDefinitionId);

			if (itemIDList.Count == 0 || !TryGetDeserializedData(saveKey, out var data, out _))
				return false;

			return processor.CheckIfItemIsInInventory(data, itemIDList, collectionName);
		}

		private List<ItemAmount> GetAllItemAmountsListInInventory(string saveKey, string collectionName,
			InventoryMigrationProcessor processor)
		{
			if (!TryGetDeserializedData(saveKey, out var data, out _))
				return null;

			var idAmounts = processor.GetAllItemsInInventory(data, collectionName);

			return IDAmountsToItemAmounts(idAmounts);
		}

		/// <summary>
		/// IDs with no matching entry in the item saver are dropped from the result.
		/// </summary>
		private List<ItemAmount> IDAmountsToItemAmounts(List<IDAmountSaveData> idAmounts)
		{
			if (!_inventorySaveData.TryGetValue(SAVE_KEY_INVENTORY_SYSTEM_MANAGER_ITEM, out var serializedData))
				return null;

			var itemSaveData =
				(Opsive.UltimateInventorySystem.SaveSystem.InventorySystemManagerItemSaver.ItemsSaveData)
				serializedData.DeserializeFields();

			return idAmounts.Select(idAmount =>
					new ItemAmount(itemSaveData.Items.FirstOrDefault(item => item.ID == idAmount.ID), idAmount.Amount))
				.Where(itemAmount => itemAmount.Item != null).ToList();
		}

		private void RemoveItemFromInventory(string saveKey, uint itemDefinitionID,
			InventoryMigrationProcessor processor, int amount = -1, string collectionName = "")
		{
			var itemIDList = GetItemIDsFromItemSaver(itemDefinitionID);

			if (itemIDList.Count == 0 || !TryGetDeserializedData(saveKey, out var data, out var serializedData))
				return;

			processor.RemoveItemFromInventory(data, itemIDList, amount, collectionName);

			serializedData.Serialize(data, true);
			_inventorySaveData.Set(saveKey, serializedData);
		}

		/// <summary>
		/// Returns the deserialized object together with its Serialization wrapper. Callers change
		/// the object, serialize it back into the same wrapper and Set it under the same key.
		/// </summary>
		private bool TryGetDeserializedData(
			string saveKey, out object deserializedData, out Serialization serializedSaveData)
		{
			if (_inventorySaveData.TryGetValue(saveKey, out serializedSaveData))
			{
				deserializedData = serializedSaveData.DeserializeFields();

				return true;
			}

			deserializedData = null;

			return false;
		}

		/// <summary>
		/// Collects every item instance ID that shares the definition. Without the item saver
		/// record the list is empty, and then every item lookup and removal does nothing.
		/// </summary>
		private List<uint> GetItemIDsFromItemSaver(uint itemDefinitionID)
		{
			var itemIDList = new List<uint>();

			if (_inventorySaveData.TryGetValue(SAVE_KEY_INVENTORY_SYSTEM_MANAGER_ITEM, out var serializedData))
			{
				var itemSaveData =
					(Opsive.UltimateInventorySystem.SaveSystem.InventorySystemManagerItemSaver.ItemsSaveData)
					serializedData.DeserializeFields();

				foreach (var item in itemSaveData.Items)
				{
					if (item.ItemDefinitionID == itemDefinitionID)
					{
						itemIDList.Add(item.ID);
					}
				}
			}

			return itemIDList;
		}
		
		/// <summary>
		/// Built-in keys come first. Any saved key that contains "_ItemStorageBoxData" is added as
		/// a Storage inventory.
		/// </summary>
		private void InitializeInventorySaveKeyList()
		{
			_inventorySaveKeyList.Clear();
			
			// 기존 인벤토리
			_inventorySaveKeyList.AddRange(_builtInInventorySaveKeys);
			
			// 궁리로 저장한 인벤토리
			if (_inventorySaveData.SaveDataKeys.Where(x => x.Contains("_ItemStorageBoxData")) is
			    { } storageBoxSaveKeys && storageBoxSaveKeys.Any())
			{
				var saveKeys =
					from x in storageBoxSaveKeys
					select new InventorySaveKey(InventoryType.Storage, x);
				
				_inventorySaveKeyList.AddRange(saveKeys);
			}
		}

		#endregion

		/// <summary>
		/// True if the asset is in the prop inventory or placed in any grid space.
		/// </summary>
		protected bool HasGridBuildingAsset(string gridBuildingAssetID)
		{
			if (TryLoad<PropDataInventory>("Player_PropDataInventory", out var propDataInventory) &&
			    propDataInventory.TryGetItem(gridBuildingAssetID, out _))
			{
				return true;
			}
			
			return IsGridBuildingAssetPlaced(gridBuildingAssetID);
		}

		/// <summary>
		/// Does nothing when there is no prop inventory. Save runs after the using block has
		/// disposed the context.
		/// </summary>
		protected void AddGridBuildingInventoryItemAmount(string gridBuildingAssetID, int amount)
		{
			if (TryLoad<PropDataInventory>("Player_PropDataInventory", out var propDataInventory))
			{
				using (var migrationContext = new PropDataInventoryMigrationContext(propDataInventory))
				{
					migrationContext.AddAmount(gridBuildingAssetID, amount);
				}
				
				Save("Player_PropDataInventory", propDataInventory);
			}
		}

		protected void RemoveGridBuildingInventoryItem(string gridBuildingAssetID)
		{
			if (TryLoad<PropDataInventory>("Player_PropDataInventory", out var propDataInventory))
			{
				using (var migrationContext = new PropDataInventoryMigrationContext(propDataInventory))
				{
					migrationContext.Remove(gridBuildingAssetID);
				}
				
				Save("Player_PropDataInventory", propDataInventory);
			}
		}

		/// <summary>
		/// Returns (0, 0) when the inventory or the item is missing.
		/// </summary>
		protected (int TotalAmount, int AmountOfUses) GetGridBuildingInventoryItemCount(string gridBuildingAssetID)
		{
			if (TryLoad<PropDataInventory>("Player_PropDataInventory", out var propDataInventory) &&
			    propDataInventory.TryGetItem(gridBuildingAssetID, out var item))
			{
				return (item.TotalAmount, item.AmountOfUses);
			}

			return (0, 0);
		}
		
		/// <summary>
		/// 그리드 빌딩 시스템의 에셋이 배치되어 있는지를 판별합니다.
		/// </summary>
		protected bool IsGridBuildingAssetPlaced(string gridBuildingAssetID)
		{
			foreach (var gridSpaceSaveData in GetAllGridSpaceSaveData())
			{
				if (gridSpaceSaveData.FloorID == gridBuildingAssetID) return true;
				if (gridSpaceSaveData.WallpaperID == gridBuildingAssetID) return true;
				if (gridSpaceSaveData.Props.Any(x => x.PropID == gridBuildingAssetID)) return true;
			}

			return false;
		}
		
		/// <summary>
		/// 그리드 빌딩 PropDataInventory와 Prop들의 GridSpaceSaver.SaveData의 id를 교체합니다.
		/// </summary>
		protected void ReplaceGridBuildingPropIDs(IEnumerable<(string Prev, string Next)> propIDs)
		{
			// PropDataInventory
			if (TryLoad<PropDataInventory>("Player_PropDataInventory", out var propDataInventory))
			{
				using (var migrationContext = new PropDataInventoryMigrationContext(propDataInventory))
				{
					foreach (var (prevID, nextID) in propIDs)
					{
						migrationContext.ReplaceID(prevID, nextID);
					}
				}
				
				Save("Player_PropDataInventory", propDataInventory);
			}
			
			// Prop
			foreach (var (saveKey, gridSpaceSaveData) in GetAllGridSpaceSaveDataWithSaveKeys())
			{
				foreach (var (prevID, nextID) in propIDs)
				{
					if (gridSpaceSaveData.FloorID == prevID)
						gridSpaceSaveData.FloorID = nextID;

					if (gridSpaceSaveData.WallpaperID == prevID)
						gridSpaceSaveData.WallpaperID = nextID;
					
					foreach (var prop in gridSpaceSaveData.Props)
					{
						if (prop.PropID == prevID)
							prop.PropID = nextID;
					}
				}
				
				Save(saveKey, gridSpaceSaveData);
			}
		}
		
		protected IEnumerable<GridSpaceSaver.SaveData> GetAllGridSpaceSaveData()
		{
			foreach (var (_, saveData) in GetAllGridSpaceSaveDataWithSaveKeys())
			{
				yield return saveData;
			}
		}
		
		/// <summary>
		/// Lazily loads every key that contains "_gridBuildingSystem". Keys that fail to load are
		/// skipped.
		/// </summary>
		protected IEnumerable<(string SaveKey, GridSpaceSaver.SaveData SaveData)> GetAllGridSpaceSaveDataWithSaveKeys()
		{
			foreach (var key in GetKeys(x => x.Contains("_gridBuildingSystem")))
			{
				if (TryLoad<GridSpaceSaver.SaveData>(key, out var saveData))
					yield return (key, saveData);
			}
		}
		
		/// <summary>
		/// Each "_Store_" session that loads gets the item removed and is saved again.
		/// </summary>
		protected void RemoveItemInAllMerchantDynamicCatalog(uint itemID)
		{
			var storeDataKeys = GetKeys(x => x.Contains("_Store_"));
			
			foreach (var key in storeDataKeys)
			{
				if (TryLoad<MerchantCatalogSession>(key, out var session))
				{
					using (var migrationContext = new MerchantCatalogSessionMigrationContext(session))
					{
						migrationContext.RemoveItem(itemID);
					}
				
					Save(key, session);
				}
			}
		}
	}
}
