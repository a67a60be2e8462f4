// Stand-in for PixelCrushers.DialogueSystem.StandardUIMenuPanel and StandardUIResponseButton (Dialogue System): the reply menu, one labelled button a reply.
using TMPro;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class StandardUIMenuPanel : MonoBehaviour
    {
        public StandardUIResponseButton[] buttons = new StandardUIResponseButton[0];

        public virtual void ShowResponses(Response[] responses, AbstractDialogueUI ui)
        {
            gameObject.SetActive(true);
            // Replies beyond the last button are dropped in this stub, unlike the Dialogue System,
            // whose menu panel adds buttons from a template.
            for (int i = 0; i < buttons.Length; i++)
            {
                var response = responses != null && i < responses.Length ? responses[i] : null;
                buttons[i].Assign(response, ui);
            }
        }

        public virtual void HideResponses()
        {
            foreach (var button in buttons) button.Assign(null, null);
            gameObject.SetActive(false);
        }
    }

    public class StandardUIResponseButton : MonoBehaviour
    {
        public TMP_Text label;
        public Response response { get; private set; }
        AbstractDialogueUI m_ui;

        public void Assign(Response response, AbstractDialogueUI ui)
        {
            this.response = response;
            m_ui = ui;
            if (label != null) label.text = response?.formattedText.text ?? string.Empty;
            gameObject.SetActive(response != null);
        }

        public void OnClick()
        {
            if (response != null) m_ui?.OnClick(response);
        }
    }
}
