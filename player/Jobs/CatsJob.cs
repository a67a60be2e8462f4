// The village cats: each unlocked zone rolls an active and a hiding cat, a bowl with food some cat loves or
// likes brings that cat (it eats: friendship action, preferred food recorded), the garden gets a befriended cat; food fed
// through Lua; the cat data and the spawns saved and loaded; in the village scene the cats sit at their zone's spots and
// the hiding ones leave a trace until the player looks, the garden's cat sits at the garden's spot; zone B's bowl shows the cat that ate once, then opens its page,
// and milk put in it brings the cat that likes milk.
using System.Collections;
using System.IO;
using System.Linq;
using GameplayIngredients;
using NodeCanvas.Framework;
using Opsive.UltimateInventorySystem.Core;
using PixelCrushers.DialogueSystem;
using TalviNex.Cat;
using TalviNex.Core.ContentDatabase;
using TalviNex.Friendship;
using UnityEngine;
using Zone = TalviNex.Cat.Utility.VillageZone;

namespace TalviNex.Player
{
    /// <summary>
    /// Setup builds the cat world in code: item definitions, the four content tables, the zone
    /// unlock flags, the spawn manager, the savers and one addressable prefab per cat. Run must
    /// call it first; CatEventsJob reuses its items and CatTasksJob its BuildVillage.
    /// </summary>
    public static class CatsJob
    {
        /// <summary>
        /// Static and null until Setup; CatEventsJob's fetch group reads Tuna and Milk.
        /// </summary>
        public static ItemDefinition Tuna, Milk, Bread;
        /// <summary>
        /// Savers carries a CatDataSaver and a SpawnedCatDataSaver, which Run saves and loads
        /// together.
        /// </summary>
        public static CatSpawnDataManager Spawns;
        public static GameObject Savers;

        /// <summary>
        /// Registered so Cat() can turn a stored food ID back into its definition.
        /// </summary>
        static ItemDefinition Define(string name, ItemCategory category)
        {
            var definition = ItemDefinition.Create(name, category);
            InventorySystemManager.RegisterItemDefinition(definition);
            return definition;
        }

