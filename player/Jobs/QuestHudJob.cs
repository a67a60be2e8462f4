// Job 17 (061): the quest HUD's tracking limit. The player's journal takes quests; the HUD counts the active quests
// tracked on it and, over its limit of three, takes the newest accepted or toggled quest off the HUD again (with the
// system message); switching tracking off is never checked. Input lines: "accept <quest>", "track <quest>",
// "untrack <quest>", "finish <quest>".
using System.IO;
using System.Linq;
using PixelCrushers;
using PixelCrushers.QuestMachine;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.Player
{
    public static class QuestHudJob
    {
        public static QuestJournal Journal;
        public static QuestHUDController Hud;

        public static void Setup()
        {
            Boot.Start(null, null);
            TalviNex.Player.Setup.Notifications();
            QuestMachine.UnregisterAllQuestAssets();
            foreach (var id in new[] { "Bread", "Fish", "Moss", "Stars", "Tea" })
            {
                var quest = ScriptableObject.CreateInstance<PixelCrushers.QuestMachine.Quest>();
                quest.name = id;
                quest.id.value = id;
                quest.SetRuntimeReferences();
                QuestMachine.RegisterQuestAsset(quest);
            }
            var ellie = new GameObject("Ellie");
            Journal = ellie.AddComponent<QuestJournal>();
            Journal.id.value = "Player";
            var hud = new GameObject("QuestHUD", typeof(RectTransform));
            hud.SetActive(false);
            Hud = UIJobs.Add<QuestHUDController>(hud, "_maxTrackingSize", 3, "_questBlockPoolCount", 0,
                "_cannotAcceptQuestMessage", new LocalizedString("Quest", "CannotAccept"), "_cannotToggleQuestMessage", new LocalizedString("Quest", "CannotToggle"),
                "_questRegisteredMessage", new LocalizedString("Quest", "Registered"));
            hud.SetActive(true);
        }

        public static string State() => "tracked: " + string.Join(" ", Journal.questList.Where(q => q.GetState() == QuestState.Active && q.showInTrackHUD).Select(q => q.id.value)) +
            "; untracked: " + string.Join(" ", Journal.questList.Where(q => q.GetState() == QuestState.Active && !q.showInTrackHUD).Select(q => q.id.value));

        public static void Do(string line)
        {
            var w = line.Split(' ');
            var quest = Journal.FindQuest(w[1]);
            if (w[0] == "accept") QuestMachine.GiveQuest(w[1]);
            else if (w[0] == "track" || w[0] == "untrack")
            {
                quest.showInTrackHUD = w[0] == "track";
                MessageSystem.SendMessage(quest, QuestMachineMessages.QuestTrackToggleChangedMessage, w[1], quest.showInTrackHUD);
            }
            else if (w[0] == "finish") quest.SetState(QuestState.Successful);
            PlayerLoopRunner.RunFrames(1);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("start: " + State());
            var text = input.ReadToEnd().Trim();
            var lines = text.Length > 0 ? text.Split('\n') : new[] { "accept Bread", "accept Fish", "accept Moss", "accept Stars", "track Stars", "untrack Fish", "track Stars",
                "finish Bread", "accept Tea", "track Fish" };
            foreach (var line in lines.Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                Do(line);
                output.WriteLine($"{line}: {State()}");
            }
            return 0;
        }
    }
}
