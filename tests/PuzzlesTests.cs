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
    
        [Fact]
        public void BalloonsFlyAtThePowerThresholdAndTheirFlamesAndFlightAreSaved()
        {
            var text = Run("balloon");
            Assert.Contains("1st flame in A: BalloonA ManaFlameCountIncreased; BalloonA ActivateBegin; BalloonA ActivateComplete\n", text);
            Assert.Contains("BalloonA InflateBegin; BalloonA InflateComplete; power A 3\n", text);
            // Loaded with three flames the balloon is already inflated: the potion does not inflate it again.
            Assert.Contains("re-entered: BalloonA LoadCompletedActivate; A holds 3 flames\nheat potion (B has no flame): \n", text);
            Assert.Contains("1st flame in B while the potion lasts: BalloonB ManaFlameCountIncreased; fly begin;", text);
            Assert.Contains("fly complete at (12.00, 6.00, 1.00)", text);
            Assert.Contains("bridge: JointWest True, JointEast True", text);
            Assert.Contains("loaded flown, platform at (12.00, 6.00, 1.00)", text);
        }
    
        [Fact]
        public void ManaFlamesLightTorchesAndCirclesThatOpenTheShrineAndTheGate()
        {
            var text = Run("manaflames");
            // An unsolved bubble puzzle saved and loaded does not report itself solved.
            Assert.Contains("re-entered before any flame: \n", text);
            Assert.Contains("flame in TorchLeft: TorchLeft lit; door hidden, cable off, gate closed", text);
            Assert.Contains("flame in TorchRight: TorchRight lit; TorchPuzzle solved; door shown", text);
            Assert.Contains("flame in CircleWest: CircleWest lit; door shown, cable off, gate closed", text);
            Assert.Contains("flame in CircleEast: CircleEast lit; CaveGate opened; BubblePuzzle solved; door shown, cable on, gate open", text);
            Assert.Contains("re-entered: TorchLeft loaded lit; TorchRight loaded lit; TorchPuzzle loaded solved; CaveGate loaded open; CircleWest loaded lit; CircleEast loaded lit; BubblePuzzle loaded solved; door shown, cable on, gate open", text);
        }
    }
}
