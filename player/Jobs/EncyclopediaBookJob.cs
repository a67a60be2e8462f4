// Browse the encyclopedia book. Opening it binds the pages of the first category, the creatures of locked
// themes left out (the rainbow forest unlocks by a global variable);
// the move input turns the pages and steps through the tabs Creature, Consumable, Candy and Potion (the recipe tab, last,
// only once a recipe was used; the content holds its categories in the same order); a recipe
// page's EncyclopediaRecipeView lists the raw ingredients of its brewing recipe's juices, powders and jellies (the speed
// potion's berry juice: two berries).
// With input lines, the book opens on the Slime (its task's tier stamp and gauge on the page, EncyclopediaTaskUI and
// EncyclopediaTaskView) and takes the player's keys: left/right/up/down reach the book through the selected tab's move
// trigger; "catch <n>" scores the Slime task, "open <page>" opens the book at a page as a cutscene does
// (PseudoEncyclopediaUIController), "close", "wait s", "dump" (the book's texts). The developer build's encyclopedia
// drawer (EncyclopediaDebugDrawer) lies beside it: "cheats" turns the developer cheats on, "f2" shows the drawer,
// "click <button>" clicks its IMGUI button of that text (the tab name, "<", ">", "Rank up", "Unlock", and "+", "-" for a
// consumable's use count); after these the job prints the drawer's focused page as the encyclopedia holds it, and the
// book's refreshed page. The tab button steps Creature, Potion, Candy (the rainbow forest's candy), Consumable.
// `encyclopediabook remote`: the book as a page of the default UI with its encyclopedia input controller (the
// inputcontrollers job's setup), a second Green Forest creature (Mushroom) and the Rainbow Forest theme (the bat's). Keys from
// standard input: r opens the remote page (the bound "UI.Encyclopedia/Open RemotePage"), whose list view model lists the
// current page's category in its theme (RemotePageUIModel) into RemotePageListItemUIViewModel cells (name, rank or
// "undiscovered", "new"); up/down move through it, left/right step the theme, f puts the selected unlocked entry's recipe on
// the wish list or takes it off (RemotePagePotionRecipeRegistry, through the cell's input context; not in the creature
// category, which the book lets on no wish list), esc closes it; the
// arrows turn the book's pages and categories while it is closed; "wait s", "dump". Each line prints the book's category and
// page, the remote page's list (">" the selected cell) and the wish list.
using System.IO;
using System.Linq;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using TalviNex.Core.ContentDatabase.Brewing.Data.BrewingPhase;
using TalviNex.Core.ContentDatabase.Brewing.Data.GoalData;
using System.Collections.Generic;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using TalviNex.UI.Encyclopedia.ViewModels;
using TalviNex.UI.Encyclopedia.Views;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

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
            // The speed potion brews from berry juice, which the juicer makes from two berries (its recipe page lists the juice).
            var juice = Opsive.UltimateInventorySystem.Core.ItemDefinition.Create("Berry_Water", drops);
            Opsive.UltimateInventorySystem.Core.InventorySystemManager.RegisterItemDefinition(juice);
            ManufactureJob.Recipe("Berry_Water", Opsive.UltimateInventorySystem.Core.ItemDefinition.Create("Berry", drops), 2, juice, 1);
            var select = Rows.Asset<IngredientSelectPhaseData>("SelectIngredients",
                "_interrupterOccurProbability", new SerializableDictionary<BrewingDifficulty, float>());
            var speed = Rows.Asset<BrewingRecipe>("SpeedPotionRecipe", "BrewingSteps", new object[] {
                Rows.Make<BrewingRecipe.BrewingStep>("BrewingPhase", select, "GoalData",
                    Rows.Make<IngredientSelectPhaseGoalData>("Ingredients", new[] { juice })) });
            var db = TalviNex.Core.ContentDatabase.ContentDatabaseAsset.Instance;
            Rows.Set(db, "Tables", db.Tables.Append(Rows.Asset<TalviNex.Core.ContentDatabase.BrewingRecipeDataTableAsset>("BrewingRecipeDataTableAsset", "_brewingRecipeRecords",
                new SerializableDictionary<string, BrewingRecipe> { { "SpeedPotion", speed } })).ToArray());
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
            // The tabs in the content's order (the page and the remote page take a category's index there), the recipe tab,
            // hidden until a recipe is used, last (MoveCategory wraps over the shown tabs).
            var categories = new[] { Encyclopedia.DataType.Creature, Encyclopedia.DataType.Consumable, Encyclopedia.DataType.Candy, Encyclopedia.DataType.Potion }
                .Select(t => UIJobs.Add<EncyclopediaCategoryView>(Player.Setup.Obj(t.ToString(), tabs.transform), "_categoryType", t)).ToList();
            var navigation = tabs.AddComponent<HorizontalNavigationAutoConfigure>();
            Player.Setup.Fill(navigation, 1);
            GameObject PagePrefab<T>(string name) where T : Component => Player.Setup.Prefab("Encyclopedia" + name, go => RecipeRows(Player.Setup.Fill(go.AddComponent<T>(), 2)));
            var pool = new GameObjectPool<EncyclopediaPageType>();
            var entries = (System.Collections.IList)Player.Setup.Get(pool, "_prefabs");
            void Entry(EncyclopediaPageType type, GameObject prefab) => entries.Add(new GameObjectPool<EncyclopediaPageType>.Entry { Key = type, Prefab = prefab });
            Entry(EncyclopediaPageType.Creature, Player.Setup.Prefab("EncyclopediaCreature", go => TaskStamps(Player.Setup.Fill(go.AddComponent<CreaturePageView>(), 2))));
            Entry(EncyclopediaPageType.Recipe, PagePrefab<RecipePageView>("Recipe"));
            // The consumable page's use-count stamps (one sprite a count).
            Entry(EncyclopediaPageType.ConsumableRecipe, Player.Setup.Prefab("EncyclopediaConsumableRecipe", go =>
                RecipeRows(Player.Setup.Fill(UIJobs.Add<ConsumableRecipePageView>(go, "_useCountNumberResources", Enumerable.Range(1, 5).Select(i => Sprite.Create(null, new Rect(0, 0, 8, 8), Vector2.zero)).ToArray()), 2))));
            var pages = Player.Setup.Obj("Pages", root.transform);
            var list = UIJobs.Add<EncyclopediaListView>(pages, "_pageViewPool", pool, "_listViewElementParent", pages.transform);
            Player.Setup.Fill(list, 1);
            // $0001 unlocks the rainbow forest (and the star sea cave) and the book itself; the book's action player is the
            // one its pages queue their animations on.
            var book = UIJobs.Add<EncyclopediaUI>(root, "_categories", categories, "_listView", list, "_categoryNavigationConfigure", navigation,
                "_rainbowForestUnlockID", 1, "_starSeaCaveUnlockID", 1, "_featureUnlockGlobalVariableID", 1, "<ActionPlayer>k__BackingField", root.AddComponent<SequentialActionPlayer>());
            Player.Setup.Fill(book, 2);
            // The selected tab passes the move input to the book.
            foreach (var category in categories)
            {
                var move = new EventTrigger.Entry { eventID = EventTriggerType.Move };
                move.callback.AddPersistentListener(book, nameof(book.UnityEvent_OnMove));
                category.gameObject.AddComponent<EventTrigger>().triggers.Add(move);
            }
            return book;
        }

        /// <summary>The remote page the book's prefab holds: its map's cancel (esc), move (arrows) and wish-list (f) keys, and its
        /// list of the entries; a cell shows the entry's name, icon, rank and unread marker, and holds the potion recipe's
        /// wish-list registry, which the f key reaches through the cell's input context while the cell is selected.</summary>
        public static EncyclopediaUI RemotePage(EncyclopediaUI book, InputActionMap map)
        {
            var page = (RemotePage_PageUIView)Player.Setup.Get(book, "_remotePageView");
            var move = map.AddAction("Move", InputActionType.Value);
            move.AddCompositeBinding("2DVector").With("Up", "<Keyboard>/upArrow").With("Down", "<Keyboard>/downArrow")
                .With("Left", "<Keyboard>/leftArrow").With("Right", "<Keyboard>/rightArrow");
            Rows.Set(page, "_moveActionReference", InputActionReference.Create(move));
            Rows.Set(page, "_cancelActionReference", InputActionReference.Create(map.AddAction("Cancel", InputActionType.Button, "<Keyboard>/escape")));
            var register = InputActionReference.Create(map.AddAction("Register WishList", InputActionType.Button, "<Keyboard>/f"));
            // The list sits in the page's input context, which its selection activates (the cancel and move keys).
            var list = Player.Setup.Obj("List", ((Component)Player.Setup.Get(page, "_passiveInputView")).transform, typeof(ContextableUIView));
            var listView = list.AddComponent<FancyScrollUIView>();
            Rows.Set(listView, "_itemPrefab", Player.Setup.Prefab("UI/RemotePageListItem", go =>
            {
                ((RectTransform)go.transform).sizeDelta = new Vector2(200, 20);
                var cell = (FancyScrollItemUIView)Player.Setup.Fill(go.AddComponent<FancyScrollItemUIView>(), 3);
                Player.Setup.Fill(UIJobs.Add<RemotePageListItemUIViewModel>(go, "<_view>k__BackingField", cell), 3);
                var registry = go.AddComponent<RemotePagePotionRecipeRegistry>();
                var processor = PassiveInputProcessor.Create(register, PassiveInputType.PressButton);
                ((UnityEvent<PassiveInputProcessor>)Player.Setup.Get(processor, "_onProcessed")).AddPersistentListener(registry, nameof(registry.RegisterRecipe));
                var context = UIJobs.Add<PassiveInputContextUIView>(go, "_inputProcessors", new List<PassiveInputProcessor> { processor });
                ((UnityEvent<FancyScrollItemUIView>)Player.Setup.Get(cell, "_onSelect")).AddPersistentListener(context, nameof(context.Activate));
                ((UnityEvent<FancyScrollItemUIView>)Player.Setup.Get(cell, "_onDeselect")).AddPersistentListener(context, nameof(context.Deactivate));
            }).GetComponent<FancyScrollItemUIView>());
            Player.Setup.Fill(listView, 3);
            // Room for a few cells: the list is its own viewport and holds them.
            ((RectTransform)list.transform).sizeDelta = new Vector2(200, 100);
            Rows.Set(listView, "cellContainer", list.transform);
            Rows.Set(list.GetComponent<FancyScrollView.Scroller>() ?? list.AddComponent<FancyScrollView.Scroller>(), "viewport", list.transform);
            UIJobs.Add<RemotePageListUIViewModel>(list, "<_view>k__BackingField", listView, "_pageView", page, "_encyclopediaListView", Player.Setup.Get(book, "_listView"));
            Rows.Set(page, "_firstSelectionView", list);
            return book;
        }

        /// <summary>A recipe page's raw ingredient lists (juicer, roaster, kneader): one ingredient and one output row each.</summary>
        static Component RecipeRows(Component page)
        {
            var recipe = (Component)Player.Setup.Get(page, "_recipeView");
            foreach (var list in new[] { "_juicerIngredients", "_roasterIngredients", "_kneaderIngredients" }.Select(f => (Component)Player.Setup.Get(recipe, f)))
            {
                var outputs = Player.Setup.Obj("Outputs", list.transform);
                Rows.Set(list, "_ingredientViews", new[] { Player.Setup.Add<ItemAmountView>(list.transform, "Ingredient") });
                Rows.Set(list, "_outputViews", new[] { Player.Setup.Add<ItemAmountView>(outputs.transform, "Output") });
                Rows.Set(list, "_outputContainerView", outputs);
            }
            return page;
        }

        /// <summary>The page's task panel: one task row (name, score, tier, gauge) in its content (hidden for a page without tasks) and the tier stamp.</summary>
        static void TaskStamps(Component page)
        {
            var panel = (EncyclopediaTaskUI)Player.Setup.Get(page, "_taskUI");
            var row = (EncyclopediaTaskView)Player.Setup.Fill(UIJobs.Child((GameObject)Player.Setup.Get(panel, "_contentObject"), "Task").AddComponent<EncyclopediaTaskView>(), 1);
            var colors = Enumerable.Range(0, 5).Select(i => new Color(i / 4f, 1f, 0f)).ToArray();
            Rows.Set(row, "_innerColors", colors);
            Rows.Set(row, "_colors", colors);
            Rows.Set(panel, "_taskViews", new[] { row });
            Rows.Set(panel, "_taskAdvantageTexts", new TMPro.TextMeshProUGUI[0]);
        }

        /// <summary>The hub's viewers for a task's rank-up: the registration line and the large centre's rank-up viewer.</summary>
        internal static void RankUpViewers()
        {
            var hub = Object.FindObjectOfType<NotificationCenter>();
            var registration = Player.Setup.Get(hub, "_registrationNotificationPresenter");
            var lines = (TweeningChildren)Player.Setup.Get(registration, "_tweeningChildren");
            Rows.Set(lines, "_pivot", (RectTransform)lines.transform);
            Rows.Set(registration, "_prefab", Player.Setup.Prefab("UI/RegistrationLine", go =>
            {
                Player.Setup.Fill(go.AddComponent<TweenableUIElement>(), 1);
                Player.Setup.Fill(go.AddComponent<NotificationSingleLineUI>(), 1);
            }).GetComponent<NotificationSingleLineUI>());
            Rows.Set(Player.Setup.Get(hub, "_largeCenterNotificationPresenter"), "_encyclopediaTierUpNotificationViewerPrefab", Player.Setup.Prefab("UI/RankUpCenter", go =>
            {
                go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { clips = new[] { new AnimationClip { name = "Enter", length = 1f } } };
                Player.Setup.Fill(go.AddComponent<RankUpNotificationViewer>(), 1);
            }).GetComponent<RankUpNotificationViewer>());
        }

        static void Keys(string text, TextWriter output)
        {
            Setup();
            RankUpViewers();
            GlobalVariable.Set(1, true);
            // The recipe first: the page unlocked last (the Slime) is the one the book opens on.
            PixelCrushers.DialogueSystem.Lua.Run("UnlockRecipeWithUseCount(\"SpeedPotion\", 3)");
            Encyclopedia.UnlockOrCountUp("Bat");
            Encyclopedia.UnlockOrCountUp("Slime");
            var pseudo = UIJobs.Add<PseudoEncyclopediaUIController>(new GameObject("Cutscene"), "_ui", Book);
            var drawer = new GameObject("EncyclopediaDebug").AddComponent<EncyclopediaDebugDrawer>();
            ((IUIController)Book).Open(null);
            PlayerLoopRunner.RunSeconds(5);
            output.WriteLine($"opened: {Shown()}");
            Jobs.Lines(new StringReader(text), output, null, line =>
            {
                var w = line.Split(' ');
                if (w[0] == "catch") EncyclopediaJob.SlimeTask.AddScore(int.Parse(w[1]));
                else if (w[0] == "open") pseudo.Open(Jobs.Known(Encyclopedia.GetEncyclopediaInfo(w[1]), w[1]));
                else if (line == "close") pseudo.Close();
                else if (w[0] == "wait") PlayerLoopRunner.RunSeconds(float.Parse(w[1]));
                else if (line == "cheats") Cheat.CheatController.Enable = true;
                else if (line == "f2") QuickSaveJob.Press(KeyCode.F2);
                else if (w[0] == "click") GUI.QueueClick(line.Substring(6));
                else if (line != "dump") UnityEngine.InputSystem.InputSystem.QueueKey(line);
                PlayerLoopRunner.RunFrames(Program.FramesPerLine);
                if (line == "f2" || w[0] == "click") output.WriteLine($"{line}: drawer {((bool)Player.Setup.Get(drawer, "_show") ? "shown" : "hidden")}, " +
                    $"{EncyclopediaJob.Page(((System.Collections.Generic.List<string[]>)Player.Setup.Get(drawer, "_cachedEncyclopediaIDs"))[(int)Player.Setup.Get(drawer, "_tabIndex")][(int)Player.Setup.Get(drawer, "_pageIndex")])}");
                output.WriteLine($"{line}: {(Book.IsOpened ? Shown() : "closed")}");
            });
            ((IUIController)Book).Close();
            Cheat.CheatController.Enable = false;
        }

        /// <summary>`encyclopediabook remote`: the book as a page of the default UI with its input controller (the inputcontrollers
        /// job's setup) and the rainbow forest's theme; keys from standard input reach the book and its remote page.</summary>
        static int Remote(TextReader input, TextWriter output)
        {
            InputControllersJob.EncyclopediaSetup();
            Book = InputControllersJob.Book;
            // A second Green Forest creature, and the rainbow forest's theme (the bat's).
            var content = Encyclopedia.ContentData;
            content.Contents[0].Pages = content.Contents[0].Pages.Append(EncyclopediaJob.Page<CreatureInfo>("Mushroom", LevelTheme.LevelThemeType.GreenForest, 0, 0, "ID", "Mushroom")).ToArray();
            Rows.Set(content, "_levelThemes", content.LevelThemes.Append(Rows.Asset<LevelTheme.LevelThemeAsset>("RainbowForest",
                "_themeType", LevelTheme.LevelThemeType.RainbowForest, "_rewards", new LevelTheme.LevelThemeReward[0])).ToArray());
            Encyclopedia.Reset();
            GlobalVariable.Set(1, true);
            PixelCrushers.DialogueSystem.Lua.Run("UnlockRecipeWithUseCount(\"SpeedPotion\", 3)");
            Encyclopedia.UnlockOrCountUp("Slime");
            var wishes = GameplayIngredients.Manager.Get<WishListRegisterManager>();
            var page = Book.GetComponentInChildren<RemotePage_PageUIView>(true);
            var list = page.GetComponentInChildren<RemotePageListUIViewModel>(true);
            // The cells' wish-list key is live where the book shows its wish-list prompt (EncyclopediaUI.CanRegisterCategory:
            // not for the creatures): the page's opening enables its map, and the key goes off again in a category without it.
            var prompt = ((Component)Player.Setup.Get(Book, "_registerWishListPromptView")).gameObject;
            page.OnOpenEvent += _ => { if (!prompt.activeSelf) GameInputManager.PlayerInput.actions["Register WishList"].Disable(); };
            string Remote() => !page.IsOpened ? "remote page closed" : $"remote page {list.Model.LevelThemeModel.ThemeType} {list.Model.CategoryType}: " +
                string.Join(", ", list.GetComponentsInChildren<RemotePageListItemUIViewModel>().Where(c => c.Index < list.ItemCount).OrderBy(c => c.Index).Select(c =>
                    (c.Index == list.SelectedIndex ? "> " : "") + $"{((TMPro.TMP_Text)Player.Setup.Get(c, "_nameView")).text}" +
                    (((GameObject)Player.Setup.Get(c, "_undiscoveredCoverView")).activeSelf ? " (undiscovered)" : $" rank {c.Rank}") +
                    (((Component)Player.Setup.Get(c, "_unreadIndicatorView")).gameObject.activeSelf ? " new" : "")));
            string State() => $"book {(Book.IsOpened ? $"category {Book.CurrentCategoryIndex} page {Book.CurrentPageIndex}" : "closed")}; {Remote()}; " +
                $"wish list [{string.Join(", ", wishes.WishListDataList.Select(w => w.RecipeKey))}]";
            UIManager.GetRootUI("DefaultUI").Open("Encyclopedia");
            GameInputManager.SwitchCurrentActionMapWithBinding("UI.Encyclopedia");
            PlayerLoopRunner.RunSeconds(5);
            output.WriteLine($"opened: {State()}");
            Jobs.Lines(input, output, null, line =>
            {
                if (line.StartsWith("wait ")) PlayerLoopRunner.RunSeconds(float.Parse(line.Substring(5)));
                else if (line != "dump") UnityEngine.InputSystem.InputSystem.QueueKey(line);
                PlayerLoopRunner.RunFrames(Program.FramesPerLine);
                output.WriteLine($"{line}: {State()}");
            });
            UIManager.GetRootUI("DefaultUI").Close();
            return 0;
        }

        static string Shown() => $"category {Book.CurrentCategoryIndex} page {Book.CurrentPageIndex}: " +
            string.Join(" | ", Book.GetComponentsInChildren<TMPro.TMP_Text>().Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)).Select(t => t.text));

        static void Move(MoveDirection direction) => Book.UnityEvent_OnMove(new AxisEventData(EventSystem.current) { moveDir = direction });

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            if (args.Length > 0 && args[0] == "remote") return Remote(input, output);
            var text = input.ReadToEnd();
            if (text.Trim().Length > 0) { Keys(text, output); return 0; }
            Setup();
            // The recipe first: the page unlocked last (the Slime) is the one the book opens on.
            PixelCrushers.DialogueSystem.Lua.Run("UnlockRecipeWithUseCount(\"SpeedPotion\", 3)");
            Encyclopedia.UnlockOrCountUp("Bat");
            Encyclopedia.UnlockOrCountUp("Slime");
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
            output.WriteLine($"down: {Shown()}");
            Move(MoveDirection.Down);
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"down (the recipe tab is hidden until a recipe is used): {Shown()}");
            ((IUIController)Book).Close();
            return 0;
        }
    }
}
