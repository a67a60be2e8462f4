/*
 * One notice board slot that holds at most one post. Attach stores the post, its sprite and the
 * accept-quest callback, and marks the slot published. Detach clears the post and makes the image
 * fully transparent. Selecting a published slot raises its select event. A quest post can open the
 * offer popup, after which GiveQuest gives the quest through a Lua GiveQuest call, empties the
 * slot and reports the post ID.
 */
using System;
using PixelCrushers.DialogueSystem;
using PixelCrushers.QuestMachine;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace TalviNex
{
    public class PostSlot : MonoBehaviour
    {
        [SerializeField] private Image _postImage;
        [SerializeField] private TwoButtonPopupHelper _questOfferPopup;
        [SerializeField] private UnityEvent _onSelectedWhenPublished;
        [SerializeField] private UnityEvent _onQuestAccepted;

        /// <summary>
        /// Detach does not clear this, so it keeps the callback from the last Attach.
        /// </summary>
        private Action<string> _onAcceptQuestCallback;
        
        private bool _isPublished = false;

        private Post _post;
        public Post Post => _post;

        public void Attach(Post post, Sprite sprite, Action<string> onAcceptQuestCallback)
        {
            _post = post;
            _postImage.sprite = sprite;
            _postImage.color = new Color(_postImage.color.r,
                _postImage.color.g, _postImage.color.b, 1);
            _isPublished = true;
            _onAcceptQuestCallback = onAcceptQuestCallback;
        }

        public void Detach()
        {
            _post = null;
            _postImage.sprite = null;
            _postImage.color = new Color(_postImage.color.r,
                _postImage.color.g, _postImage.color.b, 0);
            _isPublished = false;
        }

        public void ShowAcceptQuestPopup()
        {
            // Only a slot holding a quest post that has a quest asset opens the offer popup.
            if (_post == null || _post.Type != Post.PostType.Quest || _post.Quest == null)
                return;

            _questOfferPopup.Show();
        }

        public void GiveQuest()
        {
            // Both IDs are escaped for single-quoted Lua literals. Backslashes are doubled first,
            // then quotes are escaped, so a'b becomes a\'b.
            string questGiverID = EscapeLuaString(PixelCrushers.QuestMachine.QuestMachine.GetQuestInstance(_post.Quest.id).questGiverID);
            string questID = EscapeLuaString(_post.Quest.id);
            Lua.Run($"GiveQuest('{questGiverID}', '{questID}')");
            // The ID is read before Detach, because Detach nulls _post.
            string lastSelectedQuestPostID = _post.ID;

            Detach();
            _onQuestAccepted.Invoke();
            _onAcceptQuestCallback.Invoke(lastSelectedQuestPostID);
        }

        public void InvokeSelectEventIfPublished()
        {
            if (_isPublished)
            {
                _onSelectedWhenPublished.Invoke();
            }
        }

        private static string EscapeLuaString(string value)
        {
            // A null input yields null through the null-conditional operator.
            return value?.Replace("\\", "\\\\").Replace("'", "\\'");
        }
    }
}
