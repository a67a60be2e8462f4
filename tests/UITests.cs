/*
 * Checks the credits page, entity indicators, the root UI with its save-progress screen and menu
 * panels, and the one-button popup. Text tests run a job and search its report. Direct tests use
 * the job classes' static setups and advance frames or seconds with PlayerLoopRunner.
 */
using System.IO;
using TalviNex.Player;
using TalviNex.UI.EntityIndication.ViewModels;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using Xunit;

namespace TalviNex.Tests
{
    public class UITests
    {
        /// <summary>
        /// Like the other test classes' Run, it requires exit code 0. Carriage returns are kept, so
        /// fragments with \n assume the job writes bare newlines.
        /// </summary>
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString();
        }

        [Fact]
        public void CreditsRollFadeOutAndLoadTheTitle()
        {
            var text = Run("credits");
            Assert.Contains("opened: True, alpha 1, map UI, header size 14", text);
            Assert.Contains("rows: Credits | Programming | Ada | Linus", text);
            // Closing fades alpha to 0 and gives Gameplay input back while leaving the page
            // active, then the title scene loads.
            Assert.Contains("closed: active True, alpha 0, map Gameplay", text);
            Assert.Contains("scene: Title", text);
        }

        [Fact]
        public void IndicatorGroupShowsTheQualifiedIndicatorOfHighestPriority()
        {
            var text = Run("indicators");
            // The talk bubble disappears after 2 s. Holding shows the hold gauge instead, since
            // only the highest-priority qualifying indicator is displayed.
            Assert.Contains("start: [talk bubble]\nrefreshed: [talk bubble]\nafter 2 s: none\nholding: [hold gauge]\n", text);
            // Pausing input hides every indicator, and finishing the hold brings the talk bubble
            // back.
            Assert.Contains("input paused: none\nresumed: [hold gauge]\nhold completed: [talk bubble]\nafter 2 s: none", text);
        }

        [Fact]
        public void FieldIndicatorsFollowTargetingQuillEffectsQuestsMiniGameAndThrows()
        {
            var output = new StringWriter();
            // The script walks Ellie either side of Anna and the butterfly, stuns her and sets a
            // Lua variable and the clock. It then digs at the rock, turns on the pot's effect and
            // throws the ball.
            var lines = "walk 5 0\nwalk 0 0\nwalk -5 0\nwalk 0 0\napply Stun\nwait 2.5\nlua Variable[\"BreadOrder\"]=true\ntime 9 30\nwalk 5 0\ndig\nstop\neffect on\nrefresh\ngrab Ball\nlook -1 0\nrelease\nwait 1.5\n";
            Assert.Equal(0, Jobs.Run("indicators", new string[0], new StringReader(lines), output));
            var text = output.ToString();
            Assert.Contains("start: Ellie -, Ball [grab], Anna -, Butterfly -, Rock -, Pot -; status icons 0", text);
            Assert.Contains("walk 5 0: Ellie -, Ball [grab], Anna [talk],", text);
            Assert.Contains("walk 0 0: Ellie -, Ball [grab], Anna -,", text);
            Assert.Contains("walk -5 0: Ellie -, Ball [grab], Anna -, Butterfly [quill], Rock -", text);
            Assert.Contains("apply Stun: Ellie [status], Ball [grab], Anna -, Butterfly -, Rock -, Pot -; status icons 1", text);
            // The stun icon is gone within 2.5 s.
            Assert.Contains("wait 2.5: Ellie -, Ball [grab], Anna -, Butterfly -, Rock -, Pot -; status icons 0", text);
            // With BreadOrder set in Lua and the clock at 9:30, Anna shows a quest mark in place
            // of nothing.
            Assert.Contains("time 9 30: Ellie -, Ball [grab], Anna [quest !],", text);
            Assert.Contains("walk 5 0: Ellie -, Ball [grab], Anna [talk],", text);
            Assert.Contains("dig: Ellie -, Ball [grab], Anna [talk], Butterfly -, Rock [timing ring],", text);
            Assert.Contains("stop: Ellie -, Ball [grab], Anna [talk], Butterfly -, Rock -, Pot -", text);
            Assert.Contains("effect on: Ellie -, Ball [grab], Anna [talk], Butterfly -, Rock -, Pot [sparkle]", text);
            Assert.Contains("refresh: Ellie -, Ball [grab],", text);
            // While the ball is held and released its grab indicator is hidden, and it comes back
            // within 1.5 s.
            Assert.Contains("release: Ellie -, Ball -,", text);
            Assert.Contains("wait 1.5: Ellie -, Ball [grab],", text);
        }

