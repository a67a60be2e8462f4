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

        [Fact]
        public void PotionSelectorShowsTheThemesPotionsAndUsesTheChosenOneOrAChildVariant()
        {
            var text = Run("potionselector");
            Assert.Contains("open: open True, theme 0 available True, slots [>SlimePotion_Name 3 Normal, HealPotion_Name 0 Disabled, -]", text);
            Assert.Contains("enter: open True, theme 0 available True, slots [SlimePotion_Name 3 Normal, >HealPotion_Name 0 Disabled, -]", text);
            Assert.Contains("up: open True, theme 1 available True, slots [JumpPotion_Name 2 Normal, >-, -]", text);
            Assert.Contains("wait: open False, theme 0 available True, slots [>SlimePotion_Name 2 Normal, HealPotion_Name 0 Disabled, -]; bubble none; hint none; in hands nothing; map Playing, potions 2, bursts 1", text);
            Assert.Contains("open: open True, theme 1 available True, slots [>JumpPotion_Name 2 Normal, -, -]", text);
            Assert.Contains("enter: open False, theme 1 available True, slots [>JumpPotion_Name 1 Normal, -, -]; bubble none; hint none; in hands nothing; map Playing, potions 2, bursts 1, big jump potions 1", text);
        }

        [Fact]
        public void PotionSelectorTutorialOffersOnlyItsPotionAndIgnoresTheCursor()
        {
            PotionSelectorJob.Setup();
            InventoryUtility.RemoveItem(InventoryUtility.PlayerInventory, ItemsJob.Info(PotionSelectorJob.BigJump, 2));
            InventoryUtility.AddItem(InventoryUtility.PlayerInventory, ItemsJob.Info(PotionSelectorJob.Heal, 1));
            UI.PotionSelector.ViewModels.PotionSelectorUIViewModel.PotionSelector_StartTutorial(PotionSelectorJob.Heal);
            PotionSelectorJob.Open();
            PlayerLoopRunner.RunSeconds(0.6f);
            Assert.StartsWith("open True, theme 0 available True, slots [SlimePotion_Name 3 Disabled, >HealPotion_Name 1 Normal, -]", PotionSelectorJob.State());
            PotionSelectorJob.Press("leftArrow");
            PotionSelectorJob.Press("upArrow");
            Assert.StartsWith("open True, theme 0 available True, slots [SlimePotion_Name 3 Disabled, >HealPotion_Name 1 Normal, -]", PotionSelectorJob.State());
            PotionSelectorJob.Press("enter");
            Assert.Equal(0, InventoryUtility.GetItemCount(null, PotionSelectorJob.Heal));
            PotionSelectorJob.Open();
            PlayerLoopRunner.RunSeconds(0.6f);
            PotionSelectorJob.Press("leftArrow");
            Assert.StartsWith("open True, theme 0 available True, slots [>SlimePotion_Name 3 Normal, HealPotion_Name 0 Disabled, -]", PotionSelectorJob.State());
            PotionSelectorJob.Press("escape");
        }
    }
}
