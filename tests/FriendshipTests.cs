/*
 * Checks friendship through the job's printed log and through direct FriendshipHandler calls. The
 * first test runs the whole job once and matches exact fragments: refusals, point changes, daily
 * allowances and the state read back from a save. The second test calls the handler after
 * FriendshipJob.Setup to probe the level cap and an unknown name.
 */
using System.IO;
using TalviNex.Friendship;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class FriendshipTests
    {
        [Fact]
        public void ActionsRaisePointsWithinTheDailyAllowanceAndLevelUpsAreSaved()
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run("friendship", new string[0], new StringReader(""), output));
            var text = output.ToString();
            Assert.Contains("Anna Talk: refused", text);
            Assert.Contains("Anna Ignore: refused", text);
            Assert.Contains("Anna: level 1, points 8, Talk left 0", text);
            Assert.Contains("Bob Gift: +15 points", text);
            Assert.Contains("Anna Scold: -8 points", text);
            // Setting Anna to 4 when 3 is the maximum leaves her at 3, so a level past the cap is
            // never stored.
            Assert.Contains("Anna set to level 3 (max): 3; then to 4: 3", text);
            Assert.Contains("Plump_Momo level up to 1", text);
            Assert.Contains("achievements: LV1 True, LV2 False", text);
            // The loaded block must match exactly, including the two-space indents and the order
            // Anna, Bob, Plump_Momo.
            Assert.Contains("loaded from the save:\n  Anna: level 3, points 4, Talk left 1\n  Bob: level 1, points 5, Talk left 2\n  Plump_Momo: level 1, points 1, Pet left 9999", text);
            Assert.Contains("chit-chat picked: Anna_ChitChat 5, Bob_ChitChat 2; saved, cleared and loaded: Anna_ChitChat 5, Bob_ChitChat 2; " +
                "a save holding none loaded: picked anew Anna_ChitChat 5, Bob_ChitChat 2", text);
            Assert.Contains("emoticons: at first none, shown False; Anna Gift: Love, shown True; 2.5 s later: none, shown False; Bob Gift: none, shown False; " +
                "Anna Scold: Hate, shown True; Anna Talk: Like, shown True", text);
        }

        [Fact]
        public void NoLevelUpAtTheMaximumLevel()
        {
            FriendshipJob.Setup();
            FriendshipHandler.SetFriendshipLevel("Plump_Momo", 2);
            FriendshipHandler.SetFriendshipPoint("Plump_Momo", 50);
            // With level 2 as the cap for Plump_Momo, a level-up call with 50 points keeps level
            // 2, and the points do not count as full.
            FriendshipHandler.FriendshipLevelUp("Plump_Momo");
            Assert.Equal(2, FriendshipHandler.GetFriendshipLevel("Plump_Momo"));
            Assert.False(FriendshipHandler.IsFriendshipPointFull("Plump_Momo"));
            // An unknown name reads as -1 rather than throwing.
            Assert.Equal(-1, FriendshipHandler.GetFriendshipLevel("Nobody"));
        }
    }
}