        [Fact]
        public void RootUIOpensSaveProgressAroundASaveAndPanelsMoveTheSelection()
        {
            var text = Run("screens");
            Assert.Contains("ParseUIAddress: DefaultUI SaveProgress; opened: False", text);
            // A save opens SaveProgress in DefaultUI and pauses input until the save ends.
            Assert.Contains("save begins: DefaultUI has an opened UI True, input paused True", text);
            Assert.Contains("saving: alpha 1, texts Saving...", text);
            Assert.Contains("save ends: alpha 0, input paused False", text);
            Assert.Contains("menu opened: selected Play", text);
            // The options panel takes the selection to Back while the menu stays active. Closing
            // options returns the selection to Play.
            Assert.Contains("options opened: selected Back, menu active True", text);
            Assert.Contains("options closed: selected Play, options active False", text);
            Assert.Contains("menu closed: selected none", text);
        }

        [Fact]
        public void PopupTakesSelectionAndMapUntilSubmittedThenGivesThemBack()
        {
            var text = Run("popup");
            Assert.Contains("before: selected Play, map Gameplay", text);
            // The popup takes the selection to OK and switches to the UI map. Submitting gives
            // both back.
            Assert.Contains("shown: selected OK, map UI, background True, texts ", text);
            Assert.Contains("OK | Notice | Could not save.", text);
            Assert.Contains("submitted: callback True, popup gone True, selected Play, map Gameplay", text);
        }

        [Fact]
        public void CreditHeaderLevelIsClampedAndARowWithoutRoleCentresItsNames()
        {
            CreditsJob.Setup();
            CreditsJob.Page.Open();
            // A level of 7 is clamped to 3, and the font size follows level 3.
            CreditsJob.Header.Level = 7;
            Assert.Equal(3, CreditsJob.Header.Level);
            Assert.Equal(CreditsJob.Header.HeaderLevel3Size, CreditsJob.Header.FontSize);
            var names = new UI.Credits.ViewModels.CreditNamesModel();
            names.AddName("Ada");
            CreditsJob.Names.SetContent(names);
            var column = CreditsJob.Names.GetComponentInChildren<UI.Credits.ViewModels.NameCreditColumnListContainerUIViewModel>();
            // A names row without a role centres its names and hides the Role object.
            Assert.Equal(TMPro.HorizontalAlignmentOptions.Center, column.NameHorizontalAlignment);
            Assert.False(column.transform.parent.Find("Role").gameObject.activeSelf);
        }

        [Fact]
        public void IndicatorRulesAnyModeAndHiddenHud()
        {
            IndicatorsJob.Setup();
            var hold = IndicatorsJob.Group.Indicators[0];
            // In any-rule mode the hold indicator is displayed at once. With the HUD hidden and
            // all rules required again, nothing is displayed.
            hold.CheckAnyRulesQualified = true;
            EntityIndicatorGroupUIViewModel.RefreshAllIndicatorGroups();
            Assert.Equal(hold, IndicatorsJob.Group.DisplayingIndicator);
            HUDVisibilityController.Hide();
            hold.CheckAnyRulesQualified = false;
            EntityIndicatorGroupUIViewModel.RefreshAllIndicatorGroups();
            Assert.Null(IndicatorsJob.Group.DisplayingIndicator);
        }

        [Fact]
        public void PopupIgnoresSubmitUntilItsShowAnimationEnds()
        {
            PopupJob.Setup();
            var confirmed = false;
            var popup = OneButtonPopup.Show(false, new LocalizedString("UI", "SaveFailed"), null, () => confirmed = true);
            PlayerLoopRunner.RunFrames(2);
            // Two frames in, the show animation is still running, so the background is not yet
            // active.
            Assert.False(popup.transform.Find("Background").gameObject.activeSelf);
            ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            PlayerLoopRunner.RunSeconds(1.5f);
            Assert.False(confirmed);
            // The != check uses Unity's overloaded equality, so it fails if the popup object has
            // been destroyed.
            Assert.True(popup != null);
        }
    }
}
