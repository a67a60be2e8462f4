using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class MigrationTests
    {
        public MigrationTests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

        const string DeskTwo = "[\"System.ManufactureState_Desk\"]=2,", DeskZero = "[\"System.ManufactureState_Desk\"]=0,";

        [Fact]
        public void AnOlderSaveIsBroughtToTheNewestOnLoad()
        {
            Assert.Contains(DeskTwo, MigrationJob.SaveAndLoad(MigrationJob.OldVersion, "d"));
        }

        [Fact]
        public void AScriptChangesOnlySavesMeetingItsConditionAndNoneRunsOnASaveOfTheNewestVersionOrBelowTheMinimum()
        {
            Assert.Contains(DeskZero, MigrationJob.SaveAndLoad(MigrationJob.OldVersion, "u"));
            Assert.Contains(DeskZero, MigrationJob.SaveAndLoad(TitleScene.Version, "d"));
            Assert.Contains(DeskZero, MigrationJob.SaveAndLoad("2.4.0.0", "d"));
        }
    }
}
