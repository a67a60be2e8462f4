// Stand-in for PixelCrushers.DialogueSystem.IDialogueUI (Dialogue System): what a conversation shows its lines and reply menus through.
using System;

namespace PixelCrushers.DialogueSystem
{
    public class SelectedResponseEventArgs : EventArgs
    {
        public Response response;
        public SelectedResponseEventArgs(Response response) { this.response = response; }
    }

    public interface IDialogueUI
    {
        event EventHandler<SelectedResponseEventArgs> SelectedResponseHandler;
        void Open();
        void Close();
        void ShowSubtitle(Subtitle subtitle);
        void HideSubtitle(Subtitle subtitle);
        void ShowResponses(Subtitle subtitle, Response[] responses, float timeout);
        void HideResponses();
    }
}
