// An NPC's personal quest page, opened from dialogue. The sequencer command OpenIndividualQuestUI(Anna)
// opens the DefaultUI page with Anna's quests (each row its title and state) and her delivery requests behind one
// button per theme; the dialogue waits, paused, while the page is open, and closing it resumes the dialogue and hands
// back the player's input map. `npcquestpage keys`: Anna's conversation "Anna/Cake" is running when the page opens; the
// player's keys (or `wait`, `dump`) then work the page: submitting her quest's row jumps the conversation to the quest's
// entry (#12), esc (the page's cancel) closes the page and the dialogue goes on; then the dialogue's Lua
// MarKDeliveryQuestDataAsInitialized(Anna) marks her requests set up.
// `npcquestpage diane`: Diane's generated potion deliveries, one accepted, her green forest quota 2; her page shows
// the theme button with one progress mark per quota slot, the accepted one's marked in progress; then the player's keys:
// enter on the theme button opens the theme's requests below it (again closes them).
using System.IO;
using System.Linq;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using PixelCrushers.QuestMachine;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.IndividualNPCQuest.ViewModels;
using TalviNex.UI.IndividualNPCQuest.Views;
using TalviNex.Core.Delivery.Potion;
using TMPro;
using UnityEngine.InputSystem;
using UnityEngine;

namespace TalviNex.Player
{
    /// <summary>
    /// Static state shared by the methods: mark is filled by Build and read by ThemeButton while
    /// the prefab is being built, so Build must create it before any theme button exists.
    /// </summary>
    public static class NpcQuestPageJob
    {
        /// <summary>
        /// Looked up again on every access rather than cached, so it is null until a page instance
        /// exists; Shown, Marks and the final close guards rely on that null.
        /// </summary>
        public static IndividualNPCQuestPageUIView Page => Object.FindObjectOfType<IndividualNPCQuestPageUIView>();

        /// <summary>
        /// Shared row builder for quest rows, request rows and theme buttons: a named child of
        /// parent with component T, filled by Player.Setup.Fill, then given the UI table's
        /// Quest.InProgress and Quest.Success strings, which Build registers.
        /// </summary>
        static T Row<T>(GameObject parent, string name) where T : Component
        {
            var row = Player.Setup.Obj(name, parent.transform).AddComponent<T>();
            Player.Setup.Fill(row, 2);
            Rows.Set(row, "_inProgressText", new UnityEngine.Localization.LocalizedString("UI", "Quest.InProgress"));
            Rows.Set(row, "_successText", new UnityEngine.Localization.LocalizedString("UI", "Quest.Success"));
            return row;
        }

        /// <summary>A theme's button: clicking it submits the row, which the delivery page hooks to open or close the theme's
        /// requests, a sibling list (hidden until then) making its rows from <paramref name="request"/>.</summary>
        static GameObject ThemeButton(GameObject parent, string name, GameObject request)
        {
            // Same row type as a quest row, but its button is wired to OnSubmitted rather than
            // ItemButton_Click, so submitting it goes to the delivery controller instead of the
            // quest list.
            var row = Row<QuestListContainerItemUIViewModel>(parent, name);
            ((UnityEngine.UI.Button)Player.Setup.Get(row, "_selectionButtonView")).onClick.AddPersistentListener(row, nameof(row.OnSubmitted));
            // The controller sits on the theme row itself; its request list is created beside the
            // row under the same parent and starts inactive.
            var controller = row.gameObject.AddComponent<DeliveryQuestUIContainerController>();
            var requests = Player.Setup.Obj(name + "Requests", parent.transform);
            requests.SetActive(false);
            Rows.Set(controller, "_containerUIViewModel", UIJobs.Add<DeliveryQuestListContainerUIViewModel>(requests,
                "<_view>k__BackingField", UIJobs.Add<ListContainerUIView>(requests, "_listContainerItemTemplate", request), "_containerController", controller));
            // Reads the static mark, so this only works after Build has run Mark(); an earlier
            // call would hand the indicator a null prefab.
            Rows.Set(Player.Setup.Get(Player.Setup.Fill(controller, 3), "_questProgressIndicatorUIViewModel"), "_questProgressIndicatorPrefab", mark);
            return row.gameObject;
        }

