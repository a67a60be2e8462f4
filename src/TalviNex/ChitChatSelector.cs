using System;
using System.Collections;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Picks today's chit-chat for each actor it lists: one of the actor's dialogue entries at random.
    /// </summary>
    public class ChitChatSelector : MonoBehaviour
    {
        [SerializeField] private ActorSelector[] _actorSelectors = Array.Empty<ActorSelector>();

        /// <summary>
        /// One actor a frame; an actor with no entries keeps its previous pick.
        /// </summary>
        public IEnumerator SetTodayChitChatWithActorSelectors()
        {
            foreach (var selector in _actorSelectors)
            {
                if (selector.EntryIDs == null || selector.EntryIDs.Length == 0) continue;
                ChitChatSelectManager._selectedDialogueEntryInfoDictionary[selector.ActorID] = new ChitChatSelectManager.SelectedDialogueEntryInfo
                {
                    ConversationTitle = selector.ConversationTitle,
                    DialogueEntryID = selector.EntryIDs.RandomElement(),
                };
                yield return null;
            }
        }

        [Serializable]
        public class ActorSelector
        {
            public string ActorID;
            public string ConversationTitle;
            public int[] EntryIDs;
        }
    }
}
