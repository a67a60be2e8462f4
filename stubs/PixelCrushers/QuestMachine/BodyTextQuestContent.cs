// Stand-in for PixelCrushers.QuestMachine.BodyTextQuestContent (Quest Machine): a paragraph of quest text.
namespace PixelCrushers.QuestMachine
{
    public class BodyTextQuestContent : QuestContent
    {
        public StringField bodyText = new StringField();

        public override string originalText => bodyText.value;
    }
}
