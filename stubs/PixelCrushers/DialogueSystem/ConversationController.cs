// Stand-in for PixelCrushers.DialogueSystem.ConversationController (Dialogue System): moves a conversation from state to state through the UI and the sequencer.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class ConversationController
    {
        IDialogueUI m_ui;
        Sequencer m_sequencer;
        bool m_waitingForContinue;

        public ConversationModel conversationModel { get; private set; }
        public ConversationState currentState { get; private set; }
        public bool isActive { get; private set; }
        public Transform actor { get; private set; }
        public Transform conversant { get; private set; }
        public int conversationID => conversationModel?.conversationID ?? -1;

        public System.Action<ConversationController> ended;

        // With waitForContinue the line stays until the UI's continue, else it moves on when its sequence ends.
        public bool waitForContinue = true;

        public void Initialize(ConversationModel model, IDialogueUI ui, Sequencer sequencer, Transform actor, Transform conversant)
        {
            conversationModel = model;
            m_ui = ui;
            m_sequencer = sequencer;
            this.actor = actor;
            this.conversant = conversant;
            isActive = true;
            if (m_ui != null) m_ui.SelectedResponseHandler += OnSelectedResponse;
            m_ui?.Open();
        }

        public void Start() => GotoState(conversationModel.firstState);

        public void GotoState(ConversationState state)
        {
            if (!isActive) return;
            if (m_sequencer != null)
            {
                m_sequencer.FinishedSequenceHandler -= OnSequenceFinished;
                m_sequencer.Stop();
            }
            if (currentState != null) m_ui?.HideSubtitle(currentState.subtitle);
            m_ui?.HideResponses();
            currentState = state;
            m_waitingForContinue = false;
            if (state == null)
            {
                Close();
                return;
            }
            var subtitle = state.subtitle;
            var hasText = !string.IsNullOrEmpty(subtitle.formattedText.text);
            if (hasText) m_ui?.ShowSubtitle(subtitle);
            var sequence = string.IsNullOrWhiteSpace(subtitle.sequence) ? (hasText ? "{{default}}" : "None()") : subtitle.sequence;
            sequence = sequence.Replace("{{default}}", "Delay({{end}})");
            // {{end}} is always the text length divided by 50, with a floor of 2 seconds, in this
            // stub. The Dialogue System instead takes the characters per second and the minimum
            // seconds from the Dialogue Manager's subtitle settings.
            sequence = sequence.Replace("{{end}}", Mathf.Max(2f, subtitle.formattedText.text.Length / 50f).ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (m_sequencer == null)
            {
                OnSequenceFinished();
                return;
            }
            m_sequencer.FinishedSequenceHandler += OnSequenceFinished;
            // A line's state stays current until a later frame, so a continue right after GotoState moves past it.
            m_sequencer.PlaySequence(sequence, subtitle.speakerInfo.transform, subtitle.listenerInfo.transform, false, false, true);
        }

        void OnSequenceFinished()
        {
            if (m_sequencer != null) m_sequencer.FinishedSequenceHandler -= OnSequenceFinished;
            if (!isActive || currentState == null) return;
            if (waitForContinue && !string.IsNullOrEmpty(currentState.subtitle.formattedText.text)) m_waitingForContinue = true;
            else Advance();
        }

        public void OnContinue()
        {
            if (!isActive || currentState == null) return;
            m_waitingForContinue = false;
            Advance();
        }

        void Advance()
        {
            var state = currentState;
            if (state.hasNPCResponse) GotoState(conversationModel.GetState(state.firstNPCResponse.destinationEntry));
            else if (state.hasPCResponses)
            {
                if (m_ui == null) GotoState(conversationModel.GetState(state.pcResponses[0].destinationEntry));
                else m_ui.ShowResponses(state.subtitle, state.pcResponses, 0);
            }
            else Close();
        }

        void OnSelectedResponse(object sender, SelectedResponseEventArgs e)
        {
            if (isActive && e.response != null) GotoState(conversationModel.GetState(e.response.destinationEntry));
        }

        public void Close()
        {
            if (!isActive) return;
            isActive = false;
            if (m_sequencer != null)
            {
                m_sequencer.FinishedSequenceHandler -= OnSequenceFinished;
                m_sequencer.Stop();
            }
            if (m_ui != null)
            {
                m_ui.SelectedResponseHandler -= OnSelectedResponse;
                m_ui.Close();
            }
            ended?.Invoke(this);
        }
    }
}
