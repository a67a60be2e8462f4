// Stand-in for PixelCrushers.DialogueSystem.AbstractDialogueUI (Dialogue System): keeps the shown line and replies; continue and reply choice hand back to the conversation.
using System;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public abstract class AbstractDialogueUI : MonoBehaviour, IDialogueUI
    {
        public event EventHandler<SelectedResponseEventArgs> SelectedResponseHandler;

        public bool isOpen { get; protected set; }
        public Subtitle currentSubtitle { get; protected set; }
        public Response[] currentResponses { get; protected set; }

        public virtual void Open() => isOpen = true;

        public virtual void Close()
        {
            isOpen = false;
            currentSubtitle = null;
            currentResponses = null;
        }

        public virtual void ShowSubtitle(Subtitle subtitle) => currentSubtitle = subtitle;

        public virtual void HideSubtitle(Subtitle subtitle)
        {
            if (currentSubtitle == subtitle) currentSubtitle = null;
        }

        /// <summary>
        /// The timeout is ignored in this stub, while in the Dialogue System a positive timeout
        /// makes the response menu time out.
        /// </summary>
        public virtual void ShowResponses(Subtitle subtitle, Response[] responses, float timeout) => currentResponses = responses;
        public virtual void HideResponses() => currentResponses = null;

        public virtual void OnContinue() => OnContinueConversation();

        public virtual void OnContinueConversation() => DialogueManager.instance?.OnConversationContinue(this);

        public virtual void OnClick(object data)
        {
            if (data is Response response && response.enabled)
            {
                HideResponses();
                SelectedResponseHandler?.Invoke(this, new SelectedResponseEventArgs(response));
            }
        }

        public void SelectResponse(int index)
        {
            if (currentResponses != null && index >= 0 && index < currentResponses.Length) OnClick(currentResponses[index]);
        }
    }
}
