/*
 * Tracks keywords in three places. KeywordData assets sit in a dictionary keyed by Id. The
 * acquired flag lives in the Dialogue System Lua Keyword table, keyed by name. KeywordMetadata per
 * Id records acquire times and contacted actors. Names are turned into ids through the dialogue
 * database's Keyword records, so asset Ids and database ids must agree. Metadata is rebuilt fresh
 * before each scene load, and KeywordSaver replaces it with saved data when the game loads. A
 * static runtime hook creates that saver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using PixelCrushers.DialogueSystem;
using Opsive.Shared.Events;
using FancyScrollView;
using System.Linq;
using UnityEngine.Localization;
using System;
using TalviNex.Save;
using GameplayIngredients;
using UnityEngine.SceneManagement;
using TalviNex.Time;

namespace TalviNex {
    /// <summary>
    /// A value of -1 in either date means the event has not happened yet. ContactActors holds the
    /// ids of the actors this keyword has been used with.
    /// </summary>
    [System.Serializable]
    public class KeywordMetadata {
        public bool ReadCheck;
        public bool Updated;
        public long AcquiredDate = -1L;
        public long UnacquiredDate = -1L;

        public HashSet<int> ContactActors = new();
    }

    public class KeywordManager : GameplayIngredients.Manager {

        /// <summary>
        /// Both start with an empty handler, so they can be invoked with no subscribers.
        /// </summary>
        public event Action<string> OnAcquired = (string keyword) => { };
        public event Action<string> OnUnacquired = (string keyword) => { };

        readonly Dictionary<int, KeywordData> _keywordDataDict = new();

        /// <summary>
        /// Internal so that KeywordSaver can serialize it directly. A loaded save replaces the
        /// whole dictionary instance.
        /// </summary>
        internal Dictionary<int, KeywordMetadata> _keywordMetadataDict = new();

        void Awake() {
            Initialize();
        }

        /// <summary>
        /// Raised only when TryUpdateKeywordMetadata adds a new contact.
        /// </summary>
        public event Action OnKeywordUpdated;

        void OnEnable() {
            GameLoader.OnBeforeSceneLoading += InitializeKeywordMetadataOnGameLoaded;
        }
        void OnDisable() {
            GameLoader.OnBeforeSceneLoading -= InitializeKeywordMetadataOnGameLoaded;
        }

        /// <summary>
        /// When two assets share an Id, an error is logged and the first one loaded is kept.
        /// </summary>
        private void Initialize() {
            void LoadKeywordData() {
                var datas = Resources.LoadAll<KeywordData>("KeywordData/");

                foreach (var keywordData in datas) {
                    if (_keywordDataDict.ContainsKey(keywordData.Id)) {
                        Debug.LogError($"[키워드] '{keywordData.name}' 중복 키워드 Id(= {keywordData.Id})가 있습니다.");
                    }
                    else {
                        _keywordDataDict.Add(keywordData.Id, keywordData);
                    }
                }
            }

            LoadKeywordData();
            InitializeKeywordMetadata();
        }

        void InitializeKeywordMetadataOnGameLoaded() {
            InitializeKeywordMetadata();
        }

        /// <summary>
        /// With no argument, the dictionary is cleared and one blank entry is made per loaded
        /// asset. A passed dictionary is used as-is, and entries missing from it are created later
        /// by GetKeywordMetadata.
        /// </summary>
        public void InitializeKeywordMetadata(Dictionary<int, KeywordMetadata> initializeData = null) {
            if (initializeData == null) {
                _keywordMetadataDict.Clear();

                foreach (var keywordData in _keywordDataDict) {
                    CreateKeywordMetadata(keywordData.Value.Id);
                }
            }
            else {
                _keywordMetadataDict = initializeData;
            }
        }

        /// <summary>
        /// Returns any existing entry unchanged, so calling it twice never resets the data.
        /// </summary>
        KeywordMetadata CreateKeywordMetadata(int keywordId) {
            if (_keywordMetadataDict.ContainsKey(keywordId)) {
                return _keywordMetadataDict[keywordId];
            }

            var newMetadata = new KeywordMetadata();
            _keywordMetadataDict.Add(keywordId, newMetadata);
            return newMetadata;
        }

        /// <summary>
        /// Backslashes are doubled first, so the backslashes added by the later replacements are
        /// not doubled again. For example, a"b becomes a\"b. Null passes through as null.
        /// </summary>
        static string EscapeLuaString(string value) {
            return value?.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        /// <summary>
        /// The Lua flag is set before the database and metadata lookups. If either lookup fails,
        /// the keyword still counts as acquired, but no time is stored and OnAcquired does not
        /// fire.
        /// </summary>
        public void Acquire(string keywordName) {
            var luaKey = EscapeLuaString(keywordName);
            if (Lua.IsTrue($"Keyword[\"{luaKey}\"].Acquired == true")) {
                Debug.Log($"[대화] 키워드 '{keywordName}'는 이미 획득한 키워드입니다.");
                return;
            }

            Lua.Run($"Keyword[\"{luaKey}\"].Acquired=true");

            if (GetKeyword(keywordName) is not Keyword keywordData) return;
            if (GetKeywordMetadata(keywordData.id) is not KeywordMetadata keywordMetadata) return;

            keywordMetadata.AcquiredDate = TimeManager.CurrentTime.Tick;

            Debug.Log($"[대화] 키워드 '{keywordName}' 획득({keywordMetadata.AcquiredDate})");
            OnAcquired(keywordName);
        }

        /// <summary>
        /// An Acquired value that was never set is nil, which does not equal false in Lua. So a
        /// keyword that was never acquired still goes through the removal steps.
        /// </summary>
        public void Unacquire(string keywordName) {
            var luaKey = EscapeLuaString(keywordName);
            if (Lua.IsTrue($"Keyword[\"{luaKey}\"].Acquired == false")) {
                Debug.Log($"[대화] 키워드 '{keywordName}'는 이미 제거된 키워드입니다.");
                return;
            }
            
            Lua.Run($"Keyword[\"{luaKey}\"].Acquired=false");
            
            if (GetKeyword(keywordName) is not Keyword keywordData) return;
            if (GetKeywordMetadata(keywordData.id) is not KeywordMetadata keywordMetadata) return;
            
            keywordMetadata.UnacquiredDate = TimeManager.CurrentTime.Tick;

            Debug.Log($"[대화] 키워드 '{keywordName}' 제거({keywordMetadata.UnacquiredDate})");
            OnUnacquired(keywordName);
        }
        
        /// <summary>
        /// Turns the database id into the keyword's name, because the Lua table is keyed by name.
        /// </summary>
        public bool IsAcquired(int id) {
            if (GetKeyword(id) is not Keyword keywordData) {
                Debug.LogWarning($"[키워드] id가 '{id}'인 키워드가 없습니다!");
                return false;
            }

            return IsAcquired(keywordData.Name);
        }
        
        public bool IsAcquired(string keyword) {
            return Lua.IsTrue($"Keyword[\"{EscapeLuaString(keyword)}\"].Acquired");
        }

        Keyword GetKeyword(int id) {
            return DialogueManager.masterDatabase.GetKeyword(id);
        }

        Keyword GetKeyword(string keywordName) {
            return DialogueManager.masterDatabase.GetKeyword(keywordName);
        }

        public KeywordData GetKeywordData(int id) {
            if (_keywordDataDict.TryGetValue(id, out var keywordData)) {
                return keywordData;
            }

            Debug.LogWarning($"[대화] 키워드 '{id}'가 없습니다.");
            return null;
        }

        public KeywordData GetKeywordData(string keywordName) {
            if (GetKeyword(keywordName) is not Keyword keyword) {
                Debug.LogWarning($"[대화] 키워드 '{keywordName}'이 없습니다.");
                return null;
            }

            return GetKeywordData(keyword.id);
        }

        /// <summary>
        /// This is a lazy iterator, so IsAcquired runs as each item is enumerated. Passing acquired
        /// as false returns the whole category.
        /// </summary>
        public IEnumerable<KeywordData> GetKeywordDataList(KeywordCategory category, bool acquired = true) {

            foreach (var keywordDataPair in _keywordDataDict) {
                var keywordData = keywordDataPair.Value;
                if (keywordData.Category == category
                    && (!acquired || IsAcquired(keywordDataPair.Key))) {
                    
                    yield return keywordData;
                }
            }
        }

        /// <summary>
        /// Known assets that are missing from a loaded dictionary get a blank entry on first use.
        /// Ids with no asset return null.
        /// </summary>
        public KeywordMetadata GetKeywordMetadata(int id) {
            if (_keywordMetadataDict.TryGetValue(id, out var metadata))
                return metadata;

            if (_keywordDataDict.TryGetValue(id, out var data))
                return CreateKeywordMetadata(id);

            Debug.LogWarning($"[대화] 키워드 Id: {id}는 없는 키워드 입니다.");
            return null;
        }

        /// <summary>
        /// Adds the actor only if it is new and listed in RelatedActors. With RelatedActors {3, 5},
        /// actor 5 returns true the first time and false after that, and actor 7 always returns
        /// false.
        /// </summary>
        public bool TryUpdateKeywordMetadata(int keywordID, int actorID) {
            var keywordData = GetKeywordData(keywordID);
            var keywordMetadata = GetKeywordMetadata(keywordID);
            
            if (keywordMetadata.ContactActors.Contains(actorID) == false
                && keywordData.RelatedActors.Exists(x => x.ActorId == actorID)) {
                
                keywordMetadata.ContactActors.Add(actorID);
                keywordMetadata.Updated = true;
                OnKeywordUpdated?.Invoke();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the Keyword and Content categories produce a list; any other category returns null,
        /// which KeywordScrollView shows as its placeholder. The ID is the asset's int Id, and the
        /// name falls back to the asset name when the localized string is empty.
        /// </summary>
        public IList<KeywordCell.ViewData> GetKeywordViewDataList(KeywordCategory category, string actorName = null, bool acquired = true) {
            switch (category) {
                case KeywordCategory.Keyword:
                case KeywordCategory.Content:
                    return _keywordDataDict.Where(keyword => keyword.Value.Category.Equals(category) && (!acquired || IsAcquired(keyword.Key)))
                        .Select(keyword => new KeywordCell.ViewData(keyword.Value.Id, keyword.Value.Name.IsEmpty ? keyword.Value.name : keyword.Value.Name.GetLocalizedString(), keyword.Value.Icon, actorName))
                        .ToArray();
            }

            return null;
        }

        /// <summary>
        /// Unity calls this once at startup, so a KeywordSaver object exists without being placed
        /// in any scene.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        static void CreateSaver() {
            new GameObject("KeywordSaver").AddComponent<KeywordSaver>();
        }
    }
}
