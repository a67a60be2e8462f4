// Cat behaviour data: the weighted next action and animation, the transition path between actions, the cats
// of the unlocked village zones (read from global variables).
using System.IO;
using System.Linq;
using GameplayIngredients;
using TalviNex.Cat;
using TalviNex.Core.ContentDatabase;
using UnityEngine;
using static TalviNex.Cat.CatActionDataAsset;

namespace TalviNex.Player
{
    /// <summary>
    /// Sets up Milo's action weights and transition graph plus three cats in village zones, then
    /// prints sampled picks, graph paths and the unlocked-cat list.
    /// </summary>
    public static class CatDataJob
    {
        /// <summary>
        /// Both are created by MakeActions; every cat asset shares Actions, and Run queries Graph
        /// directly for paths.
        /// </summary>
        public static CatActionDataAsset Actions;
        public static CatConnectionActionGraphAsset Graph;

        public static void Setup()
        {
            MakeActions();
            // Every cat asset gets the same Actions asset, so they all choose actions the same
            // way.
            CatDataAsset Cat(string id) => Rows.Asset<CatDataAsset>(id, "ID", id, "ActionDataAsset", Actions);
            CatDataTable.CatDataAssetWithWeight Entry(string id, CatDataTable.VillageZone zone) => new CatDataTable.CatDataAssetWithWeight { Name = id, CatDataAsset = Cat(id), VillageZone = zone, Weight = 1 };
            // Zones A, B and C are checked through global variable IDs 1, 2 and 3, and hold Milo,
            // Coco and Nabi, each with weight 1.
            Rows.Database(Rows.Asset<CatDataTable>("CatDataTable", "_isVillageAUnlockedCheckID", 1, "_isVillageBUnlockedCheckID", 2, "_isVillageCUnlockedCheckID", 3,
                "_catDataList", new object[] { Entry("Milo", CatDataTable.VillageZone.A), Entry("Coco", CatDataTable.VillageZone.B), Entry("Nabi", CatDataTable.VillageZone.C) }));
            // Three boolean variables start as true, false, true; Run later sets ID 2, zone B's
            // check ID, to true.
            var variables = Rows.Asset<GlobalVariableMetadataBundle>("GlobalVariables", "_bundle", new object[] { Unlocked(true), Unlocked(false), Unlocked(true) });
            Rows.Set(Manager.Get<GlobalVariableHandler>(), "_metadata", variables);
            // Reset follows the metadata swap so the global variables are set up from the new
            // bundle.
            GlobalVariable.Reset();
        }

        /// <summary>The action weights (half stay, only lying, against half move, only walking; after Lie mostly walking) and the
        /// transition graph Up-Down, Up-Lie, Lie-Sleep, Rest-Down, the tables computed as the editor does on each change.</summary>
        public static void MakeActions()
        {
            Graph = Rows.Asset<CatConnectionActionGraphAsset>("CatGraph", "_connectionActionGraph", new CatConnectionActionSerializableDictionary {
                [CatAction.Up] = new CatActionGroup { Actions = { CatAction.Down, CatAction.Lie } },
                [CatAction.Lie] = new CatActionGroup { Actions = { CatAction.Sleep } },
                [CatAction.Rest] = new CatActionGroup { Actions = { CatAction.Down } } });
            var groups = new CatActionWeightGroupSerializableDictionary();
            // Every action gets a group: Lie's puts 0.2 on Sleep and 0.8 on Walk, while the others
            // get weights 0 with (CatAction)(-1), which matches no action, so every entry stays at
            // 0.
            foreach (CatAction action in System.Enum.GetValues(typeof(CatAction)))
                groups[action] = action == CatAction.Lie ? Group(0.2f, 0.8f, CatAction.Sleep, CatAction.Walk) : Group(0, 0, (CatAction)(-1), (CatAction)(-1));
            // The calculated dictionary starts empty and is filled when OnValidate runs below.
            Actions = Rows.Asset<CatActionDataAsset>("CatActions", "DefaultWeightDataGroup", Group(0.5f, 0.5f, CatAction.Lie, CatAction.Walk), "ConnectionActionGraph", Graph,
                "WeightDataGroupDictionary", groups, "_calculatedActionWeightDictionary", new CatActionWeightGroupSerializableDictionary());
            // OnValidate is private, so it is found and invoked through reflection, and only after
            // every field above has been set.
            typeof(CatActionDataAsset).GetMethod("OnValidate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(Actions, null);
        }

        static GlobalVariableMetadata Unlocked(bool value) => new GlobalVariableMetadata { Use = true, InitialValue = new GlobalVariableData { ValueType = GlobalVariableData.Type.Boolean, BoolValue = value } };

        /// <summary>One weight group: the stay actions (weight <paramref name="stay"/>, only <paramref name="stayAction"/> weighted) against the moves (only <paramref name="moveAction"/>).</summary>
        static CatActionWeightDataSetGroup Group(float stay, float move, CatAction stayAction, CatAction moveAction)
        {
            var group = new CatActionWeightDataSetGroup();
            // Reset comes first so that the PossibleActions lists exist before their weights are
            // overwritten.
            group.Reset();
            group.ActionData.Weight = stay;
            group.MoveData.Weight = move;
            foreach (var data in group.ActionData.PossibleActions.Concat(group.MoveData.PossibleActions))
            {
                // Only the chosen stay action and the chosen move action get weight 1; every other
                // entry gets 0.
                data.Weight = data.CatAction == stayAction || data.CatAction == moveAction ? 1 : 0;
                // The _B animation weighs three times the _A one, so for an action with weight 1
                // they are drawn about 1:3, roughly 250 against 750 out of 1000 picks of that
                // action.
                data.AnimationWeightDatas = new[] { new AnimationWeightData { AnimationName = data.Name + "_A", Weight = data.Weight }, new AnimationWeightData { AnimationName = data.Name + "_B", Weight = data.Weight * 3 } };
            }
            return group;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // The seed comes from the first argument or defaults to 7, so the counts are
            // repeatable.
            Random.InitState(args.Length > 0 ? int.Parse(args[0]) : 7);
            var cat = ContentDatabaseHandler.GetTable<CatDataTable>(null).GetCatDataAsset("Milo");
            foreach (var current in new[] { CatAction.Up, CatAction.Lie })
            {
                // 1000 draws after each current action, counting only the animation names returned
                // through the out parameter.
                var picks = Enumerable.Range(0, 1000).Select(_ => { var action = cat.SelectRandomCatAction(current, out var animation); return animation.AnimationName; });
                output.WriteLine($"after {current}, 1000 picks: " + string.Join(", ", picks.GroupBy(x => x).OrderBy(x => x.Key).Select(x => $"{x.Key} {x.Count()}")));
            }
            // The graph's edges are directed, so these paths show how each route is resolved from
            // one action to another through the connections.
            output.WriteLine($"path Sleep -> Rest: {string.Join(" > ", Graph.GetPath(CatAction.Sleep, CatAction.Rest))}; Run -> Sleep: {string.Join(" > ", Graph.GetPath(CatAction.Run, CatAction.Sleep))}");
            var table = ContentDatabaseHandler.GetTable<CatDataTable>(null);
            output.WriteLine($"unlocked cats: {string.Join(", ", table.GetUnlockedCatDataAssetList().Select(x => x.CatDataAsset.ID))}");
            // After zone B's variable is set, the second list is expected to add Coco.
            GlobalVariable.Set(2, true);
            output.WriteLine($"zone B unlocked, cats: {string.Join(", ", table.GetUnlockedCatDataAssetList().Select(x => x.CatDataAsset.ID))}");
            return 0;
        }
    }
}
