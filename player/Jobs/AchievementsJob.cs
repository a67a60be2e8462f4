// Platform achievements granted retroactively. RetroactiveAchievementUnlocker (after the first scene)
// hooks SavedGameLoader.OnLoadingFinished; loading a saved session runs every unlocker against the loaded game. The
// loaded game: the gameplay scene holds the player with her money and her tools (hand, wand, mop, watering can; the
// witch tools available as given); the dialogue entries already shown are set as the load starts (after the dialogue
// database is reset).
using System.Collections;
using System.IO;
using System.Linq;
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;
using PixelCrushers.DialogueSystem;
using TalviNex.Save;
using TalviNex.Save.Utility;
using TalviNex.StatsAndAchievement;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex.Player
{
    public static class AchievementsJob
    {
        public static readonly string[] Ids =
        {
            "ACH_HAVE_GOLD_5000", "ACH_HAVE_GOLD_10000", "ACH_HAVE_LUNACOIN_5000", "ACH_HAVE_LUNACOIN_10000",
            "ACH_MAIN_QUEST_CLEAR_ESCAPE_TRAIN", "ACH_MAIN_QUEST_CLEAR_START_WITCHHOUSE", "ACH_MAIN_QUEST_CLEAR_GREENFOREST",
            "ACH_MAIN_QUEST_CLEAR_FESTIVAL_PLAZA", "ACH_MAIN_QUEST_CLEAR_RAINBOWFOREST", "ACH_MAIN_QUEST_CLEAR_FESTIVAL_THEATER",
            "ACH_TALK_BARTENDER", "ACH_CLEAN_WITCHGARDEN", "ACH_EQUIP_ALL_WITCHTOOL",
        };

        /// <summary>Saves a session, then loads it back into a game where the player holds these amounts and witch tools
        /// and has seen these dialogue entries (conversation, entry); returns the achievements the player has after the load.</summary>
        public static string[] LoadWith(int gold, int moons, Tool.Type[] tools, params (int Conversation, int Entry)[] shown)
        {
            TitleScene.Assets();
            ItemsJob.Setup();
            foreach (var id in Ids) PlayerPrefs.DeleteKey("Achievement_" + id);
            var path = SaveJob.SaveSession();

            // The loaded gameplay scene holds the player with her money, and the friendship data.
            SceneManager.RegisterSceneBuilder("Gameplay", scene =>
            {
                var ellie = new GameObject("Ellie") { tag = "Player" };
                ellie.SetActive(false);
                var currencies = ellie.AddComponent<CurrencyOwner>();
                var toolList = new System.Collections.Generic.List<Tool>();
                foreach (var type in new[] { Tool.Type.Hand, Tool.Type.Wand, Tool.Type.Mop, Tool.Type.WateringCan })
                {
                    var tool = new GameObject(type.ToString()).AddComponent<Tool>();
                    tool.transform.SetParent(ellie.transform);
                    Rows.Set(tool, "_toolType", type);
                    tool.IsAvailable = type == Tool.Type.Hand || tools.Contains(type);
                    toolList.Add(tool);
                }
                UIJobs.Add<ToolController>(ellie, "_tools", toolList);
                ellie.AddComponent<Inventory>();
                ellie.AddComponent<InventoryIdentifier>();
                ellie.SetActive(true);
                currencies.AddCurrency(InventorySystemManager.GetCurrency(InventoryUtility.CURRENCY_NAME_MONEY), gold);
                currencies.AddCurrency(InventorySystemManager.GetCurrency(InventoryUtility.CURRENCY_NAME_WITCH_MONEY), moons);
                // The villagers' and cats' friendship data, as the scene holds them.
                var friendship = new GameObject("FriendshipData", typeof(TalviNex.Friendship.FriendshipDataContainerSaver));
                Rows.Set(new GameObject("NPCFriendship").AddComponent<TalviNex.Friendship.NPCFriendshipDataInjector>(), "_dataContainerGameObject", friendship);
                Rows.Set(new GameObject("CatFriendship").AddComponent<TalviNex.Friendship.CatFriendshipDataInjector>(), "_dataContainerGameObject", friendship);
            });
            IEnumerator Loaded(SavedDataSource source)
            {
                foreach (var (conversation, entry) in shown) DialogueLua.SetSimStatus(conversation, entry, DialogueLua.WasDisplayed);
                yield break;
            }
            var loader = Manager.Get<SavedGameLoader>();
            loader.OnLoadingStart += Loaded;
            var done = false;
            loader.LoadGame(out _, new SavedDataSource(path), () => done = true);
            PlayerLoopRunner.RunUntil(() => done, 3000);
            loader.OnLoadingStart -= Loaded;
            var manager = Manager.Get<StatsAndAchievementManager>();
            return Ids.Where(id => manager.IsAchieved(id) == true).ToArray();
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var witchTools = new[] { Tool.Type.Wand, Tool.Type.Mop, Tool.Type.WateringCan };
            output.WriteLine("new game: " + string.Join(", ", LoadWith(0, 0, new Tool.Type[0])));
            output.WriteLine("7000 gold, 12000 moons, Rainbow Forest cleared, bartender met: " +
                string.Join(", ", LoadWith(7000, 12000, new Tool.Type[0], (1400, 2), (327, 325))));
            output.WriteLine("wand and mop: " + string.Join(", ", LoadWith(0, 0, new[] { Tool.Type.Wand, Tool.Type.Mop })));
            output.WriteLine("wand, mop and watering can: " + string.Join(", ", LoadWith(0, 0, witchTools)));
            return 0;
        }
    }
}
