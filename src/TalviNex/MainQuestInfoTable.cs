/*
 * Holds serialized chapter data for the main story. There is a list of chapter entries plus one
 * separate entry for content quests, and each entry carries a localized chapter title, a
 * background sprite and a list of quest assets. Callers read Chapter for display text and
 * enumerate FetchQuestInstances to get runnable quest instances instead of the stored assets.
 */
using System;
using System.Collections.Generic;
using PixelCrushers.QuestMachine;
using TalviNex.Core.ContentDatabase;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex
{
    /// <remarks>
    /// Destroy() 시에 로컬라이징 리소스가 정상적으로 해제되지 않음.
    /// https://forum.unity.com/threads/localizedstring-object-and-preloading.1041928/#post-7966036
    /// </remarks>
    public class MainQuestInfoTable : ContentTableBase
    {
        [Serializable]
        public class Field
        {
            /// <summary>
            /// Returns an empty string when no localization entry is assigned, so
            /// GetLocalizedString is only called on a filled reference.
            /// </summary>
            public string Chapter
            {
                get
                {
                    if (!_chapter.IsEmpty)
                    {
                        return _chapter.GetLocalizedString();
                    }

                    return string.Empty;
                }
            }

            public Sprite UIBackgroundImage => _uiBackgroundImage;

            [SerializeField]
            private LocalizedString _chapter;

            [SerializeField]
            private Sprite _uiBackgroundImage;

            [SerializeField]
            private List<PixelCrushers.QuestMachine.Quest> _quests;

            /// <summary>
            /// This is a deferred iterator, so each step asks QuestMachine for an instance by the
            /// asset's id only as the caller advances. A lookup result that tests false under
            /// Unity's object check is skipped silently, so fewer items than _quests may come back.
            /// Enumerating again repeats every lookup.
            /// </summary>
            public IEnumerable<PixelCrushers.QuestMachine.Quest> FetchQuestInstances()
            {
                foreach (PixelCrushers.QuestMachine.Quest quest in _quests)
                {
                    // 원본 퀘스트는 로컬라이징 리소스의 생명주기 문제로 Destroy()를 호출할 수 없음
                    // 따라서 퀘스트를 복사한 다음 그 복사본을 실행시킴. 사용이 끝나면 복본을 Destroy() 시킬 것
                    PixelCrushers.QuestMachine.Quest questInstance = QuestMachine.GetQuestInstance(quest.id.value);
                    if (questInstance)
                    {
                        yield return questInstance;
                    }
                }
            }
        }

        public List<Field> MainQuestInfos => _mainQuestInfos;

        public Field ContentQuestInfo => _contentQuestInfo;

        [SerializeField]
        private List<Field> _mainQuestInfos;

        [SerializeField]
        private Field _contentQuestInfo;
    }
}
