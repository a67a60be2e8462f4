using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class Parts024To036Tests
    {
        public Parts024To036Tests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

        [Fact]
        public void MailArrivesOnSleepIsReceivedRemovedSavedAndFriendshipLettersWaitThreeDays()
        {
            var lines = MailJob.Run();
            Assert.Equal("sleep 1: Welcome [ContainsItem, ReceivedToday] Herb x3, FriendshipRewardMail_Anna_01 [ContainsItem, ReceivedToday] Cookie x2; mailbox: unread True, letters OneLetter, boxes none; sent scripts 2", lines[0]);
            Assert.EndsWith("Parcel [Seen, ReceivedToday] Ribbon x0 Money x0; mailbox: unread False, letters none, boxes none; bag Herb x3, Cookie x2, Ribbon x1; money 150", lines[2]);
            Assert.Equal("parcel removed: its asset loaded False, welcome's True", lines[3]);
            Assert.Equal("loaded, first checked: Welcome [Seen] Herb x0, FriendshipRewardMail_Anna_01 [Seen, ReceivedToday] Cookie x0, Festival [ReceivedToday]; mailbox: unread True, letters OneLetter, boxes none", lines[5]);
            Assert.DoesNotContain("Bob", lines[6]);
            Assert.Contains("FriendshipRewardMail_Bob_01 [ContainsItem, ReceivedToday] Herb x1", lines[7]);
        }
    }
}
