using System.IO;
using TalviNex.Player;
using UnityEngine;
using Xunit;

namespace TalviNex.Tests
{
    public class RepairTests
    {
        public RepairTests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

        [Fact]
        public void RepairPageOpenedFromDialogueFillsFromTheBagRecoversThePotAndResumesTheDialogueOnClose()
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run("repair", new string[0], new StringReader(""), output));
            var text = output.ToString();
            Assert.Contains("command running True, dialogue panel alpha 0; opened: pot 6/20; rows Twig 0/5, Lamp oil 0/2, Whetstone 0/0; preview Basement pot | 6 / 20 | + 0", text);
            Assert.Contains("held submit with nothing offered: pot 6, bag twig 5, oil 2", text);
            Assert.Contains("right x2: rows Twig 2/5, Lamp oil 0/2, Whetstone 0/0; preview Basement pot | 10 / 20 | + 4", text);
            Assert.Contains("auto-fill (rows were not empty, so it clears): rows Twig 0/5, Lamp oil 0/2, Whetstone 0/0", text);
            Assert.Contains("auto-fill: rows Twig 2/5, Lamp oil 2/2, Whetstone 0/0; preview Basement pot | 20 / 20 | + 14", text);
            Assert.Contains("held submit: pot 20, bag twig 3, oil 0; events [value 20, log BrewingPot BrewingPot_Basement +14]", text);
            Assert.Contains("closed: page open False; command running False, dialogue panel alpha 1", text);
        }

        // Left from zero wraps to the row's cap; the last material may pass the maximum (the cap rounds up) and no more is
        // taken; Recover clamps, and the log keeps what was gained.
        [Fact]
        public void RowCapLetsOneMaterialOvershootAndTheRecoveryClampsToTheMaximum()
        {
            RepairJob.Setup(current: 17f);
            RepairJob.Open();
            RepairJob.Press("leftArrow");
            Assert.Equal("Twig 2/5, Lamp oil 0/2, Whetstone 0/0", RepairJob.Offers());
            RepairJob.Press("rightArrow");
            Assert.Equal("Twig 2/5, Lamp oil 0/2, Whetstone 0/0", RepairJob.Offers());
            Assert.Equal("Basement pot | 20 / 20 | + 3", RepairJob.Preview());
            RepairJob.Press("enter", 1.2f);
            Assert.Equal(20f, RepairJob.Pot.CurrentValue);
            Assert.Equal("twig 3, oil 2", RepairJob.Bag());
            Assert.Equal(new[] { "value 20", "log BrewingPot BrewingPot_Basement +3" }, RepairJob.Events);
        }

        // The preview floors the sum, not the current value first: 3.7 and a twig's 2.5 give 6, 3 more than the 3 shown now.
        [Fact]
        public void PreviewOfAFractionalDurabilityFloorsTheSum()
        {
            RepairJob.Setup(current: 3.7f, efficiency: 1.25f);
            RepairJob.Open();
            RepairJob.Press("rightArrow");
            Assert.Equal("Twig 1/5, Lamp oil 0/2, Whetstone 0/0", RepairJob.Offers());
            Assert.Equal("Basement pot | 6 / 20 | + 3", RepairJob.Preview());
        }

        // With no exact combination (oil 7.5, twig 3 at efficiency 1.5 for 14 missing) auto-fill takes the closest one.
        [Fact]
        public void AutoFillWithoutAnExactMatchTakesTheClosestSetScaledByEfficiency()
        {
            RepairJob.Setup(efficiency: 1.5f);
            RepairJob.Open();
            RepairJob.Press("f");
            Assert.Equal("Twig 0/5, Lamp oil 2/2, Whetstone 0/0", RepairJob.Offers());
            RepairJob.Press("enter", 1.2f);
            Assert.Equal(20f, RepairJob.Pot.CurrentValue);
            Assert.Equal("twig 5, oil 0", RepairJob.Bag());
        }

        // A success effect hides the page while it plays and then closes it, which reports to the caller.
        [Fact]
        public void SuccessEffectHidesThePageAndClosesItWhenDone()
        {
            RepairJob.Setup();
            System.Collections.IEnumerator Effect()
            {
                RepairJob.Events.Add($"effect, page alpha {((UnityEngine.CanvasGroup)Setup.Get(RepairJob.Page, "_canvasGroupView")).alpha}");
                yield return new UnityEngine.WaitForSeconds(1f);
            }
            ManagementManager.SetManagementSuccessEffect(Effect());
            RepairJob.Open();
            RepairJob.Press("f");
            RepairJob.Press("enter", 1.2f);
            PlayerLoopRunner.RunSeconds(2);
            Assert.Equal(new[] { "value 20", "log BrewingPot BrewingPot_Basement +14", "effect, page alpha 0", "exit True" }, RepairJob.Events);
            Assert.False(RepairJob.Page.IsOpened);
        }
    }
}
