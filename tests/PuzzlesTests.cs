using System.IO;
using System.Linq;
using TalviNex.Core.ContentDatabase;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class PuzzlesTests
    {
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString();
        }

        [Fact]
        public void PresentsMergeACharactersOwnEntriesOverTheGeneralOnes()
        {
            var text = Run("presents");
            Assert.Contains("Anna: categories Food=Love, Flowers=Like; items Rock=Neutral, Cake=Dislike;", text);
            Assert.Contains("Bob: categories Food=Like; items Rock=Hate;", text);
        }

        [Fact]
        public void PresentDataOfACharacterWithoutEntriesIsACopyOfTheGeneralLists()
        {
            PresentsJob.Setup();
            var table = ContentDatabaseHandler.GetTable<NPCPresentTableAsset>("NPCPresentTableAsset");
            table.GetPresentData("Bob").PresentDefinitionInfos.Clear();
            table.GetPresentData("Anna").PresentCategoryInfos.Clear();
            Assert.Single(table.GetPresentData("Bob").PresentDefinitionInfos);
            Assert.Equal(2, table.GetPresentData("Anna").PresentCategoryInfos.Count);
        }

        [Fact]
        public void QuestTablesFindNotesByQuestCopiesAndChitchatTurnsUnreadAfterADay()
        {
            var text = Run("questtables");
            Assert.Contains("Chapter 1: A New Home: Bakery (copy), Fishing (copy)", text);
            Assert.Contains("Bakery: \"Help Anna bake bread for the festival.\", rewards GoldIcon, FoodIcon, nodes Start, Bake, Deliver", text);
            Assert.Contains("NPC of the Bakery copy: Anna; of Fishing: none; Bob: none", text);
            Assert.Contains("quest page unlocked: False, note unlocked: False\nafter meeting: quest page unlocked: True, note unlocked: True", text);
            Assert.Contains("chitchat never read: unread True\nread 09:00, now 1/3/5 20:00:00: unread False\nnow 1/3/6 09:00:00: unread True", text);
            Assert.Contains("Fishing unlock: Friendship2 False\nFishing unlock at friendship 2: Friendship2 True; Bakery: none", text);
        }

        [Fact]
        public void ManualSortingKeepsOnlyTheListedNodesInTheListedOrder()
        {
            QuestTablesJob.Setup();
            var table = ContentDatabaseHandler.GetTable<QuestInfoTable>();
            var quest = QuestTablesJob.Bakery;
            var info = new QuestInfoTable.QuestInfo(quest);
            Rows.Set(info, "_useManualSorting", true);
            info.QuestNodeIDs.Add(quest.nodeList[2].id);
            info.QuestNodeIDs.Add(quest.nodeList[0].id);
            Rows.Set(table, "_questInfos", new[] { info });
            Assert.Equal(new[] { "Deliver", "Start" }, table.GetQuestInfoModel(quest).QuestNodes.Select(n => n.id.value));
        }
    }
}
