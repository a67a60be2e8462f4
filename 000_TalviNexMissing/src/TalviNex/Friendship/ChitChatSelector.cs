using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Picks each villager's small talk for the day from its candidates, while the screen is dark after sleeping
    /// (and when a save has no selection yet).
    /// </summary>
    public class ChitChatSelector : MonoBehaviour
    {
        [Serializable]
        private class ActorSelector
        {
            public string ActorName;
            public string ConversationTitle;
            public int[] DialogueEntryIDs = Array.Empty<int>();
        }

        [SerializeField] private List<ActorSelector> _actorSelectors = new List<ActorSelector>();

        private void OnEnable()
        {
            SleepCoroutineEvent.Coroutine_OnEndFadeOut += SetTodayChitChatWithActorSelectors;
        }

        private void OnDisable()
        {
            SleepCoroutineEvent.Coroutine_OnEndFadeOut -= SetTodayChitChatWithActorSelectors;
        }

        public IEnumerator SetTodayChitChatWithActorSelectors()
        {
            foreach (var selector in _actorSelectors)
            {
                if (selector == null || string.IsNullOrEmpty(selector.ActorName) || selector.DialogueEntryIDs == null
                    || selector.DialogueEntryIDs.Length == 0)
                    continue;

                int entryID = selector.DialogueEntryIDs[UnityEngine.Random.Range(0, selector.DialogueEntryIDs.Length)];
                ChitChatSelectManager.SetSelected(selector.ActorName,
                    new ChitChatSelectManager.SelectedDialogueEntryInfo(selector.ConversationTitle, entryID));
            }

            yield break;
        }
    }
}
