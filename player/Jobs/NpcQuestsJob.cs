// Quests given to individual NPCs. Anna's cake request, once given to the player, runs its start node's
// quest actions: it is handed to Anna and linked to the conversation entry where she talks about it. The NPC page's
// quest data (type from the quest group's text table, state, summary from the active node's text, new/read) and the
// Lua check HaveIndividualQuest follow the quest; a state change marks a read request new again, a finished one leaves
// the list. Input lines: "give", "read", "node <id>", "abandon", "succeed".
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameplayIngredients;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using PixelCrushers.QuestMachine;
using TalviNex.Core.IndividualNPCQuest;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace TalviNex.Player
{
    public static class NpcQuestsJob
    {
        /// <summary>
        /// The same constant serves as the quest asset's name, its ID and the key into the
        /// manager's data set.
        /// </summary>
        const string Id = "AnnaCake";

        /// <summary>
        /// The list is indexed by the Active enum value, which works only once the list has at
        /// least that many entries; the padding in Setup ensures it.
        /// </summary>
        static QuestStateInfo Active(QuestNode node) => node.stateInfoList[(int)QuestNodeState.Active];

        public static void Setup()
        {
            QuestTablesJob.Setup();
            var groups = Groups();
            // Fields 1 and 2 get the keys People_Anna and Main_Story with language-0 texts. The
            // quest's group below holds "Anna's Requests" inside a color tag.
            groups.fields[1] = new TextTable.TextTableField("People_Anna");
            groups.fields[1].SetTextForLanguage(0, "Anna's Requests");
            groups.fields[2] = new TextTable.TextTableField("Main_Story");
            groups.fields[2].SetTextForLanguage(0, "The Story");
            // This resets QuestDataUtility's static group table to null, so a table kept from an
            // earlier run is not reused.
            Rows.Set(typeof(QuestDataUtility), "_questGroupTextTable", null);

            var quest = ScriptableObject.CreateInstance<PixelCrushers.QuestMachine.Quest>();
            quest.name = Id;
            quest.id.value = Id;
            quest.title.value = "A Cake for Anna";
            quest.group.value = "<color=#c08040>Anna's Requests</color>";
            // Start keeps the default node type, while Bake and Deliver are condition nodes that
            // the "node" command activates in turn.
            var start = new QuestNode { id = new StringField("Start") };
            var bake = new QuestNode { id = new StringField("Bake"), nodeType = QuestNodeType.Condition };
            var deliver = new QuestNode { id = new StringField("Deliver"), nodeType = QuestNodeType.Condition };
            quest.nodeList.AddRange(new[] { start, bake, deliver });
            foreach (var node in quest.nodeList)
                while (node.stateInfoList.Count < 3) node.stateInfoList.Add(new QuestStateInfo());
            // These actions sit on Start's active state, so giving the quest runs them. They hand
            // the quest to Anna and attach conversation "Anna/Cake", entry 12, which State prints
            // as "talk Anna/Cake#12".
            Active(start).actionList.Add(Rows.Asset<GiveQuestToNPCQuestAction>("Give", "_npcName", "Anna"));
            Active(start).actionList.Add(Rows.Asset<SetConversationDataQuestAction>("Talk", "_conversationTitle", "Anna/Cake", "_conversationEntryID", 12));
            foreach (var (node, text) in new[] { (bake, "Bake a strawberry cake."), (deliver, "Bring the cake to Anna.") })
            {
                var body = ScriptableObject.CreateInstance<BodyTextQuestContent>();
                body.bodyText = new StringField(text);
                // The active-state body text is what State shows as the summary while that node is
                // active.
                Active(node).GetContentList(QuestContentCategory.Message).Add(body);
                var done = ScriptableObject.CreateInstance<PixelCrushers.QuestMachine.DialogueSystemSupport.LuaQuestCondition>();
                // The conditions test Anna_Bake and Anna_Deliver. No line here sets those
                // variables, so nodes change only through the "node" command.
                done.conditions = $"Variable[\"Anna_{node.id.value}\"] == true";
                node.conditionSet.conditionList.Add(done);
            }
            // Runtime references are set before registration, so the nodes point back to their
            // quest.
            quest.SetRuntimeReferences();
            QuestMachine.RegisterQuestAsset(quest);

            var ellie = new GameObject("Ellie");
            ellie.AddComponent<QuestJournal>();
            // The returned manager is discarded; the call only reaches the manager during Setup,
            // before any command runs.
            _ = Manager.Get<IndividualNpcQuestManager>();
            // Only HaveIndividualQuest is registered, because it is the only Lua function that
            // State calls.
            foreach (var f in LuaUtility.FindAllLuaFunction(false).Where(f => f.key == "HaveIndividualQuest")) Lua.RegisterFunction(f.key, null, f.value);
        }

        /// <summary>The quest groups' text table ("base"), registered once a process: the first one registered is the one loaded.</summary>
        public static TextTable Groups()
        {
            // An existing "base" location is loaded and returned instead of registering a second
            // table. Since only the first registration loads, edits made to a new one would go
            // unseen.
            if (Addressables.LoadResourceLocationsAsync("base", typeof(TextTable)).WaitForCompletion().Count > 0) return Addressables.LoadAssetAsync<TextTable>("base").WaitForCompletion();
            var groups = ScriptableObject.CreateInstance<TextTable>();
            Addressables.Register("base", groups);
            return groups;
        }

        public static IndividualNpcQuestManager Manager_ => Manager.Get<IndividualNpcQuestManager>();

        public static string State()
        {
            var list = Manager_.GetIndividualQuestList("Anna").Select(q =>
                $"{q.ID} \"{q.Title}\" {q.QuestType} {q.QuestDataState} \"{q.Summary}\" {(q.IsNewQuest ? "new" : "read")} talk {q.ConversationTitle}#{q.ConversationEntryID}");
            // Bob has no quest in this job, which is the negative case for HaveIndividualQuest.
            return $"Anna's requests: [{string.Join("; ", list)}], HaveIndividualQuest(Anna) {Lua.Run("return HaveIndividualQuest(\"Anna\")").AsBool}, (Bob) {Lua.Run("return HaveIndividualQuest(\"Bob\")").AsBool}";
        }

        public static void Do(string line)
        {
            // "node" needs a second word, because w[1] is read without a check. An unknown command
            // changes nothing but still runs a frame.
            var w = line.Split(' ');
            if (w[0] == "give") QuestMachine.GiveQuest(Id);
            else if (w[0] == "read") Jobs.Known(Manager_.GetQuestDataSet(Id), Id).AlreadyReadQuestIDList.Add(Id);
            else if (w[0] == "node")
            {
                // Every active node is set to True before the named node is activated, so only one
                // node is active and its text alone becomes the summary.
                foreach (var node in QuestMachine.GetQuestInstance(Id).nodeList.Where(n => n.GetState() == QuestNodeState.Active)) node.SetState(QuestNodeState.True);
                QuestMachine.SetQuestNodeState(Id, w[1], QuestNodeState.Active);
            }
            else if (w[0] == "succeed") QuestMachine.SetQuestState(Id, QuestState.Successful);
            else if (w[0] == "abandon") QuestMachine.SetQuestState(Id, QuestState.Abandoned);
            // A frame passes after each command, so reactions to the quest's state changes have
            // run before State reads them.
            PlayerLoopRunner.RunFrames(1);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("start: " + State());
            Jobs.Lines(input, output, new[] { "give", "node Bake", "read", "node Deliver", "abandon", "succeed" }, line =>
            {
                Do(line);
                output.WriteLine($"{line}: {State()}");
            });
            return 0;
        }
    }
}
