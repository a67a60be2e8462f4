using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    // 040: the game's sequencer commands, each run as a conversation line's sequence on the dialogue manager.
    public class DialogueSequencerCommandsTests
    {
        public DialogueSequencerCommandsTests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

        [Fact]
        public void MoveCommandsCarryNpcsAndThePlayerBetweenLevelsOntoMarkersAndPoints()
        {
            Assert.Equal(new[]
            {
                "MoveScene(Mira, Forest, Stump): done; Mira in Forest at (7, 5); scenes Village, Forest",
                "TeleportNPCWithTag(Tom, Forest, ForestGate): done; Tom in Forest at (10, -2)",
                "MoveScene(Nobody, Forest, Stump): done; scenes Village, Forest",
                "SetPlayerPositionY(2.5): done; Ellie in DontDestroyOnLoad at (0, 2.5)",
                "SetPlayerPositionY(Well): done; Ellie in DontDestroyOnLoad at (0, 4)",
                "TeleportPlayer(Village, 1, 1): done; Ellie in Village at (1, 1); scenes Village",
                "PlayerMoveScene(Forest, Stump): done; Ellie in Forest at (7, 5); scenes Untitled, Forest",
                "TeleportPlayer(Village, -4, 2): done; Ellie in Village at (-4, 2); scenes Untitled, Village",
                "TeleportPlayerCharacter($Variable[\"Destination\"], ForestGate): done; Ellie in Forest at (10, -2); scenes Untitled, Forest; HUD shown True",
                "TeleportPlayerCharacter(Forest, 6, 3, false): done; Ellie in Forest at (6, 3)",
            }, DialogueCommandsJob.Moves());
        }
    }
}
