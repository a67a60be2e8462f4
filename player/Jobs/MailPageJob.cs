// Read mail and claim attachments on the mailbox page. The world mailbox opens the default
// UI's 'MailBoxUI' page (input map UI.MailBox, game paused): the list shows the category's mails, today's first and
// newest first; submitting a row marks it read and opens it; the first receive press unfolds the attachments, the
// second moves them into the bag, and a box mail whose attachments are taken leaves the mailbox and closes, running
// its own closing script; closing the mailbox resumes the game and refreshes the mailbox in the world.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PixelCrushers.DialogueSystem;
using TalviNex.MailSystem;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TalviNex.UI.MailBox;
using TalviNex.UI.MailBox.ViewModels;
using TalviNex.UI.MailBox.Views;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    public static class MailPageJob
    {
        static EventSystem Events;
        static InputActionReference Key(InputActionMap map, string name, string key) => InputActionReference.Create(map.AddAction(name, InputActionType.Button, "<Keyboard>/" + key));

        /// <summary>The mail job's mail system with three mails sent (Welcome with 3 herbs, the Parcel box with a ribbon, the
        /// Festival letter), each with its texts and a closing script that notes its ID, and the mailbox page.</summary>
        public static void Setup()
        {
            MailJob.Setup();
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            asset.AddActionMap("Playing");
            var map = asset.AddActionMap("UI.MailBox");
            var page = Player.Setup.Prefab("UI/MailBoxUI", go => BuildPage(go, map));
            var root = new GameObject("DefaultUI");
            root.SetActive(false);
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", new[] { Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", "MailBoxUI", "Prefab", page) });
            root.SetActive(true);
            // The prefab's event wiring: a chosen mail opens on the details page in place of the list, the list's close
            // closes the mailbox, closing a mail brings the list back (reloaded).
            var (mailbox, list, details) = (Page, Page.GetComponentInChildren<MailListPageUIView>(true), Details);
            list.OnOpenMail.AddListener((index, isNew, isMigration) => { list.Close(); details.OpenMail(index, isNew, isMigration); });
            list.OnExitMailBox.AddListener(() => mailbox.Close());
            foreach (var field in new[] { "_onCloseMail", "_onCloseWithDiscardBox" })
                ((UnityEngine.Events.UnityEvent)Player.Setup.Get(details, field)).AddListener(() => list.Open());
            GameInputManager.PlayerInput.actions = asset;
            GameInputManager.SwitchCurrentActionMapWithBinding("Playing", false);
            Events = EventSystem.current ? null : new GameObject("EventSystem").AddComponent<EventSystem>();
            DialogueLua.SetVariable("Closed", "");
            foreach (var id in new[] { "Welcome", "Parcel", "Festival" })
            {
                var mail = Addressables.LoadAssetAsync<MailAsset>($"Mails/{id}.asset").WaitForCompletion();
                foreach (var (field, text) in new[] { ("_preface", id + " title"), ("_content", id + " text"), ("_closing", "from " + mail.Author) })
                {
                    LocalizationSettings.RegisterString("Mail", id + field, text);
                    Rows.Set(mail, field, new LocalizedString("Mail", id + field));
                }
                Rows.Set(mail, "_onMailClosedScript", $"Variable[\"Closed\"] = Variable[\"Closed\"] .. \"{id} \"");
                MailBoxData.SendMail(id);
            }
            PlayerLoopRunner.RunFrames(1);
        }

        static void BuildPage(GameObject go, InputActionMap map)
        {
            var mailbox = go.AddComponent<MailBoxPageUIView>();
            var list = UIJobs.Child(go, "List").AddComponent<MailListPageUIView>();
            var details = UIJobs.Child(go, "Details").AddComponent<MailDetailsPageUIView>();
            Rows.Set(mailbox, "_listPageView", list);
            Rows.Set(mailbox, "_detailsPageView", details);
            Rows.Set(list, "_closeInput", Key(map, "Close", "escape"));
            Rows.Set(details, "_closeInput", Key(map, "CloseMail", "backspace"));
            Rows.Set(details, "_receiveItemInput", Key(map, "Receive", "space"));
            var listModel = UIJobs.Add<MailListUIViewModel>(list.gameObject, "_parentView", list);
            Player.Setup.Fill(listModel, 3);
            var listView = (FancyScrollUIView)Player.Setup.Get(listModel, "<_view>k__BackingField");
            Rows.Set(list, "<_mailListView>k__BackingField", listView);
            // The list page's input context on its object; the focused list under it activates it.
            Rows.Set(list, "_passiveInputContextView", list.gameObject.AddComponent<PassiveInputContextUIView>());
            listView.gameObject.AddComponent<ContextableUIView>();
            Player.Setup.Fill(list, 2);
            Rows.Set(listView, "_itemPrefab", Player.Setup.Prefab("UI/MailListItem", cell =>
            {
                Player.Setup.Fill(cell.AddComponent<FancyScrollItemUIView>(), 3);
                Player.Setup.Fill(cell.AddComponent<MailListItemUIViewModel>(), 3);
                // The type icon's sprites, read and unread, one pair a mail type (blank art).
                foreach (var icon in cell.GetComponentsInChildren<MailTypeIconUIView>(true))
                    icon.Icons = System.Enum.GetValues(typeof(TalviNex.MailSystem.MailAsset.MailType)).Cast<object>().Select(_ => new MailTypeIconUIView.IconSprite
                        { Unread = Sprite.Create(null, new Rect(0, 0, 16, 16), Vector2.zero), Read = Sprite.Create(null, new Rect(0, 0, 16, 16), Vector2.zero) }).ToArray();
            }).GetComponent<FancyScrollItemUIView>());
            var detailsModel = UIJobs.Add<MailDetailsPageUIViewModel>(details.gameObject, "_view", details, "_mailListViewModel", listModel);
            var attachments = UIJobs.Child(details.gameObject, "Attachments").AddComponent<AttachmentsView>();
            for (var i = 0; i < 24; i++)
            {
                var slot = UIJobs.Child(attachments.gameObject, "Slot" + i);
                UIJobs.Add<ItemSlotUIView>(slot, "_tooltipParentLayoutView", UIJobs.Child(slot, "Tooltip").AddComponent<UnityEngine.UI.VerticalLayoutGroup>());
                Player.Setup.Fill(slot.GetComponent<ItemSlotUIView>(), 1);
            }
            Rows.Set(detailsModel, "_attachmentsView", attachments);
            Player.Setup.Fill(detailsModel, 2);
            Player.Setup.Fill(details, 2);
            Player.Setup.Fill(mailbox, 1);
            // The pages are saved closed.
            list.gameObject.SetActive(false);
            details.gameObject.SetActive(false);
        }

        public static MailBoxPageUIView Page => UIManager.GetRootUI("DefaultUI").GetUIController<MailBoxPageUIView>();
        static MailListUIViewModel List => Page.GetComponentInChildren<MailListUIViewModel>(true);
        static MailDetailsPageUIViewModel Details => Page.GetComponentInChildren<MailDetailsPageUIViewModel>(true);

        public static void Open()
        {
            MailJob.Box.GetComponent<MailBox>().OpenMailBoxUI();
            PlayerLoopRunner.RunFrames(10);
        }

        public static string RowsText() => string.Join(", ", ((System.Collections.IEnumerable)Player.Setup.Get(List, "_modelList")).Cast<object>()
            .Select(p => (MailSystem.ModelSchema.IMailModelSchema)p.GetType().GetProperty("Model").GetValue(p)).Select(m => $"{m.CatalogID} [{m.State}]"));

        /// <summary>The player's hand on the list: a move down, or submit on the selected row.</summary>
        public static void Move(MoveDirection direction)
        {
            var view = List.GetComponentInChildren<FancyScrollUIView>(true);
            ExecuteEvents.Execute(view.gameObject, new AxisEventData(EventSystem.current) { moveDir = direction }, ExecuteEvents.moveHandler);
            PlayerLoopRunner.RunFrames(5);
        }

        public static void Submit()
        {
            ExecuteEvents.Execute(List.GetComponentInChildren<FancyScrollUIView>(true).gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            PlayerLoopRunner.RunFrames(10);
        }

        public static string Reading()
        {
            string Text(string field) => ((TMPro.TextMeshProUGUI)Player.Setup.Get(Details, field)).text;
            var slots = Details.GetComponentInChildren<AttachmentsView>(true).Slots.Where(s => s.gameObject.activeSelf).Count();
            return $"'{Text("_titleView")}' / '{Text("_contentView")}' / '{Text("_footerView")}', {slots} attachment(s) {(((GameObject)Player.Setup.Get(Details, "_attachmentsSelectionIndicatorView")).activeSelf ? "unfolded" : "folded")}";
        }

        public static void Press(string key) => RepairJob.Press(key);

        /// <summary>Leaves nothing behind: the page closed and the event system this job made gone.</summary>
        public static void Teardown()
        {
            Page.Close();
            if (Events) Object.DestroyImmediate(Events.gameObject);
        }

        public static List<string> Run()
        {
            Setup();
            var lines = new List<string>();
            Open();
            lines.Add($"mailbox opened (paused {PauseController.IsGameTimePaused}): unread {RowsText()}");
            Move(MoveDirection.Down);
            Submit();
            lines.Add($"second row opened: {Reading()}; bag {Bag()}");
            Press("space");
            lines.Add($"receive: {Reading()}");
            Press("space");
            PlayerLoopRunner.RunFrames(5);
            lines.Add($"receive again: bag {Bag()}; mails {string.Join(", ", MailBoxData.NormalMails.Select(m => m.CatalogID))}; closing scripts run for [{DialogueLua.GetVariable("Closed").AsString.Trim()}]; details open {Page.GetComponentInChildren<MailDetailsPageUIView>(true).IsOpened}");
            lines.Add($"list: {RowsText()}");
            Move(MoveDirection.Down);
            Submit();
            Press("space");
            Press("space");
            lines.Add($"letter with herbs opened and received: bag {Bag()}; mails {string.Join(", ", MailBoxData.NormalMails.Select(m => $"{m.CatalogID} [{m.State}]"))}; details open {Page.GetComponentInChildren<MailDetailsPageUIView>(true).IsOpened}");
            Press("backspace");
            PlayerLoopRunner.RunFrames(5);
            lines.Add($"letter closed: closing scripts run for [{DialogueLua.GetVariable("Closed").AsString.Trim()}]; list {RowsText()}");
            Press("escape");
            PlayerLoopRunner.RunFrames(5);
            lines.Add($"closed: page open {Page.IsOpened}, paused {PauseController.IsGameTimePaused}; {MailJob.Mails()}");
            Teardown();
            return lines;
        }

        static string Bag() => string.Join(", ", new[] { "Herb", "Ribbon" }.Select(n => $"{n} x{InventoryUtility.GetItemCount(null, Opsive.UltimateInventorySystem.Core.InventorySystemManager.GetItemDefinition(n))}"));

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
