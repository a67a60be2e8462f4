// The Unity player's boot: runs the game's [RuntimeInitializeOnLoadMethod]s in Unity's order around the first scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TalviNex.Cat;
using TalviNex.Core.ContentDatabase;
using TalviNex.Friendship;
using TalviNex.GridBuildingSystem;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;

namespace TalviNex.Player
{
    public static class Boot
    {
        public static readonly Assembly Game = Assembly.Load("TalviNex");

        static readonly RuntimeInitializeLoadType[] BeforeScene =
        {
            RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded,
            RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad,
        };

        /// <summary>Boots the stand-in on the game assembly and loads the first scene (built by <paramref name="buildFirstScene"/>).</summary>
        public static void Start(string firstScene, Action<Scene> buildFirstScene)
        {
            PlayerLoopRunner.Reset();
            // The machine as a fresh start finds it: its keyboard and mouse with nothing held (a gamepad joins when the player presses it).
            foreach (var device in UnityEngine.InputSystem.InputSystem.devices.ToArray())
                if (device is UnityEngine.InputSystem.Keyboard || device is UnityEngine.InputSystem.Mouse) UnityEngine.InputSystem.InputSystem.ResetDevice(device);
                else UnityEngine.InputSystem.InputSystem.RemoveDevice(device);
            // No dialogue paused by a screen of an earlier run.
            PixelCrushers.DialogueSystem.DialogueManager.Unpause();
            // The global variables' manager prefab, with only the variables a load reads (a job fills the bundle it needs).
            Setup.Prefab("GlobalVariableManager", go => Rows.Set(go.AddComponent<GlobalVariableHandler>(), "_metadata", Variables()));
            Assets();
            // The encyclopedia's content asset, with no pages or themes (a job registers its own and calls Encyclopedia.Reset).
            Resources.Unregister("Encyclopedia Content Data");
            Resources.Register("Encyclopedia Content Data", Rows.Asset<EncyclopediaContentData>("Encyclopedia Content Data", "_contents", new object[0], "_levelThemes", new object[0]));
            foreach (var phase in BeforeScene) RunInitializers(phase);
            if (firstScene != null)
            {
                SceneManager.RegisterSceneBuilder(firstScene, buildFirstScene);
                SceneManager.LoadScene(firstScene);
            }
            PlayerLoopRunner.FlushSceneLoads();
            RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
        }

        /// <summary>The global variables' metadata: <paramref name="rows"/> from $0001, then unused ones up to the basement
        /// expansions that a load reads ($0203-$0205, ints at 0).</summary>
        public static GlobalVariableMetadataBundle Variables(params object[] rows)
        {
            var bundle = new GlobalVariableMetadata[Math.Max(rows.Length, 205)];
            rows.CopyTo(bundle, 0);
            for (int id = rows.Length + 1; id <= 205; id++)
                if (id >= 203) bundle[id - 1] = new GlobalVariableMetadata { Use = true, InitialValue = new GlobalVariableData { ValueType = GlobalVariableData.Type.Int } };
            return Rows.Asset<GlobalVariableMetadataBundle>("GlobalVariables", "_bundle", bundle);
        }

        /// <summary>What the game's Resources and Addressables hold for its start-up hooks and its loads, in their plainest form,
        /// where the job put none of its own: the console, notification and camera prefabs, a blank floor under the props' label, the
        /// empty tables, and the gameplay scene a load opens (the player with her inventory, the friendship data).</summary>
        static void Assets()
        {
            if (!Resources.Load("ExtendedQuantumConsole/ExtendedQuantumConsole"))
                Setup.Prefab("ExtendedQuantumConsole/ExtendedQuantumConsole", go =>
                {
                    go.AddComponent<QFSW.QC.QuantumConsole>();
                    Setup.Obj("EventSystem", go.transform, typeof(UnityEngine.EventSystems.EventSystem)).SetActive(false);
                });
            if (!Resources.Load("Notification")) Setup.NotificationPrefab();
            if (!Resources.Load("CameraManager")) Setup.Prefab("CameraManager", go => Setup.Fill(go.AddComponent<CameraManager>(), 0));
            if (Addressables.LoadResourceLocationsAsync(PropDatabase.PROP_ADDRESSABLE_LABEL_NAME, typeof(GridBuildingAsset)).Result.Count == 0)
                Addressables.Register("Floor", Rows.Asset<GridSpaceMaterial>("Floor", "ID", "Floor"), PropDatabase.PROP_ADDRESSABLE_LABEL_NAME);

            var database = Resources.Load<ContentDatabaseAsset>(ContentDatabaseAsset.ASSET_PATH);
            var tables = new List<ContentTableBase>(database ? database.Tables : new ContentTableBase[0]);
            void Table<T>(params object[] fields) where T : ContentTableBase { if (!tables.OfType<T>().Any()) tables.Add(Rows.Asset<T>(typeof(T).Name, fields)); }
            Table<KeyBindingTableAsset>("_allowedControls", new string[0], "_keyBindingGroups", new object[0]);
            Table<CatDataTable>("_catDataList", new object[0]);
            Table<MiniMapDataTableAsset>("_miniMapSpriteDictionary", new SerializableDictionary<string, MiniMapData>());
            Table<TutorialDataTable>();
            // Friendship: no actions, no cats, and one villager (the game's villager achievements take the highest level of some).
            Table<NPCFriendshipActionTable>("_actions", new object[0]);
            Table<CatFriendshipActionTable>("_actions", new object[0]);
            Table<NPCFriendshipTable>("_pointsToNextLevel", new object[0], "_characters", new[] { Rows.Make<CharacterFriendshipDataField>("_id", "Villager",
                "_pointsToNextLevelOverrides", new object[0], "_friendshipActionOverrides", new object[0]) });
            Table<CatFriendshipTable>("_pointsToNextLevel", new object[0], "_characters", new object[0]);
            if (database) Rows.Set(database, "Tables", tables.ToArray());
            else Resources.Register(ContentDatabaseAsset.ASSET_PATH, Rows.Asset<ContentDatabaseAsset>("ContentDatabaseAsset", "Tables", tables.ToArray()));
            Rows.Set(typeof(ContentDatabaseAsset), "_instance", null);

            SceneManager.RegisterSceneBuilder("Gameplay", scene =>
            {
                Setup.Player("Ellie", typeof(Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory),
                    typeof(Opsive.UltimateInventorySystem.Exchange.CurrencyOwner), typeof(Opsive.UltimateInventorySystem.Core.InventoryCollections.InventoryIdentifier));
                var friendship = new GameObject("FriendshipData", typeof(FriendshipDataContainerSaver));
                Rows.Set(new GameObject("NPCFriendship").AddComponent<NPCFriendshipDataInjector>(), "_dataContainerGameObject", friendship);
                Rows.Set(new GameObject("CatFriendship").AddComponent<CatFriendshipDataInjector>(), "_dataContainerGameObject", friendship);
            });
        }

        /// <summary>The game's initializers by phase, found once: every boot runs them again.</summary>
        static readonly ILookup<RuntimeInitializeLoadType, MethodInfo> Initializers = Game.GetTypes()
            .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(m => !m.ContainsGenericParameters && m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null)
            .ToLookup(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>().loadType);

        static void RunInitializers(RuntimeInitializeLoadType phase)
        {
            foreach (var m in Initializers[phase])
            {
                try { m.Invoke(null, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }
    }
}
