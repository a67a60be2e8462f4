// The quest information lookup by quest ID (assets without a quest or repeating a key left out); a quest's read state and its state messages: a listener raises its events on the quest becoming
// active or successful and on a step node (not the Success node) becoming active; the quest's metadata is new until
// read, a node turned true is unread until the quest is read, and the flags are saved as System_QuestMetaData. The scene's
// quest logger (QuestStateLogger) on the listener's quest events logs the quest's state and its group's type.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PixelCrushers;
using PixelCrushers.QuestMachine;
using TalviNex.Quest;
using UnityEngine;

namespace TalviNex.Player
{
    public static class QuestReadJob
    {
        public static List<string> Events = new List<string>();
        public static QuestMetaDataSaver Saver;

        public static void Setup()
        {
            QuestMachine.UnregisterAllQuestAssets();
            var quest = ScriptableObject.CreateInstance<PixelCrushers.QuestMachine.Quest>();
            quest.name = "Bread";
            quest.id.value = "Bread";
            foreach (var (id, type) in new[] { ("Start", QuestNodeType.Start), ("Buy", QuestNodeType.Condition), ("Bake", QuestNodeType.Condition), ("Success", QuestNodeType.Success) })
                quest.nodeList.Add(new QuestNode(new StringField(id), new StringField(id), type));
            quest.SetRuntimeReferences();
            QuestMachine.RegisterQuestAsset(quest);
            // The quest's information assets (one without a quest, one repeating the key): the lookup keeps the first.
            foreach (var (name, q) in new[] { ("BreadInfo", quest), ("Orphan", null), ("BreadInfoCopy", quest) })
            {
                var info = ScriptableObject.CreateInstance<QuestInformation>();
                info.name = name;
                info.Quest = q;
                Resources.Unregister("QuestInformations/" + name);
                Resources.Register("QuestInformations/" + name, info);
            }
            Boot.Start(null, null);
            var player = new GameObject("Player");
            player.AddComponent<QuestJournal>().id.value = "Player";
            var go = new GameObject("QuestListener");
            go.SetActive(false);
            var listener = go.AddComponent<QuestStateMessageListener>();
            Events.Clear();
            ((UnityEngine.Events.UnityEvent<PixelCrushers.QuestMachine.Quest>)Player.Setup.Get(listener, "_onQuestStateActive")).AddListener(q => Events.Add(q.id.value + " active"));
            ((UnityEngine.Events.UnityEvent<PixelCrushers.QuestMachine.Quest>)Player.Setup.Get(listener, "_onQuestStateSuccess")).AddListener(q => Events.Add(q.id.value + " successful"));
            ((UnityEngine.Events.UnityEvent)Player.Setup.Get(listener, "_onQuestNodeStateActive")).AddListener(() => Events.Add("step active"));
            go.SetActive(true);
            Saver = new GameObject("QuestMetaDataSaver").AddComponent<QuestMetaDataSaver>();
        }

        static void Run(IEnumerator routine) { while (routine.MoveNext()) { } }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            var asset = QuestMachine.GetQuestAsset("Bread");
            // The quest's group from the quest groups' text table; the scene's quest logger beside the listener, both
            // quest events calling its WriteLog(Quest).
            var groups = ScriptableObject.CreateInstance<TextTable>();
            asset.group = new StringField { textTable = groups, textTableFieldID = groups.AddField("Group_Main") };
            groups.SetFieldTextForLanguage("Group_Main", "Default", "Main Story");
            var listener = Object.FindObjectOfType<QuestStateMessageListener>();
            var logger = listener.gameObject.AddComponent<QuestStateLogger>();
            foreach (var e in new[] { "_onQuestStateActive", "_onQuestStateSuccess" })
                ((UnityEngine.Events.UnityEvent<PixelCrushers.QuestMachine.Quest>)Player.Setup.Get(listener, e)).AddListener(logger.WriteLog);
            var logs = new List<string>();
            System.Action<ILogSchema> written = log => { if (log is Log_Quest q) logs.Add($"{q.QuestID} {q.Status} ({q.QuestType})"); };
            LogManager.OnLogWritten += written;
            output.WriteLine("quest information: " + string.Join(", ", System.Linq.Enumerable.Select(QuestInformations.QuestInformationDict, kv => $"{kv.Key} -> {kv.Value.name}")));
            string State(string step)
            {
                var data = QuestMetaDataManager.GetData("Bread");
                var line = $"{step}: events [{string.Join(", ", Events)}], new {data.IsNewUpdated}, unread nodes {data.HasUnreadNodes(asset)}" +
                    (logs.Count > 0 ? $"; logged [{string.Join(", ", logs)}]" : "");
                Events.Clear();
                logs.Clear();
                return line;
            }
            QuestMachine.GiveQuest("Bread");
            output.WriteLine(State("given"));
            QuestMachine.SetQuestNodeState("Bread", "Buy", QuestNodeState.Active);
            QuestMachine.SetQuestNodeState("Bread", "Buy", QuestNodeState.True);
            output.WriteLine(State("Buy done"));
            QuestMetaDataManager.GetData("Bread").ClearFlags(asset);
            output.WriteLine(State("read"));
            QuestMachine.SetQuestNodeState("Bread", "Bake", QuestNodeState.True);
            output.WriteLine(State("Bake done"));
            Run(Saver.Save());
            QuestMetaDataManager.GetData("Bread").ClearFlags(asset);
            Run(Saver.Load());
            output.WriteLine(State("saved, read, loaded"));
            QuestMachine.SetQuestNodeState("Bread", "Success", QuestNodeState.Active);
            output.WriteLine(State("finished"));
            LogManager.OnLogWritten -= written;
            return 0;
        }
    }
}