        // The progress mark's prefab: its image showing one sprite per state.
        static GameObject mark;
        /// <summary>
        /// Builds an array of the nested ProgressSprite type with three slots, storing each
        /// Progress value at its integer index and naming its sprite "Mark" plus the value, so
        /// Marks can report a state by sprite name alone.
        /// </summary>
        static GameObject Mark() => Player.Setup.Prefab("UI/QuestProgressIndicator", go =>
        {
            var type = Rows.Nested(typeof(ProgressIndicator), "ProgressSprite");
            var sprites = System.Array.CreateInstance(type, 3);
            foreach (ProgressIndicator.Progress p in System.Enum.GetValues(typeof(ProgressIndicator.Progress)))
                sprites.SetValue(Rows.Make(type, "ProgressState", p, "Sprite", Named(Sprite.Create(null, new Rect(0, 0, 8, 8), Vector2.zero), "Mark" + p)), (int)p);
            UIJobs.Add<ProgressIndicator>(go, "_progressImageView", go.AddComponent<UnityEngine.UI.Image>(), "_progressSprites", sprites);
        });

        /// <summary>
        /// Sets the name and returns the same sprite, so it can be used inline inside the Rows.Make
        /// call.
        /// </summary>
        static Sprite Named(Sprite s, string name) { s.name = name; return s; }

        /// <summary>
        /// Lists every progress indicator under the page in hierarchy order by the name of its
        /// image's sprite, printing "none" when no sprite is set yet.
        /// </summary>
        public static string Marks() => string.Join(" ", Page.GetComponentsInChildren<ProgressIndicator>().Select(m => m.GetComponent<UnityEngine.UI.Image>().sprite?.name ?? "none"));

        /// <summary>
        /// Quest data comes from NpcQuestsJob before the page prefab is built; Diane skips this
        /// method and calls Build after its own potion setup instead.
        /// </summary>
        public static void Setup()
        {
            NpcQuestsJob.Setup();
            Build();
        }