        /// <summary>Cats Milo, Coco, Momo, Kiki (zone A), Nabi, Luna, Toto, Bori (B), Yuki, Hana (C); zones A and B unlocked; Nabi loves tuna, Luna likes milk.</summary>
        public static void Setup()
        {
            // Tuna is the only Fish; Milk and Bread are Food.
            var fish = ItemCategory.Create("Fish");
            var food = ItemCategory.Create("Food");
            Tuna = Define("Tuna", fish);
            Milk = Define("Milk", food);
            Bread = Define("Bread", food);
            Define("Cat_Adopt_Item", food);
            // Each tuple is name, zone and shyness; the order sets the table's order.
            var cats = new[] { ("Milo", Zone.A, 1), ("Coco", Zone.A, 5), ("Momo", Zone.A, 2), ("Kiki", Zone.A, 4), ("Nabi", Zone.B, 2), ("Luna", Zone.B, 3), ("Toto", Zone.B, 1), ("Bori", Zone.B, 6), ("Yuki", Zone.C, 1), ("Hana", Zone.C, 1) };
            // Weights are 1 and each calculated weight 0.1, which over the ten cats sums to 1.
            // Milo is the only Lazy cat, the personality the CatEventsJob schedule is bound to.
            object Entry(string id, Zone zone, int shyness) => Rows.Make<CatDataTable.CatDataAssetWithWeight>("Name", id, "VillageZone", (CatDataTable.VillageZone)zone, "Weight", 1f, "CalculatedWeight", 0.1f,
                "CatDataAsset", Rows.Asset<CatDataAsset>(id, "ID", id, "_shyness", shyness, "_catPersonality", id == "Milo" ? CatDataAsset.CatPersonality.Lazy : CatDataAsset.CatPersonality.Active));
            object Present(ItemDefinition item, PresentRank rank) => new PresentDefinitionInfo { ItemDefinition = item, PresentRank = rank };
            object Likes(string id, params object[] infos) => Rows.Make<CharacterPresentInfos>("CharacterId", id, "PresentInfos", infos);
            // The eat actions give 1, 3 or 5 points with no daily cap (-1); the two low
            // interactions and the toy are capped at 1 through the daily parameter.
            object Action(string name, int point, int daily = -1) => Rows.Make<FriendshipAction>("_id", name, "Name", name, "Point", point, "MaxPerformAllowance", daily);
            object Character(string id) => Rows.Make<CharacterFriendshipDataField>("_id", id, "_pointsToNextLevelOverrides", new object[0], "_friendshipActionOverrides", new object[0]);
            // Four level steps of 5 points each, so one love-food meal (5 points) covers a whole
            // step.
            Rows.Database(
                Rows.Asset<CatDataTable>("CatDataTable", "_isVillageAUnlockedCheckID", 1, "_isVillageBUnlockedCheckID", 2, "_isVillageCUnlockedCheckID", 3,
                    "_catDataList", cats.Select(c => Entry(c.Item1, c.Item2, c.Item3)).ToArray()),
                Rows.Asset<CatPresentTableAsset>("CatPresentTableAsset", "_generalDefinitionInfos", new[] { Present(Bread, PresentRank.Neutral) }, "_generalCategoryInfos", new object[0],
                    "_characterPresentInfosList", new[] { Likes("Nabi", Present(Tuna, PresentRank.Love)), Likes("Luna", Present(Milk, PresentRank.Like)) }),
                Rows.Asset<CatFriendshipActionTable>("CatFriendshipActionTable", "_actions", new[] { Action("Eat_Food", 1), Action("Eat_Favorite_Food", 3), Action("Eat_Love_Food", 5),
                    Action("Interaction_Low_A", 1, 1), Action("Interaction_Low_B", 1, 1), Action("PlayingAtToy", 2, 1) }),
                Rows.Asset<CatFriendshipTable>("CatFriendshipTable", "_pointsToNextLevel", new object[] { 5, 5, 5, 5 }, "_characters", cats.Select(c => Character(c.Item1)).ToArray()));
            // Three boolean flags, true, true and false; the same check IDs 1 to 3 go to the table
            // and to the spawn manager, which keeps the two agreeing on which zones are open.
            Rows.Set(Manager.Get<GlobalVariableHandler>(), "_metadata", Rows.Asset<GlobalVariableMetadataBundle>("GlobalVariables", "_bundle", new object[] { Unlocked(true), Unlocked(true), Unlocked(false) }));
            GlobalVariable.Reset();
            var container = new GameObject("FriendshipData", typeof(FriendshipDataContainerSaver));
            // The injector points at the container object that holds the friendship saver.
            Rows.Set(new GameObject("CatFriendship").AddComponent<CatFriendshipDataInjector>(), "_dataContainerGameObject", container);
            Spawns = Manager.Get<CatSpawnDataManager>();
            Rows.Set(Spawns, "_isVillageAUnlockedCheckID", 1);
            Rows.Set(Spawns, "_isVillageBUnlockedCheckID", 2);
            Rows.Set(Spawns, "_isVillageCUnlockedCheckID", 3);
            // Set to 1 so the garden spawn isn't left to chance.
            Rows.Set(Spawns, "_spawnAtGardenProbability", 1f);
            // Both savers sit on one object, so Run reaches them with one GetComponents call.
            Savers = new GameObject("CatSavers", typeof(CatDataSaver), typeof(SpawnedCatDataSaver));
            // Each cat's prefab, loaded by its address.
            foreach (var entry in ContentDatabaseHandler.GetTable<CatDataTable>(null).CatDataList)
            {
                var asset = entry.CatDataAsset;
                // Each prefab gets a controller with this cat's data, its own FSM owner and an
                // audio chain wired like the dummy's in CatTasksJob.
                var prefab = Player.Setup.Prefab("Cats/" + asset.ID, go =>
                {
                    var controller = go.AddComponent<CatController>();
                    Rows.Set(controller, "_catDataAsset", asset);
                    Rows.Set(controller, "<CatFSMOwner>k__BackingField", go.AddComponent<global::NodeCanvas.StateMachines.FSMOwner>());
                    Player.Setup.Fill(controller, 1);
                    var voice = controller.CatAudioController.gameObject;
                    var priority = UIJobs.Add<AudioControl.PriorityAudioPlayer>(voice, "_priorityDictionary", new AudioControl.StringPrioritySerializableDictionary());
                    Rows.Set(priority, "_locationalAudioPlayer", voice.GetComponent<AudioControl.LocationalAudioPlayer>());
                    Rows.Set(controller.CatAudioController, "_priorityAudioPlayer", priority);
                    Rows.Set(controller.CatAudioController, "_defaultCoolTimeList", new[] { 100f });
                    // CatEventsJob.Cat() reads the schedule FSM from this variable.
                    controller.CatFSMOwner.blackboard.AddVariable("FirstCatScheduleFSM", typeof(global::NodeCanvas.StateMachines.FSM));
                });
                // The asset keeps the same address the prefab is registered under, so the prefab
                // can be found from the cat's data.
                UnityEngine.AddressableAssets.Addressables.Register("Cats/" + asset.ID, prefab);
                Rows.Set(asset, "<CatPrefabAddress>k__BackingField", "Cats/" + asset.ID);
            }
            // Run's Lua call comes after this; the frame that follows lets the new components run
            // Start before Setup returns.
            new GameObject("Dialogue Manager").AddComponent<CustomDialogueLuaFunctions>();
            PlayerLoopRunner.RunFrames(1);
        }

