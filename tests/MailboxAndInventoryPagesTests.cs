using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    // Issue 19: parts 123-134 (mailbox, delivery, manufacture and inventory pages, notice board, notifications).
    public class MailboxAndInventoryPagesTests
    {
        public MailboxAndInventoryPagesTests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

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
            Assert.Contains("4.8 s: shown in order [Saving failed, Mail arrived, Bag is full], on screen now []", text);
            Assert.Contains("a system message on the item path: False", text);
            Assert.Contains("2 s later: on screen [], shown [Saving failed, Mail arrived, Bag is full, Quest accepted]", text);
        }

        // Setting messages tick on unscaled time: with the game paused they come and go while a system line stays frozen.
        [Fact]
        public void SettingMessagesRunWhileTheGameIsPausedAndSystemMessagesWait()
        {
            NotificationsJob.Setup();
            try
            {
                UnityEngine.Time.timeScale = 0f;
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.Default, new SystemMessageFormat("Mail arrived"));
                NotificationCenter.Notify(NotificationPath.SettingSystemMessage, Priority.Default, new SystemMessageFormat("Key bound"));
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
    }
}
