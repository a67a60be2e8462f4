/*
 * Exercises the brewing flow end to end through a scripted driver. Each test resets shared state
 * with BrewingJob.Setup, may adjust recipe, pot or phase data through reflection helpers, then
 * plays a brew from a script of input lines (waits, picks, key holds and releases, enter, key
 * presses). It then checks inventory counts, the pot's success and failure events, recorded reward
 * events, encyclopedia task scores and pot durability. Brew starts the flow and Feed continues it
 * with more lines; both return true once the flow has run to its end and false while it is still
 * inside a phase, so a test can stop mid-phase, inspect the pot and resume.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using TalviNex.Core.ContentDatabase.Brewing.Data.BrewingPhase;
using TalviNex.Core.ContentDatabase.Brewing.Data.GoalData;
using TalviNex.NewBrewing;
using TalviNex.NewBrewing.PotData;
using TalviNex.Player;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using Xunit;
using CursorState = TalviNex.UI.Core.UVMP.Shared.CursorState;
using IngredientState = TalviNex.UI.BrewingFlowUI.ViewModels.BrewingFlowPageUIViewModel.IngredientState;

namespace TalviNex.Tests
{
    public class BrewingTests
    {
        /// <summary>
        /// Runs the whole "brewing" job with no arguments and empty input, expects exit code 0, and
        /// checks the three summaries it prints, each giving the inventory, durability, task
        /// scores, reward events and logs after one kind of brew.
        /// </summary>
        [Fact]
        public void BrewsTurnIngredientsIntoPotionsAFailedOneDestroysSomeAndAWrongPickCostsScore()
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run("brewing", new string[0], new StringReader(""), output));
            // Input-type log entries are stripped so the expected log lists name only the
            // encyclopedia and brewing entries.
            var text = output.ToString().Replace("Log_InputType, ", "");
            // Two auto brews: one herb and one mushroom per potion are used, two potions are made
            // and the pot is left at 900.
            Assert.Contains("auto brew x2 ended: herbs 2, mushrooms 2, slime 1, heal potions 2; pot durability 900; task scores: accumulated 59, perfect brews 0; " +
                "events success HealPotionRecipe score 59 x2; logs Log_EncyclopediaTask, Log_Brewing(score 59, total 2, succeeded True)", text);
            // On the pot worn to 0 the auto brew fails: no reward event, brewing logged as not
            // succeeded with total 0, yet one herb and one mushroom are still used up.
            Assert.Contains("auto brew x1 on a worn pot ended: herbs 1, mushrooms 1, slime 1, heal potions 2; pot durability 0; task scores: accumulated 59, perfect brews 0; " +
                "events ; logs Log_Brewing(score 100, total 0, succeeded False)", text);
            // The hand brew scores 43, so the accumulated task score rises from 59 to 102 (59 +
            // 43) and the last herb and mushroom are used.
            Assert.Contains("brew x1 by hand ended: herbs 0, mushrooms 0, slime 1, heal potions 3; pot durability 0; task scores: accumulated 102, perfect brews 0; " +
                "events success HealPotionRecipe score 43 x1; logs Log_EncyclopediaTask, Log_Brewing(score 43, total 1, succeeded True)", text);
        }

        /// <summary>
        /// Counts how many of the given definition the player inventory holds.
        /// </summary>
        static int Count(ItemDefinition item) => InventoryUtility.GetItemCount(InventoryUtility.PlayerInventory, item);

        /// <summary>
        /// Listens on the pot's private success and failure UnityEvents and returns a list that
        /// fills as they fire, so it is read after the brew; success entries carry the pot's string
        /// argument, which in these tests is the output item name, not the recipe name found in
        /// BrewingJob.Events.
        /// </summary>
        static List<string> PotEvents()
        {
            var events = new List<string>();
            ((UnityEvent<string>)Setup.Get(BrewingJob.Pot, "_onSuccessBrewing")).AddListener(item => events.Add("success " + item));
            ((UnityEvent)Setup.Get(BrewingJob.Pot, "_onFailureBrewing")).AddListener(() => events.Add("failure"));
            return events;
        }

        [Fact]
        public void ABrewTheSkipFlagGrantsCountsAsASuccess()
        {
            // Setup must come first so PotEvents attaches to the pot this brew uses.
            BrewingJob.Setup();
            var events = PotEvents();
            // The flag is static, so it is set only around the brew and cleared right after; left
            // on, it would change every later test's flow.
            BrewingFlowHandler.ForceSkipFlow = true;
            Assert.True(BrewingJob.Brew(1, false, new StringReader("wait 3\nenter\nwait 3\n"), TextWriter.Null));
            BrewingFlowHandler.ForceSkipFlow = false;
            Assert.Equal(new[] { "success HealPotion" }, events);
            // One herb and one mushroom taken from the four of each that Setup gives.
            Assert.Equal((3, 3), (Count(BrewingJob.Herb), Count(BrewingJob.Mushroom)));
            Assert.True(Count(BrewingJob.HealPotion) >= 1);
            Assert.Contains("success HealPotionRecipe score 100 x1", BrewingJob.Events);
            // Four asked for with three herbs held: the brewer refuses, so no success is rewarded.
            BrewingJob.Events.Clear();
            // Potion count kept so the next brew can be shown to add none.
            var potions = Count(BrewingJob.HealPotion);
            BrewingFlowHandler.ForceSkipFlow = true;
            // Brew still returns true: the flow ends even though the brewer makes nothing.
            Assert.True(BrewingJob.Brew(4, false, new StringReader("wait 3\nenter\nwait 3\n"), TextWriter.Null));
            BrewingFlowHandler.ForceSkipFlow = false;
            // Nothing consumed and no potion added.
            Assert.Equal((3, potions), (Count(BrewingJob.Herb), Count(BrewingJob.HealPotion)));
            Assert.Empty(BrewingJob.Events);
        }

        [Fact]
        public void AScoreRunDownToNothingEndsTheBrewAsAFailureThatCostsIngredients()
        {
            BrewingJob.Setup();
            var events = PotEvents();
            // Four wrong picks (the slime, which is never used up) take the 100 points; a mistaken pick is refused on the way.
            var output = new StringWriter();
            // Index 2 is the slime; "pick x" is not a valid pick and is refused without ending the
            // flow; the final long wait and enter confirm the failed result.
            Assert.True(BrewingJob.Brew(1, false, new StringReader("wait 3\npick 2\nwait 2\npick x\npick 2\nwait 2\npick 2\nwait 2\npick 2\nwait 8\nenter\nwait 3\n"), output));
            Assert.Contains("pick x: refused", output.ToString());
            Assert.Equal(new[] { "failure" }, events);
            Assert.Equal(0, Count(BrewingJob.HealPotion));
            // The slime count is unchanged, since wrong picks do not consume it.
            Assert.Equal(1, Count(BrewingJob.Slime));
            // The failure takes some of the herbs and mushrooms, so fewer than the starting eight
            // remain.
            Assert.True(Count(BrewingJob.Herb) + Count(BrewingJob.Mushroom) < 8);
            // A failed brew records no reward event.
            Assert.Empty(BrewingJob.Events);
        }

        // The picker's focused slot shows the ingredient state: selected while it is applied, rejected once refused, default after.
        [Fact]
        public void TheFocusedIngredientSlotShowsTheCursorOfTheIngredientState()
        {
            BrewingJob.Setup();
            // The ingredient picker view model, read from the page view model's private field.
            var picker = (UI.Core.UVMP.Components.UltimateInventorySystem.InventoryUIViewModel)Setup.Get(BrewingJob.PageViewModel, "_inventoryViewModel");
            // Room in the picker's grid for its cells.
            var scroller = picker.GetComponentInChildren<FancyScrollView.Scroller>(true);
            // A 400 by 400 viewport lets the scroller lay out grid cells, so the slot at index 0
            // exists for the lookup below.
            var viewport = (RectTransform)Setup.Obj("Viewport", scroller.transform).AddComponent<RectTransform>().transform;
            viewport.sizeDelta = new Vector2(400f, 400f);
            Rows.Set(scroller, "viewport", viewport);
            // Three seconds reach the ingredient pick step; the brew is left unfinished and its
            // result is not needed.
            BrewingJob.Brew(1, false, new StringReader("wait 3\n"), TextWriter.Null);
            // Focus the first slot so its cursor follows the ingredient state.
            picker.SelectedIndex = 0;
            // Sets the page's ingredient state and reads the cursor of the single grid slot with
            // index 0; Single throws if there is no such slot or more than one.
            CursorState Cursor(IngredientState state)
            {
                BrewingJob.PageViewModel.CurrentIngredientState = state;
                return picker.GetComponentsInChildren<UI.Core.UVMP.Components.UltimateInventorySystem.InventoryGridItemUIViewModel>().Single(slot => slot.Index == 0).CursorState;
            }
            Assert.Equal(CursorState.Selected, Cursor(IngredientState.Applying));
            Assert.Equal(CursorState.Rejected, Cursor(IngredientState.Rejected));
            Assert.Equal(CursorState.Default, Cursor(IngredientState.Nothing));
        }

        [Fact]
        public void AMasteredRecipeWearsTheAutoBrewingPotLess()
        {
            // Setup leaves the encyclopedia tasks at zero, so the scores below set the tier.
            BrewingJob.Setup();
            // Tier 2 on every task of the recipe's page (keyed by the recipe's ID).
            BrewingJob.ScoreTask.AddScore(300);
            Encyclopedia.GetTaskData(BrewingJob.Recipe.ID).Tasks[1].AddScore(2);
            BrewingJob.PerfectTask.AddScore(3);
            Assert.Equal(2, Encyclopedia.GetTaskTier(BrewingJob.Recipe.ID));
            // Two potions auto brewed; the longer first wait covers the auto brewing phase.
            Assert.True(BrewingJob.Brew(2, true, new StringReader("wait 6\nenter\nwait 2\n"), TextWriter.Null));
            // 950 left, against the 900 that two auto brews leave in the first test.
            Assert.Equal(950f, BrewingPotDataHandler.GetCurrentDurability(BrewingJob.PotID));
        }

        [Fact]
        public void AnAutoBrewWhoseScoreRangeCannotBeMetScoresTheMeanAndCountsAsPerfect()
        {
            BrewingJob.Setup();
            // A spread of 0.1 keeps drawn scores near the mean, so none can reach the minimum of
            // 95.
            Rows.Set(BrewingJob.Pot, "_autoBrewingScoreStandardDeviation", 0.1f);
            Rows.Set(BrewingJob.Pot, "_autoBrewingMinimumScore", 95);
            Assert.True(BrewingJob.Brew(2, true, new StringReader("wait 6\nenter\nwait 2\n"), TextWriter.Null));
            // Both potions get the fallback score of 70 in one reward event.
            Assert.Equal(new[] { "success HealPotionRecipe score 70 x2" }, BrewingJob.Events);
            // The perfect brew task counts 2, one for each potion.
            Assert.Equal(2, BrewingJob.PerfectTask.Score);
        }

        [Fact]
        public void AnInterrupterThatComesUpWhileTheFireBurnsShufflesTheSectionNumbers()
        {
            BrewingJob.Setup();
            // The recipe's second step holds the fire control phase.
            var fire = (FireControlPhaseData)BrewingJob.Recipe.BrewingSteps[1].BrewingPhase;
            // Interrupters checked every 0.1 s, with the number shuffle lasting 0.2 s.
            Rows.Set(fire, "InterrupterCheckCycle", 0.1f);
            Rows.Set(fire, "ChangeNumber_Duration", 0.2f);
            // Probability 1 at Level1 makes an interrupter start at the first check.
            Rows.Set(fire, "_interrupterOccurProbability", new SerializableDictionary<BrewingDifficulty, float> { [BrewingDifficulty.Level1] = 1f });
            // Only the number shuffle has weight (100), with 0.5 s of invincibility after it.
            Rows.Set(fire, "_difficultyDependentData", new SerializableDictionary<BrewingDifficulty, FireControlPhaseData.DifficultyDependentData> {
                [BrewingDifficulty.Level1] = Rows.Make<FireControlPhaseData.DifficultyDependentData>("ChangeNumber_InterrupterWeight", 100f, "ChangeNumber_InvincibleTime", 0.5f) });
            // Herb and mushroom picked, then space held and released to start the fire; the brew
            // stops inside the phase, so Brew returns false.
            Assert.False(BrewingJob.Brew(1, false, new StringReader("wait 3\npick 0\nwait 2\npick 1\nwait 3\nhold space\nrelease space\nwait 1\n"), TextWriter.Null));
            var shuffled = BrewingJob.Pot.FireControl_SectionNumberValues;
            // The section numbers are still 1, 2 and 3 in some order.
            Assert.Equal(new[] { 1, 2, 3 }, shuffled.OrderBy(x => x));
            // No number is left in its own place, e.g. 2, 3, 1 or 3, 1, 2.
            Assert.All(Enumerable.Range(0, 3), i => Assert.NotEqual(i + 1, shuffled[i]));
            // Eight more seconds and enter finish the brew.
            Assert.True(BrewingJob.Feed(new StringReader("wait 8\nenter\nwait 3\n"), TextWriter.Null));
            // Finishing the phase puts the numbers back in order.
            Assert.Equal(new[] { 1, 2, 3 }, BrewingJob.Pot.FireControl_SectionNumberValues);
        }

        /// <summary>
        /// Replaces the recipe's steps with its first step plus a ladle phase that fills after 1 s
        /// of stirring, loses 50 points a second when stirred wrongly and has no interrupters; the
        /// goal is one stir in the given direction. The left arrow held for four seconds stirs
        /// clockwise, as the success case below shows.
        /// </summary>
        static void StirTheLadle(LadleStirPhaseGoalData.LadleDirection goal)
        {
            // The interrupter tables are left empty, so no interrupter can start.
            var ladle = Rows.Asset<LadleStirPhaseData>("Ladle", "TimeToSuccess", 1f, "ScoreDecreaseAmountPerSecond", 50f,
                "_interrupterOccurProbability", new SerializableDictionary<BrewingDifficulty, float>(),
                "_difficultyDependentData", new SerializableDictionary<BrewingDifficulty, LadleStirPhaseData.DifficultyDependentData>());
            Rows.Set(BrewingJob.Recipe, "BrewingSteps", new[] { BrewingJob.Recipe.BrewingSteps[0],
                Rows.Make<BrewingRecipe.BrewingStep>("BrewingPhase", ladle, "GoalData", Rows.Make<LadleStirPhaseGoalData>("GoalDirection", goal, "StirCount", 1u)) });
            // The picks, then the ladle moved one way (the key held) until the phase ends; the result confirmed.
            Assert.True(BrewingJob.Brew(1, false, new StringReader("wait 3\npick 0\nwait 2\npick 1\nwait 3\nhold leftArrow\nwait 4\nrelease leftArrow\nwait 4\nenter\nwait 3\n"), TextWriter.Null));
        }

        [Fact]
        public void StirringTheLadleTheGoalsWayFillsThePhaseAndTheOtherWayRunsTheScoreDown()
        {
            BrewingJob.Setup();
            // The left arrow matches the clockwise goal, filling the phase after a second.
            StirTheLadle(LadleStirPhaseGoalData.LadleDirection.ClockWise);
            Assert.Equal(new[] { "success HealPotionRecipe score 100 x1" }, BrewingJob.Events);
            // A fresh Setup and fresh listeners for the second brew.
            BrewingJob.Setup();
            var events = PotEvents();
            // Four seconds the wrong way at 50 points a second exceed the 100-point score, so the
            // brew fails.
            StirTheLadle(LadleStirPhaseGoalData.LadleDirection.CounterClockWise);
            Assert.Equal(new[] { "failure" }, events);
            Assert.Empty(BrewingJob.Events);
        }

        [Fact]
        public void OnlyLearntRecipesWithEnoughIngredientsAreBrewedAndImportantOnesNeedNoLearning()
        {
            // One herb only, and the recipe not learnt.
            BrewingJob.Setup(herbs: 1, learnt: false);
            // Not learnt, so the recipe cannot be brewed even once.
            Assert.False(Brewer.CanBrewing(BrewingJob.Recipe, 1));
            // A copy whose name carries "#Important" is brewed without having been learnt.
            var important = Object.Instantiate(BrewingJob.Recipe);
            important.name = "Secret#Important";
            // Two asked for with one herb held: refused, and the inventory is untouched.
            Assert.False(Brewer.Brew(important, 2));
            Assert.Equal((1, 4, 0), (Count(BrewingJob.Herb), Count(BrewingJob.Mushroom), Count(BrewingJob.HealPotion)));
            // One brew uses the one herb and one of the four mushrooms.
            Assert.True(Brewer.Brew(important, 1));
            Assert.Equal((0, 3, 1), (Count(BrewingJob.Herb), Count(BrewingJob.Mushroom), Count(BrewingJob.HealPotion)));
        }

        [Fact]
        public void AFailureSparesRecipesWithoutPenaltyAndImportantIngredients()
        {
            BrewingJob.Setup();
            // The rate of 1 makes every ingredient fail: one herb and one mushroom are lost, two
            // items returned.
            Assert.Equal(2, Brewer.BrewFail(BrewingJob.Recipe, 1, 1f).Length);
            Assert.Equal((3, 3), (Count(BrewingJob.Herb), Count(BrewingJob.Mushroom)));
            // Naming the mushroom "#Important" keeps it from being lost on failure.
            BrewingJob.Mushroom.name = "Mushroom#Important";
            // Two brews' worth of failure takes two herbs (3 to 1) and no mushroom.
            Assert.Single(Brewer.BrewFail(BrewingJob.Recipe, 2, 1f));
            Assert.Equal((1, 3), (Count(BrewingJob.Herb), Count(BrewingJob.Mushroom)));
            // With the recipe's failure penalty off nothing is lost.
            Rows.Set(BrewingJob.Recipe, "HasFailurePenalty", false);
            Assert.Empty(Brewer.BrewFail(BrewingJob.Recipe, 1, 1f));
            Assert.Equal(1, Count(BrewingJob.Herb));
        }

        [Fact]
        public void BonusScoreNeedsRankThreeAndCandyBonusNeedsRankTwo()
        {
            BrewingJob.Setup();
            // At the starting rank the bonus is refused and the score left at 90.
            int score = 90;
            Assert.False(BrewingBonusHandler.TryAddBonusScore(BrewingJob.Recipe, ref score));
            Assert.Equal(90, score);
            // The bonus potion needs a score of at least 50: 50 passes, 49 does not.
            Assert.True(BrewingBonusHandler.CanGrantBonusPotion(BrewingJob.Recipe, 50));
            Assert.False(BrewingBonusHandler.CanGrantBonusPotion(BrewingJob.Recipe, 49));
            // 600, 3 and 5 on the recipe's three tasks raise its rank enough for the bonus score.
            BrewingJob.ScoreTask.AddScore(600);
            Encyclopedia.GetTaskData(BrewingJob.Recipe.ID).Tasks[1].AddScore(3);
            BrewingJob.PerfectTask.AddScore(5);
            Assert.True(BrewingBonusHandler.TryAddBonusScore(BrewingJob.Recipe, ref score));
            // The bonus lifts 90 to 100.
            Assert.Equal(100, score);
            // A Candy category item as the output of a copy named with the recipe's ID, so it
            // shares the recipe's encyclopedia page.
            var candy = ItemDefinition.Create("Lollipop", InventorySystemManager.GetItemCategory("Candy"));
            var candyRecipe = Object.Instantiate(BrewingJob.Recipe);
            candyRecipe.name = BrewingJob.Recipe.ID;
            candyRecipe.SetOutputItem(candy);
            // With candy output the bonus potion is granted even at a score of 0.
            Assert.True(BrewingBonusHandler.CanGrantBonusPotion(candyRecipe, 0));
        }
    
        [Fact]
        public void FireInterruptersComeOneAtATimeHeaviestFirstAndEachUndoesItsEffectAtItsEnd()
        {
            BrewingJob.Setup();
            var fire = (FireControlPhaseData)BrewingJob.Recipe.BrewingSteps[1].BrewingPhase;
            // Checks every 0.1 s and a drain of only 1 point a second keep the phase alive through
            // the four seconds sampled.
            Rows.Set(fire, "InterrupterCheckCycle", 0.1f);
            Rows.Set(fire, "ScoreDecreaseAmountPerSecond", 1f);
            // Heated pot and smoke each last 1 s.
            Rows.Set(fire, "HeatedPot_Duration", 1f);
            Rows.Set(fire, "Smoke_Duration", 1f);
            Rows.Set(fire, "_interrupterOccurProbability", new SerializableDictionary<BrewingDifficulty, float> { [BrewingDifficulty.Level1] = 1f });
            // Heated pot weighted 100 and smoke 1; the number shuffle gets no weight here.
            Rows.Set(fire, "_difficultyDependentData", new SerializableDictionary<BrewingDifficulty, FireControlPhaseData.DifficultyDependentData> {
                [BrewingDifficulty.Level1] = Rows.Make<FireControlPhaseData.DifficultyDependentData>("HeatedPot_InterrupterWeight", 100f, "Smoke_InterrupterWeight", 1f) });
            Assert.False(BrewingJob.Brew(1, false, new StringReader("wait 3\npick 0\nwait 2\npick 1\nwait 3\nhold space\nrelease space\n"), TextWriter.Null));
            // The pot's private smoke particle system, read to see whether smoke is playing.
            var smoke = (ParticleSystem)Setup.Get(BrewingJob.Pot, "_fireControl_Interrupter_SmokeParticle");
            var states = new List<string>();
            // Each pass samples halfway through one second and then waits out the rest, giving one
            // sample per interrupter period.
            for (int i = 0; i < 4; i++)
            {
                BrewingJob.Feed(new StringReader("wait 0.5\n"), TextWriter.Null);
                var cursor = BrewingJob.Pot.FireControl_CursorUIView.color;
                // A cursor whose green channel is under 0.75 counts as heated; a white cursor
                // means no heat effect.
                states.Add($"{(cursor.g < 0.75f ? "heated" : cursor == Color.white ? "cursor white" : "cursor cooling")}, smoke {(smoke.isPlaying ? "on" : "off")}, " +
                    string.Join("", BrewingJob.Pot.FireControl_SectionNumberValues));
                BrewingJob.Feed(new StringReader("wait 0.5\n"), TextWriter.Null);
            }
            // The heated pot (weight 100) first, then the smoke (weight 1), then the number shuffle, whose weight of 0 only puts it last.
            Assert.Equal(new[] { "heated, smoke off, 123", "cursor white, smoke on, 123", "cursor white, smoke off, 123", "cursor white, smoke off, 231" }, states);
            // At 100 points a second the score soon runs out, so the next feed ends the flow.
            Rows.Set(fire, "ScoreDecreaseAmountPerSecond", 100f);
            Assert.True(BrewingJob.Feed(new StringReader("wait 4\nenter\nwait 3\n"), TextWriter.Null));
            // The shuffle from the fourth period is undone once the phase ends.
            Assert.Equal(new[] { 1, 2, 3 }, BrewingJob.Pot.FireControl_SectionNumberValues);
        }
    
        [Fact]
        public void AHardenedPotStopsTheLadleUntilTheMashKeyIsHitEnoughTimes()
        {
            BrewingJob.Setup();
            var events = PotEvents();
            // The pot's mashing gauge: one key, a point a hit, no failure (the interrupter starts it empty).
            var mash = GameInputManager.PlayerInput.actions.FindActionMap("UI.NewBrewing").AddAction("Mash", binding: "<Keyboard>/x");
            var gauge = new GameObject("ButtonMashing");
            // Created inactive, so it can be seen that the interrupter is what turns the gauge on.
            gauge.SetActive(false);
            var controller = gauge.AddComponent<ButtonMashingController>();
            Rows.Set(controller, "_inputActionReferences", new[] { InputActionReference.Create(mash) });
            var value = gauge.AddComponent<ButtonMashingValueController>();
            Rows.Set(value, "_buttonMashingController", controller);
            // Each hit adds 1, and failure events are off, so the gauge cannot fail.
            value.PlusValue = 1;
            value.UseFailureEvent = false;
            // Wires the gauge into the pot's private ladle fields.
            Rows.Set(BrewingJob.Pot, "Ladle_ButtonMashing", controller);
            Rows.Set(BrewingJob.Pot, "Ladle_ButtonMashingValue", value);
            // A cooldown of 100 s allows only one interrupter during the test; three hits end the
            // hardening.
            var ladle = Rows.Asset<LadleStirPhaseData>("Ladle", "TimeToSuccess", 1f, "ScoreDecreaseAmountPerSecond", 1f, "InterrupterCheckCycle", 0.1f, "InterrupterCooldown", 100f,
                "ButtonMashing_HitCount", 3,
                "_interrupterOccurProbability", new SerializableDictionary<BrewingDifficulty, float> { [BrewingDifficulty.Level1] = 1f },
                "_difficultyDependentData", new SerializableDictionary<BrewingDifficulty, LadleStirPhaseData.DifficultyDependentData> {
                    [BrewingDifficulty.Level1] = Rows.Make<LadleStirPhaseData.DifficultyDependentData>("ButtonMashing_InterrupterWeight", 100f) });
            Rows.Set(BrewingJob.Recipe, "BrewingSteps", new[] { BrewingJob.Recipe.BrewingSteps[0],
                Rows.Make<BrewingRecipe.BrewingStep>("BrewingPhase", ladle, "GoalData", Rows.Make<LadleStirPhaseGoalData>("GoalDirection", LadleStirPhaseGoalData.LadleDirection.ClockWise, "StirCount", 1u)) });
            // Four seconds of stirring the goal's way (a second fills the phase) while the pot is hardened.
            Assert.False(BrewingJob.Brew(1, false, new StringReader("wait 3\npick 0\nwait 2\npick 1\nwait 3\nhold leftArrow\nwait 4\n"), TextWriter.Null));
            // Gauge shown, empty, with its maximum equal to the hit count of 3.
            Assert.Equal((true, 0f, 3f), (gauge.activeSelf, value.CurrentValue, value.MaxValue));
            // Two presses give 2 of 3; the pot is still hardened.
            Assert.False(BrewingJob.Feed(new StringReader("x\nx\nwait 2\n"), TextWriter.Null));
            Assert.Equal(2f, value.CurrentValue);
            // The third hit ends the hardening and hides the gauge; the stir then fills the phase
            // and the brew completes.
            Assert.True(BrewingJob.Feed(new StringReader("x\nwait 2\nrelease leftArrow\nwait 4\nenter\nwait 3\n"), TextWriter.Null));
            Assert.False(gauge.activeSelf);
            Assert.Equal(new[] { "success HealPotion" }, events);
            // Neither game time nor input is left paused.
            Assert.False(PauseController.IsGameTimePaused || PauseController.IsInputPaused);
        }
    
        [Fact]
        public void WhileBubblesRiseTheLadleMustRestStirringCostsScoreAndRestartsTheRestGauge()
        {
            BrewingJob.Setup();
            var events = PotEvents();
            // Drain of 10 points a second; the bubbles last until the ladle has rested 1 s.
            var ladle = Rows.Asset<LadleStirPhaseData>("Ladle", "TimeToSuccess", 1f, "ScoreDecreaseAmountPerSecond", 10f, "InterrupterCheckCycle", 0.1f, "InterrupterCooldown", 100f,
                "StopStirring_Duration", 1f, "StopStirring_KeepStopStateDuration", 1f,
                "_interrupterOccurProbability", new SerializableDictionary<BrewingDifficulty, float> { [BrewingDifficulty.Level1] = 1f },
                "_difficultyDependentData", new SerializableDictionary<BrewingDifficulty, LadleStirPhaseData.DifficultyDependentData> {
                    [BrewingDifficulty.Level1] = Rows.Make<LadleStirPhaseData.DifficultyDependentData>("StopStirring_InterrupterWeight", 100f) });
            Rows.Set(BrewingJob.Recipe, "BrewingSteps", new[] { BrewingJob.Recipe.BrewingSteps[0],
                Rows.Make<BrewingRecipe.BrewingStep>("BrewingPhase", ladle, "GoalData", Rows.Make<LadleStirPhaseGoalData>("GoalDirection", LadleStirPhaseGoalData.LadleDirection.ClockWise, "StirCount", 1u)) });
            // The rest gauge and stop icon, kept to follow the bubble interrupter.
            var gauge = BrewingJob.Pot.Ladle_StopStirringGaugeUIView;
            var icon = BrewingJob.Pot.Ladle_StopStirringIcon;
            // The pot's life view amount, read as the current score.
            float Score() => BrewingJob.Pot.LifeUIView.Amount;
            // A second of stirring the goal's way (which alone would fill the phase) while the bubbles rise: it fills nothing and costs score.
            Assert.False(BrewingJob.Brew(1, false, new StringReader("wait 3\npick 0\nwait 2\npick 1\nwait 3\nhold leftArrow\nwait 1\n"), TextWriter.Null));
            // Rest gauge shown and empty, stop icon shown.
            Assert.Equal((true, 0f, true), (gauge.gameObject.activeSelf, gauge.PrimaryAmount, icon.activeSelf));
            var score = Score();
            // Under 1, so stirring during the bubbles cost score.
            Assert.True(score < 1f);
            Assert.False(BrewingJob.Feed(new StringReader("release leftArrow\nwait 0.5\n"), TextWriter.Null));
            // Half a second of rest fills more than 0.3 of the gauge and hides the icon.
            Assert.True(gauge.PrimaryAmount > 0.3f && !icon.activeSelf);
            // Stirring again empties the rest gauge.
            Assert.False(BrewingJob.Feed(new StringReader("hold leftArrow\nwait 0.2\n"), TextWriter.Null));
            Assert.Equal((0f, true), (gauge.PrimaryAmount, icon.activeSelf));
            // Stirring again lowered the score further.
            Assert.True(Score() < score);
            // A full rest ends the bubbles; then the stirring fills the phase.
            Assert.False(BrewingJob.Feed(new StringReader("release leftArrow\nwait 2\n"), TextWriter.Null));
            // Two seconds of rest fill the gauge and end the bubbles, hiding the gauge.
            Assert.False(gauge.gameObject.activeSelf);
            // Three seconds of stirring now fill the phase and the brew succeeds.
            Assert.True(BrewingJob.Feed(new StringReader("hold leftArrow\nwait 3\nrelease leftArrow\nwait 4\nenter\nwait 3\n"), TextWriter.Null));
            Assert.Equal(new[] { "success HealPotion" }, events);
        }
    
        [Fact]
        public void AWhirlpoolTurnsTheLadleByItselfWhileItLastsWithTheWaterMirroredToItsWay()
        {
            BrewingJob.Setup();
            var events = PotEvents();
            // TimeToSuccess of 10 keeps the one-second whirlpool from filling the phase on its
            // own.
            var ladle = Rows.Asset<LadleStirPhaseData>("Ladle", "TimeToSuccess", 10f, "ScoreDecreaseAmountPerSecond", 1f, "InterrupterCheckCycle", 0.1f, "InterrupterCooldown", 100f,
                "Whirlpool_Duration", 1f,
                "_interrupterOccurProbability", new SerializableDictionary<BrewingDifficulty, float> { [BrewingDifficulty.Level1] = 1f },
                "_difficultyDependentData", new SerializableDictionary<BrewingDifficulty, LadleStirPhaseData.DifficultyDependentData> {
                    [BrewingDifficulty.Level1] = Rows.Make<LadleStirPhaseData.DifficultyDependentData>("Whirlpool_InterrupterWeight", 100f) });
            Rows.Set(BrewingJob.Recipe, "BrewingSteps", new[] { BrewingJob.Recipe.BrewingSteps[0],
                Rows.Make<BrewingRecipe.BrewingStep>("BrewingPhase", ladle, "GoalData", Rows.Make<LadleStirPhaseGoalData>("GoalDirection", LadleStirPhaseGoalData.LadleDirection.ClockWise, "StirCount", 1u)) });
            // The pot's private water sprite, whose horizontal flip shows the water mirrored.
            var water = (SpriteRenderer)Setup.Get(BrewingJob.Pot, "_waterSpriteRenderer");
            // A touch of stirring starts the phase (and the whirlpool); then the ladle is let go for four seconds.
            Assert.False(BrewingJob.Brew(1, false, new StringReader("wait 3\npick 0\nwait 2\npick 1\nwait 3\nhold leftArrow\nrelease leftArrow\n"), TextWriter.Null));
            var turns = new List<(float direction, bool mirrored)>();
            // Samples the animator's ladle direction and the water flip every frame over 240
            // frames.
            for (int frame = 0; frame < 240; frame++)
            {
                PlayerLoopRunner.RunFrames(1);
                turns.Add((BrewingJob.Pot.Animator.GetFloat("LadleDirection"), water.flipX));
            }
            // This whirlpool turns the ladle the other way (counter-clockwise, the water mirrored) at half speed, then lets it rest.
            Assert.Contains(turns, t => t.direction < -0.45f && t.mirrored);
            // No frame turns clearly counter-clockwise without the mirrored water.
            Assert.DoesNotContain(turns, t => t.direction < -0.1f && !t.mirrored);
            // By the last frame the ladle is still and the water unmirrored.
            Assert.True(System.Math.Abs(turns[^1].direction) < 0.01f && !turns[^1].mirrored);
            // TimeToSuccess lowered to 1 so the final three-second stir fills the phase.
            Rows.Set(ladle, "TimeToSuccess", 1f);
            Assert.True(BrewingJob.Feed(new StringReader("hold leftArrow\nwait 3\nrelease leftArrow\nwait 4\nenter\nwait 3\n"), TextWriter.Null));
            Assert.Equal(new[] { "success HealPotion" }, events);
        }
    }
}
