/*
 * Maps quest assets to lists of Lua conditions, each with a localized description.
 * GetUnlockConditionInfos finds the entry for a quest id string and hands back its condition list.
 */
using System;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using PixelCrushers.QuestMachine;
using TalviNex.Core.ContentDatabase;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex
{
    public class NPCQuestUnlockConditionInfoTable : ContentTableBase
    {
        [Serializable]
        public class LuaCondition
        {
            /// <summary>
            /// Evaluated with Lua.IsTrue's default arguments on each read.
            /// </summary>
            public bool IsTrue => Lua.IsTrue(_luaCondition);

            public LocalizedString LocalizedText => _localizedText;

            [SerializeField]
            private string _luaCondition;

            [SerializeField]
            private LocalizedString _localizedText;
        }

        /// <summary>
        /// Returns null when no entry matches. Entries with an unassigned quest are passed over,
        /// and among duplicate quest ids the first wins. The serialized list itself is returned as
        /// read-only, not copied.
        /// </summary>
        public IReadOnlyList<LuaCondition> GetUnlockConditionInfos(string questID)
        {
            UnlockConditionInfo info = Array.Find(_conditionInfos, x => x._quest != null && x._quest.id.value == questID);

            return info?._conditions;
        }

        /// <summary>
        /// The fields are internal so the enclosing class can reach them, because it cannot access
        /// a nested class's private members.
        /// </summary>
        [Serializable]
        private class UnlockConditionInfo
        {
            [SerializeField]
            internal PixelCrushers.QuestMachine.Quest _quest;

            [SerializeField]
            internal List<LuaCondition> _conditions;
        }

        [SerializeField]
        private UnlockConditionInfo[] _conditionInfos;
    }
}
