using System;
using GameplayIngredients;
using GameplayIngredients.Actions;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using static GameplayIngredients.Callable;
using NaughtyAttributes;

namespace TalviNex
{
    /// <summary>
    /// The execution order of 100 makes this run after scripts with a lower order.
    /// </summary>
    [Callable("Action")]
    [DefaultExecutionOrder(100)]
    public class StartConversationAction : ActionBase
    {
        [NodeCanvas.ConversationSelector]
        public string ConversationTitle;
        /// <summary>
        /// An entry ID of -1 starts the conversation at its default entry.
        /// </summary>
        public int ConversationEntryID = -1;

        public override void Execute(GameObject instigator = null)
        {
            DialogueManager.StartConversation(
                    ConversationTitle,               // conversation
                    null,         // actor transform, will be overridden by conversation
                    null,    // conversant transform, will be overridden by conversation
                    ConversationEntryID
            );
        }

        /// <summary>
        /// Same call as Execute, but the target is passed as the conversant.
        /// </summary>
        public void StartConversationWithTarget(Transform target)
        {
            DialogueManager.StartConversation(
                    ConversationTitle,               // conversation
                    null,         // actor transform, will be overridden by conversation
                    target,    // conversant transform, will be overridden by conversation
                    ConversationEntryID
            );
        }

        private void Editor_ValidateConversation()
        {
        }
    }
}
