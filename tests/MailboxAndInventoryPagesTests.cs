/*
 * Checks the mailbox, delivery and notice board pages and the notification queue. Some tests run a
 * named job through Jobs.Run and search its text output, and others drive job helpers, key presses
 * and view models directly and read the rows they show. The constructor gives every test its own
 * data location, as in the other test class.
 */
using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    // The mailbox, delivery, manufacture and inventory pages, the notice board, notifications.
    public class MailboxAndInventoryPagesTests
    {
        /// <summary>
        /// xUnit makes a new instance per [Fact], so every test gets a fresh GUID folder under the
        /// temp path's TalviNexTests directory.
        /// </summary>
        public MailboxAndInventoryPagesTests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

        /// <summary>
        /// Runs a job with no arguments and empty input, asserts that it exits with 0, and returns
        /// everything it wrote. The tests use Contains, so line order and any other lines stay
        /// unchecked.
        /// </summary>
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString();
        }

        [Fact]
        public void NotificationsShowMostUrgentFirstOneAtATimeAndVerifyDropsTheQueue()
        {
            var text = Run("notifications");
            // By 4.8 s the three messages have been shown one after another and none is left on
            // screen.
            Assert.Contains("4.8 s: shown in order [Saving failed, Mail arrived, Bag is full], on screen now []", text);
            Assert.Contains("a system message on the item path: False", text);
            // Quest accepted comes only after the first three.
            Assert.Contains("2 s later: on screen [], shown [Saving failed, Mail arrived, Bag is full, Quest accepted]", text);
        }

        // Setting messages tick on unscaled time: with the game paused they come and go while a system line stays frozen.
        [Fact]
        public void SettingMessagesRunWhileTheGameIsPausedAndSystemMessagesWait()
        {
            NotificationsJob.Setup();
            try
            {
                // A timeScale of 0 stops scaled time. The finally block puts it back to 1 because
                // timeScale is global and would leave later tests paused.
                UnityEngine.Time.timeScale = 0f;
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.Default, new SystemMessageFormat("Mail arrived"));
                NotificationCenter.Notify(NotificationPath.SettingSystemMessage, Priority.Default, new SystemMessageFormat("Key bound"));
                // The setting presenter is watched for 2 s. In that time "Key bound" is shown and
                // cleared, while "Mail arrived" stays on the system presenter.
                NotificationsJob.Watch(2f, "_settingSystemNotificationPresenter");
                Assert.Equal(new[] { "Key bound" }, NotificationsJob.Shown);
                Assert.Equal("", NotificationsJob.Screen("_settingSystemNotificationPresenter"));
                Assert.Equal("'Mail arrived' 0", NotificationsJob.Screen());
            }
            finally
            {
                UnityEngine.Time.timeScale = 1f;
            }
        }
    
        [Fact]
        public void DeliveryPageStashesPartOfAKeptOrderCapsRowsAtWhatIsMissingAndCompletesIt()
        {
            var text = Run("deliverypage");
            // Twig's cap is 4, so five presses go 0→1→2→3→4→0.
            Assert.Contains("right x5 on twigs (cap 4, then wraps): rows Twig 0 (bag 5, stash 0/4)", text);
            Assert.Contains("down, right (the oil row): rows Twig 0 (bag 5, stash 0/4), Lamp oil 1 (bag 2, stash 0/2)", text);
            // Handing in 3 of 5 twigs leaves 2 in the bag and puts 3 in the stash. Only 1 twig is
            // still missing.
            Assert.Contains("3 twigs handed in: bag twig 2, oil 2, stash twig 3, oil 0; rows Twig 0 (bag 2, stash 3/4)", text);
            // Auto-fill sets each row to what is still missing: 1 twig, and 2 oil.
            Assert.Contains("auto-fill: rows Twig 1 (bag 2, stash 3/4), Lamp oil 2 (bag 2, stash 0/2)", text);
            // After the order completes, the stash holds twig 4 and oil 2, and the page closes
            // with exit True.
            Assert.Contains("completed: bag twig 1, oil 0, stash twig 4, oil 2; page open False; events [exit True]", text);
            Assert.Contains("held submit short of the order: bag twig 4, oil 0, message 'Not enough to hand in', page open True", text);
            Assert.Contains("closed: stash none; events [exit False]", text);
            // The quest call keeps running while the page is open, and the dialogue panel is
            // hidden at alpha 0.
            Assert.Contains("OpenDeliveryUIWithQuest(Mira_Fence_0, Mira): still running; rows Twig 4 (bag 4, stash 0/4), Lamp oil 2 (bag 2, stash 0/2); dialogue panel alpha 0, quest Active", text);
            // The hand-in finishes the quest, adds 1 to the delivery stat and brings the panel
            // back to alpha 1.
            Assert.Contains("handed in: bag twig 0, oil 0; page open False; quest Successful, delivery stat +1, dialogue panel alpha 1, conversation over", text);
        }
    
        [Fact]
        public void NoticeBoardPageShowsPostsAndAcceptingAQuestGivesItAndTakesThePostOff()
        {
            var text = Run("noticeboardui");
            // Slots 0 and 4 are empty, so the page keeps each post at its board slot.
            Assert.Contains("opened: True; slots 0:-, 1:LostCat, 2:Concert, 3:Bakery, 4:-, 5:HerbRequest", text);
            Assert.Contains("the quest post selected: [Gather herbs | Mayor Holt | HerbRequest notice] icons [MayorPortrait, GoldIcon, FoodIcon]", text);
            // The page's slot 5 and the board data both lose HerbRequest, and the quest becomes
            // Active.
            Assert.Contains("accepted: slots 0:-, 1:LostCat, 2:Concert, 3:Bakery, 4:-, 5:-; herb quest Active in the journal True; board data level 1 (max 4): 1:LostCat, 2:Concert, 3:Bakery", text);
            // Reopening the page does not fill the empty slot again.
            Assert.Contains("closed and reopened (no refill): slots 0:-, 1:LostCat, 2:Concert, 3:Bakery, 4:-, 5:-", text);
        }
    
        // A claimed box mail leaves the mailbox; its own closing script runs (not the next mail's, now at its index).
        [Fact]
        public void MailPageListsUnreadMailOpensAndClaimsAttachmentsAndAClaimedBoxLeavesTheMailbox()
        {
            var text = Run("mailpage");
            Assert.Contains("mailbox opened (paused True): unread Festival [ReceivedToday], Parcel [ContainsItem, ReceivedToday], Welcome [ContainsItem, ReceivedToday]", text);
            Assert.Contains("second row opened: 'Parcel title' / 'Parcel text' / 'from Shop', 4 attachment(s) folded; bag Herb x0, Ribbon x0", text);
            // The first receive only unfolds the attachments, and the second one claims them.
            Assert.Contains("receive: 'Parcel title' / 'Parcel text' / 'from Shop', 4 attachment(s) unfolded", text);
            Assert.Contains("receive again: bag Herb x0, Ribbon x1; mails Welcome, Festival; closing scripts run for [Parcel]; details open False", text);
            Assert.Contains("letter with herbs opened and received: bag Herb x3, Ribbon x1; mails Welcome [Seen], Festival [ReceivedToday]; details open True", text);
            // Closing the letter adds Welcome's closing script after Parcel's, and only Festival
            // stays in the list.
            Assert.Contains("letter closed: closing scripts run for [Parcel Welcome]; list Festival [ReceivedToday]", text);
            Assert.Contains("closed: page open False, paused False", text);
        }
    
        // Verify with a priority drops only that priority's waiting lines; the others still come up in turn.
        [Fact]
        public void VerifyingOnePriorityDropsOnlyItsWaitingMessages()
        {
            NotificationsJob.Setup();
            foreach (var (priority, text) in new[] { (Priority.Urgent, "Saving failed"), (Priority.Low, "Bag is full"), (Priority.Default, "Mail arrived"), (Priority.Low, "Door locked") })
                NotificationCenter.Notify(NotificationPath.SystemMessage, priority, new SystemMessageFormat(text));
            // 0.2 s is enough for the first message to come up before Verify runs.
            NotificationsJob.Watch(0.2f);
            Assert.True(NotificationCenter.Verify<SystemMessageFormat>(NotificationPath.SystemMessage, Priority.Low));
            NotificationsJob.Watch(5f);
            // Verify on Low removes "Bag is full" and "Door locked", so only the Urgent and
            // Default lines appear.
            Assert.Equal(new[] { "Saving failed", "Mail arrived" }, NotificationsJob.Shown);
        }

        // A kept order reopened finds what was stashed before: the rows count it, and each row's cap is what is still missing.
        [Fact]
        public void AKeptOrderReopenedCountsItsStashAndCapsRowsAtTheRest()
        {
            DeliveryPageJob.Setup();
            DeliveryPageJob.Open(instant: false);
            // Three right presses make the twig row 3.
            for (var i = 0; i < 3; i++) RepairJob.Press("rightArrow");
            // Enter is held for 1.2 s to hand in the 3 twigs. Escape then closes the page with
            // exit False, so the order is kept.
            RepairJob.Press("enter", 1.2f);
            UnityEngine.PlayerLoopRunner.RunSeconds(1);
            RepairJob.Press("escape");
            UnityEngine.PlayerLoopRunner.RunSeconds(1);
            Assert.Equal(new[] { "exit False" }, RepairJob.Events);
            DeliveryPageJob.Open(instant: false);
            // On reopening, the stash counts 3 of 4 twigs, so the twig row's cap is 1.
            Assert.Equal("Twig 0 (bag 2, stash 3/4), Lamp oil 0 (bag 2, stash 0/2)", DeliveryPageJob.RowsText());
            RepairJob.Press("rightArrow");
            Assert.StartsWith("Twig 1 ", DeliveryPageJob.RowsText());
            // With a cap of 1, a second press wraps the row back to 0.
            RepairJob.Press("rightArrow");
            Assert.StartsWith("Twig 0 ", DeliveryPageJob.RowsText());
            Assert.Equal("twig 3, oil 0", DeliveryPageJob.Stash());
            RepairJob.Press("escape");
        }

        // The mail list's categories: Parcel holds what still has attachments, Archive what was read, All everything
        // (today's mail first, then newest).
        [Fact]
        public void MailCategoriesFilterByAttachmentsAndReadState()
        {
            MailPageJob.Setup();
            MailPageJob.Open();
            MailPageJob.Submit();
            // Marking index 0 as checked turns Festival to Seen, which moves it into Archive.
            Assert.True(MailSystem.MailBoxData.TryMarkAsCheckedMailAtIndex(0));
            var list = MailPageJob.Page.GetComponentInChildren<TalviNex.UI.MailBox.ViewModels.MailListUIViewModel>(true);
            string Category(TalviNex.UI.MailBox.MailListCategoryType type) { list.LoadMailList(type); return MailPageJob.RowsText(); }
            Assert.Equal("Parcel [ContainsItem, ReceivedToday], Welcome [ContainsItem]", Category(TalviNex.UI.MailBox.MailListCategoryType.Parcel));
            Assert.Equal("Festival [Seen]", Category(TalviNex.UI.MailBox.MailListCategoryType.Archive));
            // All puts Parcel first, the one mail with ReceivedToday, and then the rest.
            Assert.Equal("Parcel [ContainsItem, ReceivedToday], Festival [Seen], Welcome [ContainsItem]", Category(TalviNex.UI.MailBox.MailListCategoryType.All));
            MailPageJob.Teardown();
        }

        // With the list kept open, a claimed migration box leaves the list at its next rebind, and the normal mail at
        // the same index stays.
        [Fact]
        public void AClaimedMigrationBoxLeavesTheKeptListAndTheNormalMailOfItsIndexStays()
        {
            MailPageJob.Setup();
            var parcel = UnityEngine.AddressableAssets.Addressables.LoadAssetAsync<MailSystem.MailAsset>("Mails/Parcel.asset").WaitForCompletion();
            ((System.Collections.Generic.List<MailSystem.Mail>)Setup.Get(MailSystem.MailBoxData.Instance, "_migrationMails")).Add(new MailSystem.Mail("Parcel", parcel));
            MailSystem.MailBoxData.TryMarkAsCheckedMailAtIndex(0, true);
            // The page field is set so that the list stays open while the migration box is
            // claimed.
            Rows.Set(MailPageJob.Page, "_maintainListForFollowContext", true);
            MailPageJob.Open();
            for (var i = 0; i < 3; i++) MailPageJob.Move(UnityEngine.EventSystems.MoveDirection.Down);
            MailPageJob.Submit();
            // The key presses claim the box and back out of its details.
            foreach (var key in new[] { "space", "space", "backspace", "backspace" }) MailPageJob.Press(key);
            var list = MailPageJob.Page.GetComponentInChildren<TalviNex.UI.MailBox.ViewModels.MailListUIViewModel>(true).gameObject;
            // Switching the list off and on forces the rebind the assertion checks.
            list.SetActive(false);
            list.SetActive(true);
            Rows.Set(MailPageJob.Page, "_maintainListForFollowContext", false);
            // Both the page field and the static flag are reset, so later tests start with the
            // list not kept open.
            TalviNex.UI.MailBox.Views.MailBoxPageUIView.MaintainListForFollowContext = false;
            // The migration box has gone, and the normal Parcel still carries its items.
            Assert.Equal("Festival [ReceivedToday], Parcel [ContainsItem], Welcome [ContainsItem]", MailPageJob.RowsText());
            MailPageJob.Teardown();
        }
    }
}
