// Stand-in for PixelCrushers.DialogueSystem.Subtitle and FormattedText (Dialogue System): one line to show, who says it, its sequence and entry.
namespace PixelCrushers.DialogueSystem
{
    public class FormattedText
    {
        public string text;
        public FormattedText(string text = "") { this.text = text ?? string.Empty; }
        public override string ToString() => text;
    }

    public class Subtitle
    {
        public CharacterInfo speakerInfo;
        public CharacterInfo listenerInfo;
        public FormattedText formattedText;
        public string sequence;
        public DialogueEntry dialogueEntry;

        public Subtitle(CharacterInfo speakerInfo, CharacterInfo listenerInfo, FormattedText formattedText, string sequence, DialogueEntry dialogueEntry)
        {
            this.speakerInfo = speakerInfo;
            this.listenerInfo = listenerInfo;
            this.formattedText = formattedText;
            this.sequence = sequence;
            this.dialogueEntry = dialogueEntry;
        }

        public override string ToString() => $"{speakerInfo?.Name}: {formattedText?.text}";
    }
}