        /// <summary>The village: per zone A and B a selector of two spots where a cat sits and one where a cat hides (its trace
        /// shown until the player looks).</summary>
        public static void BuildVillage(UnityEngine.SceneManagement.Scene scene)
        {
            var root = new GameObject("Village");
            // Inactive while the selectors are built, so the spawner controller wakes with all
            // four selectors set.
            root.SetActive(false);
            var controller = root.AddComponent<CatSpawnerController>();
            // Builds one selector with a spot per x position on y 0; hide selectors get
            // CatHideSpawners, the rest CatSpawners.
            SpotSelector Selector(string name, bool hide, params float[] xs)
            {
                var selector = Player.Setup.Obj(name, root.transform, typeof(SpotSelector)).GetComponent<SpotSelector>();
                foreach (var x in xs)
                {
                    var spot = Player.Setup.Obj($"{name}{x}", selector.transform, typeof(SelectablePoint));
                    spot.transform.position = new Vector3(x, 0, 0);
                    var spawner = hide ? spot.AddComponent<CatHideSpawner>() : spot.AddComponent<CatSpawner>();
                    Rows.Set(spawner, "<SelectableSpot>k__BackingField", spot.GetComponent<SelectablePoint>());
                    // Fill leaves a CatInstance, which is destroyed and the field nulled so the
                    // spot starts empty; the interactable and the trace start off.
                    if (hide) { Player.Setup.Fill(spawner, 1); Object.DestroyImmediate(spawner.CatInstance); Rows.Set(spawner, "<CatInstance>k__BackingField", null); ((Component)Player.Setup.Get(spawner, "_interactable")).gameObject.SetActive(false); ((Component)Player.Setup.Get(spawner, "_catTraceSpriteRenderer")).gameObject.SetActive(false); }
                }
                return selector;
            }
            // Zone A uses x 1 and 2 and hides at 3, zone B uses 11 and 12 and hides at 13; zone C
            // is locked and gets no spots.
            Rows.Set(controller, "_villageAActiveSpawnSpotSelector", Selector("A", false, 1, 2));
            Rows.Set(controller, "_villageAHideSpawnSpotSelector", Selector("AHide", true, 3));
            Rows.Set(controller, "_villageBActiveSpawnSpotSelector", Selector("B", false, 11, 12));
            Rows.Set(controller, "_villageBHideSpawnSpotSelector", Selector("BHide", true, 13));
            root.SetActive(true);
        }

        /// <summary>
        /// Cats sorted by x with their names, then the hide spawners whose trace is on, with the
        /// cat ID each holds.
        /// </summary>
        public static string Village() => string.Join(", ", Object.FindObjectsOfType<CatController>().Where(c => c.gameObject.scene.name == "Village")
            .OrderBy(c => c.transform.position.x).Select(c => $"{c.name} at {c.transform.position.x}")) +
            "; traces: " + string.Join(", ", Object.FindObjectsOfType<CatHideSpawner>().Where(h => ((Component)Player.Setup.Get(h, "_catTraceSpriteRenderer")).gameObject.activeSelf).Select(h => $"{h.CatDataAsset.ID} at {h.transform.position.x}"));

