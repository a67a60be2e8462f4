// Parts 135-144 (third session): area map, potion selector, quest journal, trading catalogue.
using System.IO;
using System.Linq;
using TalviNex.Player;
using UnityEngine;
using Xunit;

namespace TalviNex.Tests
{
    public class Parts135To144Tests
    {
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString();
        }

        [Fact]
        public void AreaMapCentresOnThePlayerPausesAndClearsTheUpdatedMarkOnClose()
        {
            var text = Run("minimap");
            Assert.Contains("opened: Whispering Forest, map ForestMap at (-48, 9.6), marker area (32, -16) size (256, 112); markers [Gate LockedGate at (-16, -9.6); Player WitchIcon at (16, 6.4)]; paused True, HUD shown False, map updated True", text);
            Assert.Contains("gate destinations shown: Whispering Forest, map ForestMap at (-48, 9.6), marker area (32, -16) size (256, 112); markers [Gate CaveIcon at", text);
            Assert.Contains("after close: closed, paused False, HUD shown True, map updated False", text);
        }

        [Fact]
        public void AreaMapWithoutAPlayerNeitherPausesNorHidesTheHud()
        {
            MiniMapJob.Setup();
            MiniMapPopup.Show(true, "Forest", MiniMapJob.Tiles, null, Core.MiniMap.MarkableObjectRegister.Markables.ToList());
            PlayerLoopRunner.RunSeconds(1.5f);
            Assert.False(PauseController.IsGameTimePaused);
            Assert.True(HUDVisibilityController.IsShowed(HUDType.All));
            Assert.Empty(Object.FindObjectOfType<MiniMapPopup>().GetComponentsInChildren<MinimapMarkerView>());
            Object.FindObjectOfType<MiniMapPopup>().Close();
            PlayerLoopRunner.RunSeconds(1.5f);
        }
    }
}
