// The session-teardown actions: the one that drops the in-game logs not saved yet (ResetInGameLogsAction),
// seen through the in-game log files that the next save writes, the one that lets go of the props' and cats' loaded
// addressables (ReleaseAllAddressableLoadersAction), seen through the prop sprite loader's handles, and the one that
// stops the HUD's quest listeners (FinalizeQuestMessageListenerUIAction): the quest HUD (in the scene, no HUD root)
// no longer takes a quest over its limit off the HUD, and the HUD root's info hub no longer lights its dot.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using TalviNex.Contents;
using TalviNex.GridBuildingSystem;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace TalviNex.Player
{
    public static class TeardownJob
    {
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Boot.Start(null, null);
            // The lines the save adds to the in-game log files (under the folder the log storage was given at start).
            var logs = Path.GetDirectoryName(LogManager.InGameLogPendingPath);
            int Lines() => Directory.Exists(logs) ? Directory.GetFiles(logs, "Friendship.jsonl", SearchOption.AllDirectories).Sum(f => File.ReadAllLines(f).Length) : 0;
            int Saved() { var before = Lines(); LogManager.SaveInGameLogs(Guid.NewGuid().ToString("N")); return Lines() - before; }
            Saved();
            void Write(int n) { for (int i = 0; i < n; i++) LogManager.Write(new Log_Friendship("Anna", "Villager", "Talk", 4, 4 * (i + 1))); }
            Write(2);
            output.WriteLine($"2 friendship logs written and saved: {Saved()} lines in the save's log");
            Write(3);
            new GameObject("Teardown").AddComponent<ResetInGameLogsAction>().Execute();
            output.WriteLine($"3 more written, session torn down (ResetInGameLogsAction), saved again: {Saved()} lines");

            Addressables.Register("Chair_Icon", Sprite.Create(null, new Rect(0, 0, 16, 16), Vector2.zero));
            var loaded = PropDatabase.SpriteLoader.Fetch("Chair_Icon") != null;
            var handles = (IDictionary)Setup.Get(PropDatabase.SpriteLoader, "_handles");
            var held = handles.Values.Cast<AsyncOperationHandle<Sprite>>().ToList();
            output.WriteLine($"prop sprite loaded {loaded}: {handles.Count} held, valid {held.All(h => h.IsValid())}");
            new GameObject("Teardown").AddComponent<ReleaseAllAddressableLoadersAction>().Execute();
            output.WriteLine($"addressables released (ReleaseAllAddressableLoadersAction): {handles.Count} held, the old handle valid {held.All(h => h.IsValid())}");

            QuestHudJob.Setup();
            foreach (var quest in new[] { "Bread", "Fish", "Moss", "Stars" }) QuestHudJob.Do("accept " + quest);
            output.WriteLine($"quest HUD, four accepted: {QuestHudJob.State()}");
            new GameObject("Teardown").AddComponent<FinalizeQuestMessageListenerUIAction>().Execute();
            QuestHudJob.Do("accept Tea");
            output.WriteLine($"quest listeners finalized (FinalizeQuestMessageListenerUIAction), Tea accepted: {QuestHudJob.State()}");
            HubJob.Setup();
            new GameObject("Teardown").AddComponent<FinalizeQuestMessageListenerUIAction>().Execute();
            FishingJob.Cast(Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo.None);
            PixelCrushers.MessageSystem.SendMessage(null, "Quest State Changed", "Q1");
            output.WriteLine($"info hub finalized, then a fish caught and a quest message: {HubJob.State()}");
            return 0;
        }
    }
}
