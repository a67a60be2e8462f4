// Stand-in for PixelCrushers.DialogueSystem.StandardDialogueUI (Dialogue System): the dialogue UI; shows lines in its subtitle panels and replies in its menu panel.
using System;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class StandardDialogueUI : AbstractDialogueUI
    {
        public StandardUIDialogueControls conversationUIElements = new StandardUIDialogueControls();

        StandardUISubtitlePanel m_shownPanel;

        // The speaker's DialogueActor picks the panel; by default the player speaks in panel 0 and others in panel 1.
        StandardUISubtitlePanel GetPanel(Subtitle subtitle)
        {
            var panels = conversationUIElements.subtitlePanels;
            if (panels == null || panels.Length == 0) return null;
            var actor = subtitle.speakerInfo?.transform != null ? subtitle.speakerInfo.transform.GetComponent<DialogueActor>() : null;
            var number = actor != null ? actor.GetSubtitlePanelNumber() : SubtitlePanelNumber.Default;
            // Custom and UseBarkUI fall back to the player-or-other rule in this stub, unlike the
            // Dialogue System, which uses the actor's own panel or its bark UI.
            var index = number >= SubtitlePanelNumber.Panel0 && number <= SubtitlePanelNumber.Panel7 ? number - SubtitlePanelNumber.Panel0
                : subtitle.speakerInfo != null && subtitle.speakerInfo.isPlayer ? 0 : 1;
            return panels[Mathf.Min(index, panels.Length - 1)];
        }

        public override void ShowSubtitle(Subtitle subtitle)
        {
            base.ShowSubtitle(subtitle);
            if (m_shownPanel != null) m_shownPanel.HideSubtitle();
            m_shownPanel = GetPanel(subtitle);
            if (m_shownPanel != null) m_shownPanel.ShowSubtitle(subtitle);
        }

        public override void HideSubtitle(Subtitle subtitle)
        {
            base.HideSubtitle(subtitle);
            if (m_shownPanel != null) m_shownPanel.HideSubtitle();
            m_shownPanel = null;
        }

        public override void ShowResponses(Subtitle subtitle, Response[] responses, float timeout)
        {
            base.ShowResponses(subtitle, responses, timeout);
            if (conversationUIElements.menuPanel != null) conversationUIElements.menuPanel.ShowResponses(responses, this);
        }

        public override void HideResponses()
        {
            base.HideResponses();
            if (conversationUIElements.menuPanel != null) conversationUIElements.menuPanel.HideResponses();
        }

        public override void Close()
        {
            HideResponses();
            if (m_shownPanel != null) m_shownPanel.HideSubtitle();
            m_shownPanel = null;
            base.Close();
        }
    }

    [Serializable]
    public class StandardUIDialogueControls
    {
        public StandardUISubtitlePanel[] subtitlePanels = new StandardUISubtitlePanel[0];
        public StandardUIMenuPanel menuPanel;
    }
}