        /// <summary>The page's prefab under the DefaultUI root, with the dialogue screen it waits on.</summary>
        public static void Build()
        {
            // Must come first in Build, because the ThemeButton calls inside the prefab callback
            // read mark.
            mark = Mark();
            // The texts that the LocalizedStrings set on each row by Row resolve to.
            UnityEngine.Localization.Settings.LocalizationSettings.RegisterString("UI", "Quest.InProgress", "In progress");
            UnityEngine.Localization.Settings.LocalizationSettings.RegisterString("UI", "Quest.Success", "Done");
            UIJobs.InputMaps("Gameplay", "UI.IndividualNPCQuest");
            // Escape becomes the Cancel action of the page's own input map; the close processor
            // below is bound to this action.
            var cancel = GameInputManager.PlayerInput.actions.FindActionMap("UI.IndividualNPCQuest").AddAction("Cancel", InputActionType.Button, "<Keyboard>/escape");
            // The dialogue screen's typewriter, which the page waits on before taking the input.
            var dialogue = new GameObject("Dialogue Manager");
            // Kept inactive while its components are added and their fields set, then activated at
            // the end so their Awake and OnEnable run with the wiring already in place.
            dialogue.SetActive(false);
            var panel = UIJobs.Child(dialogue, "Dialogue UI");
            dialogue.AddComponent<DialogueSystemController>().dialogueUIComponent = panel.AddComponent<StandardDialogueUI>();
            UIJobs.Add<DialogueController>(panel, "_textAnimatorPlayers", new[] { panel.AddComponent<CustomTextAnimatorPlayer>() });
            dialogue.SetActive(true);
            // The callback builds the page's hierarchy; the result is registered below as a
            // template of the DefaultUI root.
            var prefab = Player.Setup.Prefab("IndividualNPCQuestPage", go =>
            {
                var view = go.AddComponent<IndividualNPCQuestPageUIView>();
                var list = Player.Setup.Obj("Quests", go.transform);
                var templates = Player.Setup.Obj("Templates", go.transform);
                // Templates stay inactive so the template rows never count as list entries; Shown
                // only reports rows that are active and enabled.
                templates.SetActive(false);
                var row = Row<QuestListContainerItemUIViewModel>(templates, "QuestRow");
                var template = row.gameObject;
                ((UnityEngine.UI.Button)Player.Setup.Get(row, "_selectionButtonView")).onClick.AddPersistentListener(row, nameof(row.ItemButton_Click));
                var listView = UIJobs.Add<ListContainerUIView>(list, "_listContainerItemTemplate", template);
                var quests = UIJobs.Add<QuestListContainerUIViewModel>(list, "<_view>k__BackingField", listView, "_individualNpcQuestPageUIView", view);
                Player.Setup.Fill(quests, 2);
                var deliveryPage = Player.Setup.Obj("Deliveries", go.transform);
                var deliveryView = deliveryPage.AddComponent<PageUIView>();
                var request = Row<DeliveryQuestListContainerItemUIViewModel>(templates, "RequestRow").gameObject;
                // Three theme buttons are made in the quest list, all hidden at first; their row
                // view models are handed to the delivery page view model.
                var buttons = Enumerable.Range(0, 3).Select(i => ThemeButton(list, "Theme" + i, request)).ToArray();
                foreach (var b in buttons) b.SetActive(false);
                // The quantity ID 2 names the global variable that Diane sets to 2 before
                // building, which gives her green forest quota of 2.
                Player.Setup.Fill(UIJobs.Add<IndividualDeliveryQuestPageUIViewModel>(deliveryPage, "<_view>k__BackingField", deliveryView, "_individualNpcQuestPageUIView", view, "_greenForestQuestAcceptableQuantityID", 2,
                    "_questListContainerUIViewModel", quests, "_themeDeliveryQuestButtons", buttons.Select(b => b.GetComponent<QuestListContainerItemUIViewModel>()).ToArray()), 2);
                // The page's input context: its cancel closes the page (as the prefab wires it).
                var close = PassiveInputProcessor.Create(InputActionReference.Create(cancel), PassiveInputType.PressButton);
                ((UnityEngine.Events.UnityEvent<PassiveInputProcessor>)Player.Setup.Get(close, "_onProcessed")).AddPersistentListener(view, nameof(view.Close), true);
                // The page's passive input context holds the single escape processor, whose
                // _onProcessed event calls view.Close.
                Rows.Set(view, "_passiveInputContextUIView", UIJobs.Add<PassiveInputContextUIView>(go, "_inputProcessors", new System.Collections.Generic.List<PassiveInputProcessor> { close }));
                Player.Setup.Fill(view, 2);
                // The requests' rows preview on the page's preview.
                foreach (var requests in go.GetComponentsInChildren<DeliveryQuestListContainerUIViewModel>(true))
                    Rows.Set(requests, "_questPreviewUIViewModel", Player.Setup.Get(view, "_previewUIViewModel"));
                // The top-level view model is added last, once its quest list and delivery view
                // both exist.
                UIJobs.Add<IndividualNPCQuestPageUIViewModel>(go, "<_view>k__BackingField", view, "_questListContainerUIViewModel", quests, "_deliveryQuestPageUIView", deliveryView);
            });
            var root = new GameObject("DefaultUI");
            // Inactive while RootUI's fields are set, then activated so the root registers with
            // the templates already in place.
            root.SetActive(false);
            var templateType = Rows.Nested(typeof(RootUI), "UITemplate");
            // A List of the nested UITemplate type is built by reflection, since that type is
            // reached only by name.
            var templates = (System.Collections.IList)System.Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(templateType));
            // The page is registered under the id IndividualNPCQuest on the root named DefaultUI,
            // which Run and Keys later close through UIManager.GetRootUI.
            templates.Add(Rows.Make(templateType, "Id", "IndividualNPCQuest", "Prefab", prefab));
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", templates);
            root.SetActive(true);
        }