        /// <summary>
        /// The counters come back as one-element arrays because a lambda can't capture an out
        /// parameter, and the listeners keep counting after return.
        /// </summary>
        public static CatBowl Bowl(Zone zone, out int[] seen, out int[] opened)
        {
            var go = new GameObject("Bowl" + zone);
            go.SetActive(false);
            var bowl = go.AddComponent<CatBowl>();
            Rows.Set(bowl, "_villageZone", zone);
            // Set up while the object is inactive, so the bowl's Awake and OnEnable run only at
            // activation.
            Player.Setup.Fill(bowl, 1);
            int[] s = { 0 }, o = { 0 };
            ((UnityEngine.Events.UnityEvent)Player.Setup.Get(bowl, "_onCheckSpawnedCat")).AddListener(() => s[0]++);
            ((UnityEngine.Events.UnityEvent)Player.Setup.Get(bowl, "_onOpenUI")).AddListener(() => o[0]++);
            seen = s;
            opened = o;
            go.SetActive(true);
            return bowl;
        }

        public static string Bowl(CatBowl bowl)
        {
            // Reads whether each named child object is active; the names are the bowl's own field
            // names, spelling included.
            bool On(string field) => ((GameObject)Player.Setup.Get(bowl, field)).activeSelf;
            return $"food {On("_foodSpriteRendererObject")}, empty {On("_emptySpriteRendererObject")}, cat effect {On("_spawnedEffectSpriteRendererObject")}, loving {On("_lovingFoodEmoticon")}, like {On("_likeFoodEmiticon")}";
        }

        static GlobalVariableMetadata Unlocked(bool value) => new GlobalVariableMetadata { Use = true, InitialValue = new GlobalVariableData { ValueType = GlobalVariableData.Type.Boolean, BoolValue = value } };

        /// <summary>
        /// Drains an iterator on the spot: yielded waits don't wait and a yielded IEnumerator is
        /// not stepped into.
        /// </summary>
        public static void Run(IEnumerator routine) { while (routine.MoveNext()) { } }

        public static string Zones()
        {
            string Cat(CatDataAsset c) => c ? c.ID : "-";
            // A zone with no roll shows "-" for both cats; the bowl part appears only when the
            // zone has bowl data.
            var lines = Spawns.CatSpawnDataWithVillage.Select(z => $"zone {z.Key}: active {Cat(z.Value.SpawnCatData?.ActiveCatDataAsset)}, hiding {Cat(z.Value.SpawnCatData?.HideCatDataAsset)}" +
                (z.Value.SpawnedCatBowlData == null ? "" : $", bowl cat {Cat(z.Value.SpawnedCatBowlData.BowlSpawnedCat)} (loving {z.Value.SpawnedCatBowlData.IsLovingFood}, spawned {z.Value.SpawnedCatBowlData.IsSpawned})") +
                $", bowl food {(z.Value.BowlItem ? z.Value.BowlItem.name : "-")}");
            return string.Join("\n", lines) + $"\ngarden: {Cat(Spawns.SpawnDataAtGarden)}";
        }

