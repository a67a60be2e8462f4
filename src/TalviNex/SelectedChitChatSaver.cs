/*
 * Saves and restores the static selected-dialogue dictionary of ChitChatSelectManager under a
 * single key. The coroutine Save and Load from AbstractMonoSavable just call the ISaveSession
 * versions synchronously. When a load succeeds but yields null, the selector is asked to pick
 * today's chit-chat instead.
 */
using System.Collections;
using System.Collections.Generic;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    ///     <see cref="ChitChatSelectManager._selectedDialogueEntryInfoDictionary"/>를
    ///     저장하고 로드합니다.
    /// </summary>
    public class SelectedChitChatSaver : AbstractMonoSavable, ISaveSession
    {
        [SerializeField] private ChitChatSelector _chitChatSelector;

        private static string SELECTED_CHITCHAT_SAVE_KEY => "System_Selected_ChitChat";

        protected override void OnEnable()
        {
            base.OnEnable();

            // Falls back to a ChitChatSelector on the same GameObject when none is assigned.
            if (_chitChatSelector == null)
            {
                _chitChatSelector = transform.GetComponent<ChitChatSelector>();
            }
        }

        /*****************************************/
        /*** Save & Load - ISaveSession          */
        /*****************************************/
        
        void ISaveSession.Save()
        {
            var dictionary = ChitChatSelectManager._selectedDialogueEntryInfoDictionary;
            SaveFunction.Save(SELECTED_CHITCHAT_SAVE_KEY, dictionary);
        }
        
        void ISaveSession.Load()
        {
            // If the load itself fails, the current dictionary and selection are left untouched.
            if (SaveFunction.Load(
                    SELECTED_CHITCHAT_SAVE_KEY,
                    out Dictionary<string, ChitChatSelectManager.SelectedDialogueEntryInfo> loaded))
            {
                if (loaded == null)
                {
                    StartCoroutine(_chitChatSelector.SetTodayChitChatWithActorSelectors());
                }
                else
                {
                    // The loaded dictionary replaces the static one rather than merging into it.
                    ChitChatSelectManager._selectedDialogueEntryInfoDictionary = loaded;
                }
            }
        }

        public override IEnumerator Save()
        {
            ((ISaveSession)this).Save();
            yield break; // Yield 문구는 무시됩니다.
        }

        public override IEnumerator Load()
        {
            ((ISaveSession)this).Load();
            yield break; // Yield 문구는 무시됩니다.
        }
    }
}
