/*
 * Holds per-NPC records keyed by NPC id. Each record has a default name and personality, one
 * detail entry per quest, UI sprites, a Lua unlock condition and two global-variable ids for note
 * unlock and chitchat read time. Lookup works by id through the base GetField, or by scanning
 * every record's detail entries for a quest id. FetchDetailInfos turns stored entries into copies
 * whose Quest is a runtime instance. IsUnreadChitchat compares a stored time string with
 * TimeManager's current time.
 */
using System;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using PixelCrushers.QuestMachine;
using TalviNex.Core.ContentDatabase;
using TalviNex.Time;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;

namespace TalviNex
{
    public class NPCInfoTable : NPCContentTableBase<NPCInfoTable.Field>
    {
        [Serializable]
        public class Field : NPCTableFieldBase
        {
            [Serializable]
            public class LuaCondition
            {
                /// <summary>
                /// Evaluated against the current Lua state on every read, so the result can change
                /// between reads. Two explicit flags are passed here, where the unlock-condition
                /// table relies on the defaults.
                /// </summary>
                public bool IsTrue => Lua.IsTrue(_luaCondition, false, true);

                [SerializeField]
                private string _luaCondition;
            }

            /// <summary>
            /// The setters are internal so FetchDetailInfos can build copies of stored entries with
            /// a different Quest.
            /// </summary>
            [Serializable]
            public class DetailInfo
            {
                [field: SerializeField]
                public PixelCrushers.QuestMachine.Quest Quest { get; internal set; }

                [field: SerializeField]
                public LocalizedString Name { get; internal set; }

                [field: SerializeField]
                public LocalizedString Personality { get; internal set; }

                [field: SerializeField]
                public GameObject MemoPrefab { get; internal set; }

                [field: SerializeField]
                public bool IsLastQuest { get; internal set; }
            }

            [field: SerializeField]
            public LocalizedString DefaultName { get; internal set; }

            [field: SerializeField]
            public LocalizedString DefaultPersonality { get; internal set; }

            /// <summary>
            /// Exposes the raw serialized entries, whose Quest fields are the assets themselves.
            /// TryGetNPCInfo reads this array to match quests.
            /// </summary>
            internal DetailInfo[] DetailInfos => _detailInfos;

            public Sprite QuestUIBackgroundImage => _questUIBackgroundImage;

            public Sprite QuestUICharacterImage => _questUICharacterImage;

            public Sprite NoteUICharacterImage => _noteUICharacterImage;

            public LuaCondition QuestUIUnlockCondition => _questUIUnlockCondition;

            /// <summary>
            /// Reads the boolean global variable on every access. The attribute on _noteUIUnlockID
            /// limits the inspector choice to boolean variables.
            /// </summary>
            public bool IsNoteUIUnlock => GlobalVariable.Get<bool>(_noteUIUnlockID);

            /// <summary>
            /// Returns true when no read time has been stored yet, or when at least one day has
            /// passed. For example, an elapsed value of 0.5 gives false, and 1.0 or more gives
            /// true.
            /// </summary>
            public bool IsUnreadChitchat
            {
                get
                {
                    string lastReadTime = GlobalVariable.Get<string>(_chitchatReadTimeID);
                    if (string.IsNullOrEmpty(lastReadTime))
                    {
                        return true;
                    }

                    double day = Time.Utility.GetElapsedDay(Time.Utility.StringToDateTime(lastReadTime), TimeManager.CurrentTime);

                    return day >= 1.0F;
                }
            }

            public string ID => _npcID;

            /// <summary>
            /// 원본 퀘스트는 로컬라이징 리소스의 생명주기 문제로 Destroy()를 호출할 수 없음
            /// 따라서 퀘스트를 복사한 다음 그 복사본을 실행시킴. 사용이 끝나면 복본을 Destroy() 시킬 것
            /// </summary>
            public IEnumerable<DetailInfo> FetchDetailInfos()
            {
                // Entries with no Quest, or whose instance lookup tests false, are skipped. Each
                // yielded item is a new DetailInfo that shares the Name, Personality and
                // MemoPrefab references, while the stored entry keeps pointing at the asset.
                foreach (DetailInfo item in _detailInfos)
                {
                    if (item.Quest)
                    {
                        PixelCrushers.QuestMachine.Quest questInstance = QuestMachine.GetQuestInstance(item.Quest.id.value);
                        if (questInstance)
                        {
                            var fetchItem = new DetailInfo
                            {
                                Quest = questInstance,
                                Name = item.Name,
                                Personality = item.Personality,
                                MemoPrefab = item.MemoPrefab,
                                IsLastQuest = item.IsLastQuest,
                            };

                            yield return fetchItem;
                        }
                    }
                }
            }

            /// <summary>
            /// Data saved under the name _noteInfos still loads into this field. The other two
            /// FormerlySerializedAs fields work the same way.
            /// </summary>
            [FormerlySerializedAs("_noteInfos")]
            [SerializeField]
            private DetailInfo[] _detailInfos;

            [FormerlySerializedAs("_uiBackgroundImage")]
            [SerializeField]
            private Sprite _questUIBackgroundImage;

            [FormerlySerializedAs("_uiCharacterImage")]
            [SerializeField]
            private Sprite _questUICharacterImage;

            [SerializeField]
            private Sprite _noteUICharacterImage;

            [SerializeField]
            private LuaCondition _questUIUnlockCondition;

            /// <summary>
            /// This is a global-variable id, not a value. It is resolved through GlobalVariable.Get
            /// each time IsNoteUIUnlock is read.
            /// </summary>
            [SerializeField]
            [GlobalVariableSelector(GlobalVariableData.Type.Boolean)]
            private int _noteUIUnlockID;

            [SerializeField]
            [GlobalVariableSelector(GlobalVariableData.Type.String)]
            private int _chitchatReadTimeID;
        }

        /// <summary>
        /// Delegates to the base GetField and treats a null result as not found.
        /// </summary>
        public bool TryGetNPCInfo(string npcID, out Field field)
        {
            field = GetField(npcID);

            return field != null;
        }

        /// <summary>
        /// Scans all records and their entries in order, and the first record with a matching quest
        /// id wins. Comparing id values means both the asset and a runtime instance of it will
        /// match. The quest argument must not be null.
        /// </summary>
        public bool TryGetNPCInfo(PixelCrushers.QuestMachine.Quest quest, out Field field)
        {
            foreach (Field item in _records)
            {
                foreach (Field.DetailInfo noteInfo in item.DetailInfos)
                {
                    if (noteInfo.Quest && noteInfo.Quest.id.value == quest.id.value)
                    {
                        field = item;

                        return true;
                    }
                }
            }

            field = null;

            return false;
        }
    }
}