        public static string Cat(string id)
        {
            var data = CatDataManager.GetCatData(id);
            // Foods show as names looked up by stored ID, and a cat with none gets an empty list;
            // First throws if the ID has no friendship entry.
            var foods = (data.UnlockedPreferFoodItems ?? new uint[0]).Select(x => InventorySystemManager.GetItemDefinition(x).name);
            return $"{id}: level {FriendshipHandler.GetFriendshipLevel(id)}, points {FriendshipHandler.GetAllCharacterData().First(x => x.Item1 == id).Item2.Point}, foods [{string.Join(", ", foods)}], spawned {data.IsSpawned}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 3);
            // Coco is the only cat marked max level before the roll.
            CatDataManager.GetCatData("Coco").IsMaxLevel = true;
            // Tuna goes in B, Nabi's zone, where he loves it; bread goes in A and is neutral for
            // every cat.
            Spawns.CatSpawnDataWithVillage[Zone.B].BowlItem = Tuna;
            Spawns.CatSpawnDataWithVillage[Zone.A].BowlItem = Bread;
            Run(Spawns.ResetSpawnData());
            output.WriteLine("first roll (tuna in bowl B, bread in bowl A):\n" + Zones());
            output.WriteLine(Cat("Nabi"));
            // Luna is the cat the present table gives Like for milk.
            Lua.Run("FeedPreferredFoodToCat(\"Luna\", \"Milk\")");
            output.WriteLine("fed milk through Lua: " + Cat("Luna"));
            // Both savers save, then the zone text is kept to compare with the text after a second
            // roll and a load.
            foreach (var saver in Savers.GetComponents<Save.AbstractMonoSavable>()) Run(saver.Save());
            var saved = Zones();
            Run(Spawns.ResetSpawnData());
            output.WriteLine("second roll:\n" + Zones());
            foreach (var saver in Savers.GetComponents<Save.AbstractMonoSavable>()) Run(saver.Load());
            // The comparison is by printed text, so it checks what Zones shows, not every field.
            output.WriteLine($"loaded (same as saved: {Zones() == saved}):\n" + Zones());
            output.WriteLine("after load: " + Cat("Nabi"));
            UnityEngine.SceneManagement.SceneManager.RegisterSceneBuilder("Village", BuildVillage);
            UnityEngine.SceneManagement.SceneManager.LoadScene("Village", UnityEngine.SceneManagement.LoadSceneMode.Additive);
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine("village: " + Village());
            // Each hide spawner that holds a cat gets the player's look.
            foreach (var hide in Object.FindObjectsOfType<CatHideSpawner>().Where(h => h.CatDataAsset != null)) hide.SpawnAtInteract();
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"the player looks at the traces: {Village()}; Bori hiding {CatDataManager.GetCatData("Bori").IsHiding}");
            UnityEngine.SceneManagement.SceneManager.RegisterSceneBuilder("Garden", scene =>
            {
                // One garden spot at x 20, wired while inactive like the village spots.
                var spot = new GameObject("GardenSpot", typeof(SelectablePoint));
                spot.SetActive(false);
                spot.transform.position = new Vector3(20, 0, 0);
                Rows.Set(spot.AddComponent<CatGardenSpawner>(), "<SelectableSpot>k__BackingField", spot.GetComponent<SelectablePoint>());
                spot.SetActive(true);
            });
            UnityEngine.SceneManagement.SceneManager.LoadScene("Garden", UnityEngine.SceneManagement.LoadSceneMode.Additive);
            // Two frames let the garden spawner place its cat before the read.
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine("garden scene: " + string.Join(", ", Object.FindObjectsOfType<CatController>().Where(c => c.gameObject.scene.name == "Garden").Select(c => $"{c.name} at {c.transform.position.x}")));
            // Zone B's bowl: the cat that ate shows on the first look, then the bowl's page opens; milk put in brings the cat that likes it.
            var bowl = Bowl(Zone.B, out var seen, out var opened);
            output.WriteLine("bowl B: " + Bowl(bowl));
            bowl.InvokeBowlOnInteractEvent();
            bowl.InvokeBowlOnInteractEvent();
            output.WriteLine($"looked twice: the cat shown {seen[0]}, the page opened {opened[0]}, spawned {Spawns.CatSpawnDataWithVillage[Zone.B].SpawnedCatBowlData.IsSpawned}");
            // Two milk items are handed to the bowl at once.
            bowl.ReceiveFish(new[] { new Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo(InventorySystemManager.CreateItem(Milk), 0), new Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo(InventorySystemManager.CreateItem(Milk), 1) });
            Run(Spawns.ResetSpawnData());
            // Toggling the bowl runs its OnDisable and OnEnable again, so whatever it sets up on
            // enable runs for the new roll.
            bowl.gameObject.SetActive(false);
            bowl.gameObject.SetActive(true);
            // Index 1 is the second zone line, which is zone B's only while the dictionary lists A
            // first.
            output.WriteLine("milk put in, next roll:\n" + Zones().Split('\n')[1] + "\nbowl B: " + Bowl(bowl));
            return 0;
        }
    }
}
