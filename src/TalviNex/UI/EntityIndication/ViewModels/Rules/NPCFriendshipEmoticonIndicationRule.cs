/*
 * Shows a friendship emoticon for one NPC. The rule subscribes to the global friendship-action
 * event and forwards actions whose character ID equals the configured actor name, with their point
 * value, to the emoticon view model. When that view model reports an activation change, the rule
 * triggers a visibility re-evaluation.
 */
using PixelCrushers.DialogueSystem;
using TalviNex.Friendship;
using TalviNex.UI.EntityIndication.ViewModels.Indicators;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.UI.EntityIndication.ViewModels.Rules
{
    /// <summary>
    /// Marked Serializable like the other rules; the emoticon view model owns the timing,
    /// this rule only mirrors its IsActivated.
    /// </summary>
    [System.Serializable]
    public class NPCFriendshipEmoticonIndicationRule : EntityIndicationRule
    {
        [SerializeField]
        [ActorPopup(false)]
        private string _npcActorName;
        
        [FormerlySerializedAs("_npcFriendshipEmoticonIndicatorUIViewModel")]
        [SerializeField]
        private NPCFriendshipEmoticonIndicatorUIViewModel _npcFriendshipEmoticonIndicatorViewModel;
        
        public override bool IsQualified()
        {
            return _npcFriendshipEmoticonIndicatorViewModel.IsActivated;
        }

        protected override void OnInitialize(EntityIndicatorUIViewModel indicator)
        {
            // Initialize loads the data table that Activate reads, so it must run before the
            // friendship event is subscribed.
            _npcFriendshipEmoticonIndicatorViewModel.Initialize();
            _npcFriendshipEmoticonIndicatorViewModel.OnActivateStateChanged += RequestUpdateVisibility;
            FriendshipHandler.OnFriendshipActionPerformedSucceeded += ActivateEmoticonIndicator;
        }

        protected override void OnDispose()
        {
            _npcFriendshipEmoticonIndicatorViewModel.OnActivateStateChanged -= RequestUpdateVisibility;
            FriendshipHandler.OnFriendshipActionPerformedSucceeded -= ActivateEmoticonIndicator;
        }
        
        private void ActivateEmoticonIndicator(string characterID, string friendshipActionName, int performedActionPoint)
        {
            // The comparison is ordinal and case-sensitive, and events for any other NPC are
            // ignored.
            if (!characterID.Equals(_npcActorName))
            {
                return;
            }
            
            _npcFriendshipEmoticonIndicatorViewModel.Activate(performedActionPoint);
        }
        
        /// <summary>
        /// Adapter that matches the Action&lt;bool&gt; event. The flag is dropped because
        /// IsQualified reads IsActivated directly.
        /// </summary>
        private void RequestUpdateVisibility(bool isActivated)
        {
            RequestUpdateVisibility();
        }
    }
}
