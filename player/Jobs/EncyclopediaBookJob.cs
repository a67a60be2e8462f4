// Job 6 (113): browse the encyclopedia book. Opening it binds the pages of the first category, the creatures of locked
// themes left out (the rainbow forest unlocks by a global variable);
// the move input turns the pages and steps through the categories (the recipe tab only once a recipe was used).
// `encyclopediabook pseudo`: a graph's Open (PseudoEncyclopediaUIController, as the game's GEF action) opens the book
// on the Slime's page, whose task list shows the tier stamps (task name, score, tier) of its task; the pseudo book takes
// no selection (it is shown, not browsed), so standard input gives `wait` and `dump`; the graph's owner closes it.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.Player
{
    public static class EncyclopediaBookJob
    {
        public static EncyclopediaUI Book;

        public static void Setup()
        {
            EncyclopediaJob.Setup();
            // Each creature page shows the raw material it drops.
            var drops = Opsive.UltimateInventorySystem.Core.ItemCategory.Create("Drops");
            foreach (var page in Encyclopedia.ContentData.Contents.SelectMany(c => c.Pages).OfType<CreatureInfo>())
                page.Items = new[] { Opsive.UltimateInventorySystem.Core.ItemDefinition.Create(page.name + "Drop", drops) };
            // Each recipe page shows its brewing recipe.
            foreach (var page in Encyclopedia.ContentData.Contents.SelectMany(c => c.Pages).OfType<RecipeInfo>())
            {
                page.PotionRecipe = ScriptableObject.CreateInstance<Opsive.UltimateInventorySystem.Crafting.CraftingRecipe>();
                page.PotionRecipe.name = page.name;
            }
            UIJobs.InputMaps("Gameplay", "UI.Encyclopedia");
            var root = Player.Setup.Obj("Encyclopedia", null);
            root.SetActive(false);
            Book = Build(root);
            root.SetActive(true);
            PlayerLoopRunner.RunFrames(2);
        }

        /// <summary>The book's objects under <paramref name="root"/> (a scene object, or a prefab of the default UI).</summary>
        public static EncyclopediaUI Build(GameObject root)
        {
            var tabs = Player.Setup.Obj("Tabs", root.transform);
            var categories = new[] { Encyclopedia.DataType.Creature, Encyclopedia.DataType.Consumable, Encyclopedia.DataType.Potion }
                .Select(t => UIJobs.Add<EncyclopediaCategoryView>(Player.Setup.Obj(t.ToString(), tabs.transform), "_categoryType", t)).ToList();
            var navigation = tabs.AddComponent<HorizontalNavigationAutoConfigure>();
            Player.Setup.Fill(navigation, 1);
            GameObject PagePrefab<T>(string name) where T : Component => Player.Setup.Prefab("Encyclopedia" + name, go => Player.Setup.Fill(go.AddComponent<T>(), 2));
            var pool = new GameObjectPool<EncyclopediaPageType>();
            var entries = (System.Collections.IList)Player.Setup.Get(pool, "_prefabs");
            void Entry(EncyclopediaPageType type, GameObject prefab) => entries.Add(new GameObjectPool<EncyclopediaPageType>.Entry { Key = type, Prefab = prefab });
            Entry(EncyclopediaPageType.Creature, PagePrefab<CreaturePageView>("Creature"));
            Entry(EncyclopediaPageType.Recipe, PagePrefab<RecipePageView>("Recipe"));
            // The consumable page's use-count stamps (one sprite a count).
            Entry(EncyclopediaPageType.ConsumableRecipe, Player.Setup.Prefab("EncyclopediaConsumableRecipe", go =>
                Player.Setup.Fill(UIJobs.Add<ConsumableRecipePageView>(go, "_useCountNumberResources", Enumerable.Range(1, 5).Select(i => Sprite.Create(null, new Rect(0, 0, 8, 8), Vector2.zero)).ToArray()), 2)));
            var pages = Player.Setup.Obj("Pages", root.transform);
            var list = UIJobs.Add<EncyclopediaListView>(pages, "_pageViewPool", pool, "_listViewElementParent", pages.transform);
            Player.Setup.Fill(list, 1);
            // $0001 unlocks the rainbow forest (and the star sea cave) and the book itself; the book's action player is the
            // one its pages queue their animations on.
            var book = UIJobs.Add<EncyclopediaUI>(root, "_categories", categories, "_listView", list, "_categoryNavigationConfigure", navigation,
                "_rainbowForestUnlockID", 1, "_starSeaCaveUnlockID", 1, "_featureUnlockGlobalVariableID", 1, "<ActionPlayer>k__BackingField", root.AddComponent<SequentialActionPlayer>());
            Player.Setup.Fill(book, 2);
            return book;
        }

        static string Shown() => $"category {Book.CurrentCategoryIndex} page {Book.CurrentPageIndex}: " +
            string.Join(" | ", Book.GetComponentsInChildren<TMPro.TMP_Text>().Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)).Select(t => t.text));

        static void Move(MoveDirection direction) => Book.UnityEvent_OnMove(new AxisEventData(EventSystem.current) { moveDir = direction });

        public static void Pseudo(TextReader input, TextWriter output)
        {
            Setup();
            // The creature page's task list: three task views (the tier stamps) and their advantage lines.
            var tasks = (EncyclopediaTaskUI)Player.Setup.Get(Resources.Load<GameObject>("EncyclopediaCreature").GetComponent<CreaturePageView>(), "_taskUI");
            Rows.Set(tasks, "_taskViews", Enumerable.Range(0, 3).Select(i => UIJobs.Add<EncyclopediaTaskView>(Player.Setup.Obj("Task" + i, tasks.transform),
                "_colors", new Color[5], "_innerColors", new Color[5])).Select(v => (EncyclopediaTaskView)Player.Setup.Fill(v, 1)).ToArray());
            Rows.Set(tasks, "_taskAdvantageTexts", Enumerable.Range(0, 3).Select(i => Player.Setup.Add<TMPro.TextMeshProUGUI>(tasks.transform, "Advantage" + i)).ToArray());
            Encyclopedia.UnlockOrCountUp("Slime");
            EncyclopediaJob.SlimeTask.AddScore(3);
            var pseudo = UIJobs.Add<PseudoEncyclopediaUIController>(new GameObject("PseudoEncyclopedia"), "_ui", Book);
            var slime = (EncyclopediaInfo)Encyclopedia.ContentData.Contents.SelectMany(c => c.Pages).First(p => p.name == "Slime");
            Graphs.Start(pseudo.gameObject, new object[0], new TalviNex.NodeCanvas.Generated.GEF_TalviNex_PseudoEncyclopediaUIController_Open_EncyclopediaInfo_bool_bool {
                Arg_info = new global::NodeCanvas.Framework.BBParameter<EncyclopediaInfo> { value = slime },
                Arg_playFlipAnimation = new global::NodeCanvas.Framework.BBParameter<bool>(), Arg_forceVisibleAllPages = new global::NodeCanvas.Framework.BBParameter<bool>() });
            PlayerLoopRunner.RunSeconds(5);
            output.WriteLine($"opened by the graph: open {Book.IsOpened}, selected {EventSystem.current.currentSelectedGameObject?.name}, {Shown()}");
            Program.Play(input, output);
            pseudo.Close();
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            if (args.Length > 0 && args[0] == "pseudo") { Pseudo(input, output); return 0; }
            Setup();
            Encyclopedia.UnlockOrCountUp("Slime");
            Encyclopedia.UnlockOrCountUp("Bat");
            PixelCrushers.DialogueSystem.Lua.Run("UnlockRecipeWithUseCount(\"SpeedPotion\", 3)");
            ((IUIController)Book).Open(null);
            // The newly unlocked pages' animations play out first (a move while they play only skips them).
            PlayerLoopRunner.RunSeconds(5);
            output.WriteLine($"opened: {Shown()}, tabs [{string.Join(", ", Book.GetComponentsInChildren<EncyclopediaCategoryView>().Select(c => c.CategoryType))}]");
            Move(MoveDirection.Right);
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"right (the rainbow forest's bat is locked): {Shown()}");
            ((IUIController)Book).Close();
            GlobalVariable.Set(1, true);
            ((IUIController)Book).Open(null);
            Move(MoveDirection.Right);
            PlayerLoopRunner.RunSeconds(5);
            output.WriteLine($"rainbow forest unlocked, reopened, right: {Shown()}");
            Move(MoveDirection.Down);
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"down: {Shown()}");
            Move(MoveDirection.Down);
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"down (the recipe tab is hidden until a recipe is used): {Shown()}");
            ((IUIController)Book).Close();
            return 0;
        }
    }
}