        /// <summary>
        /// Prints "closed" when no page exists or it is not open; otherwise each active row's
        /// visible, non-empty texts joined by spaces, with rows separated by " | ".
        /// </summary>
        public static string Shown() => Page == null || !Page.IsOpened ? "closed" :
            string.Join(" | ", Page.GetComponentsInChildren<ListContainerItemUIViewModel<QuestListItemUIModel>>().Where(r => r.isActiveAndEnabled)
                .Select(r => string.Join(" ", r.GetComponentsInChildren<TextMeshProUGUI>().Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)).Select(t => t.text))));

        /// <summary>
        /// Shows the current subtitle's entry as its id and text, or "none" when no conversation
        /// state or subtitle is present.
        /// </summary>
        static string Line() => DialogueManager.currentConversationState?.subtitle?.dialogueEntry is DialogueEntry e ? $"#{e.id} '{e.DialogueText}'" : "none";

        public static void Keys(TextReader input, TextWriter output)
        {
            var database = ScriptableObject.CreateInstance<DialogueDatabase>();
            var talk = new Conversation(118, "Anna/Cake");
            talk.dialogueEntries.Add(new DialogueEntry(118, 0, 0, 0, "Ellie! Got a minute?") { isRoot = true });
            talk.dialogueEntries.Add(new DialogueEntry(118, 12, 0, 0, "Did you bake the cake?"));
            database.conversations.Add(talk);
            DialogueManager.AddDatabase(database);
            // Must exist before the Lua.Run call below, since that call runs
            // MarKDeliveryQuestDataAsInitialized.
            new GameObject("Lua functions").AddComponent<CustomDialogueLuaFunctions>();
            // The conversation is started first, so the sequencer command opens the page while a
            // dialogue is running and can pause it.
            DialogueManager.StartConversation("Anna/Cake");
            output.WriteLine($"conversation at {Line()}; played: {SequencerJobs.Play("OpenIndividualQuestUI(Anna)")}");
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine($"page: {Shown()}; selected {UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject?.name}");
            // The player's keys, wait and dump are read from input here and work the open page.
            Program.Play(input, output);
            output.WriteLine($"page: {Shown()}; conversation at {Line()}, dialogue paused {DialogueManager.isPaused}");
            Lua.Run("MarKDeliveryQuestDataAsInitialized(\"Anna\")");
            output.WriteLine($"Lua MarKDeliveryQuestDataAsInitialized(Anna): initialized {NpcQuestsJob.Manager_.GetDeliveryQuestDataSetByNPCName("Anna").IsInitialized}");
            // Cleanup: the conversation and, if it is still open, the page are closed, then one
            // second runs so the closing completes.
            DialogueManager.conversationController?.Close();
            if (Page != null && Page.IsOpened) UIManager.GetRootUI("DefaultUI").Close();
            PlayerLoopRunner.RunSeconds(1);
        }

        public static int Diane(TextReader input, TextWriter output)
        {
            // Potion quests set up by PotionQuestsJob stand in for NpcQuestsJob.Setup here, which
            // is why Build is called directly later.
            var (giver, generator) = PotionQuestsJob.Setup();
            // The quest groups' text table and the deliveries' names.
            var groups = NpcQuestsJob.Groups();
            // Slot 9 of the quest groups' text table becomes the Delivery_Potion group, and the
            // cached table on QuestDataUtility is cleared after the edit.
            groups.fields[9] = new TextTable.TextTableField("Delivery_Potion");
            groups.fields[9].SetTextForLanguage(0, "Potion Deliveries");
            Rows.Set(typeof(QuestDataUtility), "_questGroupTextTable", null);
            Rows.Set(Resources.Load<PotionDeliveryData>("PotionDeliveryData/GreenPotions"), "<DeliveryName>k__BackingField", new UnityEngine.Localization.LocalizedString("Quest", "GreenPotions"));
            UnityEngine.Localization.Settings.LocalizationSettings.RegisterString("Quest", "GreenPotions", "Green Potions");
            UnityEngine.Localization.Settings.LocalizationSettings.RegisterString("Common", "Common_Theme_GreenForest", "Green Forest");
            // The encyclopedia's green forest theme, whose icon the theme button shows.
            Resources.Unregister("Encyclopedia Content Data");
            // A single green forest level theme with no rewards, whose icon the theme button
            // shows.
            Resources.Register("Encyclopedia Content Data", Rows.Asset<TalviNex.EncyclopediaContentData>("Encyclopedia Content Data", "_contents", new object[0],
                "_levelThemes", new object[] { Rows.Asset<TalviNex.LevelTheme.LevelThemeAsset>("GreenForest", "_themeType", TalviNex.LevelTheme.LevelThemeType.GreenForest, "_rewards", new object[0]) }));
            TalviNex.Encyclopedia.Reset();
            Rows.Tables(Rows.Asset<TalviNex.QuestInfoTable>("QuestInfoTable", "_questInfos", new TalviNex.QuestInfoTable.QuestInfo[0]));
            // Built only after the text tables, encyclopedia and quest info table are in place.
            Build();
            // Variable 2 is the one the delivery page reads as the green forest quota.
            GlobalVariable.Set(2, 2);
            generator.GenerateAll();
            // Accepting the first generated quest for "Player" is what makes one progress mark
            // show in progress.
            var accepted = giver.GiveQuestToQuester(giver.questList[0], "Player");
            output.WriteLine($"Diane's quests {giver.questList.Count}, accepted {accepted.id.value}; played: {SequencerJobs.Play("OpenIndividualQuestUI(Diane)")}");
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine($"page: {Shown()}; progress marks: {Marks()}; selected {UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject?.name}");
            Program.Play(input, output);
            output.WriteLine($"page: {Shown()}; progress marks: {Marks()}");
            if (Page != null && Page.IsOpened) UIManager.GetRootUI("DefaultUI").Close();
            PlayerLoopRunner.RunSeconds(1);
            return 0;
        }

        /// <summary>
        /// "diane" runs its own setup and returns; "keys" runs after the quests are given; with no
        /// argument the page is opened, closed and opened again, checking the input map and
        /// dialogue pause each time.
        /// </summary>
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            if (args.Length > 0 && args[0] == "diane") return Diane(input, output);
            Setup();
            NpcQuestsJob.Do("give");
            if (args.Length > 0 && args[0] == "keys") { Keys(input, output); return 0; }
            output.WriteLine("played: " + SequencerJobs.Play("OpenIndividualQuestUI(Anna)"));
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine($"page: {Shown()}; selected {UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject?.name}, map {GameInputManager.PlayerInput.currentActionMap?.name}, dialogue paused {DialogueManager.isPaused}");
            // Closing through the root is meant to give the input map back and leave the dialogue
            // unpaused, which the next line prints.
            UIManager.GetRootUI("DefaultUI").Close();
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine($"closed: {Shown()}; map {GameInputManager.PlayerInput.currentActionMap?.name}, dialogue paused {DialogueManager.isPaused}");
            SequencerJobs.Play("OpenIndividualQuestUI(Anna)");
            PlayerLoopRunner.RunSeconds(1);
            output.WriteLine($"opened again: {Shown()}");
            UIManager.GetRootUI("DefaultUI").Close();
            PlayerLoopRunner.RunSeconds(1);
            return 0;
        }
    }
}
