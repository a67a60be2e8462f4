// Stand-in for PixelCrushers.DialogueSystem.StandardUISubtitlePanel (Dialogue System): a panel showing the speaker's name and line.
using TMPro;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class StandardUISubtitlePanel : MonoBehaviour
    {
        public TMP_Text portraitName;
        public TMP_Text subtitleText;

        public virtual void ShowSubtitle(Subtitle subtitle)
        {
            gameObject.SetActive(true);
            if (portraitName != null) portraitName.text = subtitle.speakerInfo?.Name ?? string.Empty;
            if (subtitleText != null) subtitleText.text = subtitle.formattedText.text;
        }

        public virtual void HideSubtitle()
        {
            if (portraitName != null) portraitName.text = string.Empty;
            if (subtitleText != null) subtitleText.text = string.Empty;
        }
    }
}
