using System.IO;
using System.Linq;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class HouseAndSaveGapsTests
    {
        public HouseAndSaveGapsTests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

        [Fact]
        public void ACommonKeyAsksBeforeTakingAFieldKeyAndAFieldKeyMayTakeNeitherACommonNorAReadOnlyKey()
        {
            var lines = RebindJob.Conflicts();
            Assert.Equal("preset 3 of 2: preset 1, UI/Cancel on <Keyboard>/backspace, Player/Interact on <Keyboard>/space", lines[0]);
            Assert.Contains("NeedsConfirm; draft UI/Submit default, UI/Cancel <Keyboard>/backspace,", lines[1]);
            Assert.EndsWith("confirmed: draft UI/Submit default, UI/Cancel <Keyboard>/space, Player/Interact <Keyboard>/space (waiting), Broom/Mount default", lines[1]);
            Assert.StartsWith("Player/Interact -> <Keyboard>/enter: BlockedByCommonConflict;", lines[2]);
            Assert.StartsWith("Player/Interact -> <Keyboard>/f: BlockedByCurrentGroupReadOnlyConflict by Broom/Mount;", lines[3]);
            Assert.Equal("next start: preset 1, UI/Cancel on <Keyboard>/space, Player/Interact on <Keyboard>/x", lines.Last());
        }
    }
}
