// Stand-in for PixelCrushers.QuestMachine.HeadingTextQuestContent (Quest Machine): a heading, the quest title or its own text.
namespace PixelCrushers.QuestMachine
{
    public class HeadingTextQuestContent : QuestContent
    {
        public int headingLevel = 1;
        public bool useQuestTitle = true;
        public StringField headingText = new StringField();

        public override string originalText => useQuestTitle && quest != null ? quest.title.value : headingText.value;
    }
}
