/*
 * Runs puzzle-part jobs and checks their reports. These cover ice sliding, bubble rides, mana
 * flames, hooked objects and raft boarding. A report line gives a step label, then after a colon
 * the events logged during the step, then a snapshot of positions, pause and input flags. Two
 * direct tests drive the flame spawner by hand and check one timing case.
 */
using System.IO;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class PuzzlePartsTests
    {
        /// <summary>
        /// Fails unless the job returns 0. The optional input is given to the job as its key
        /// presses.
        /// </summary>
        static string Run(string job, string input = "")
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(input), output));
            return output.ToString();
        }

        [Fact]
        public void OnTheIceThePlayerAndAThrownBallSlideUntilAWallAndThePuzzlePauseHoldsOnlyWhileSheSlides()
        {
            // The input "s\n" is the key press the report logs as "key s".
            var text = Run("icyroad", "s\n");
            // While the player slides, the puzzle pause is on and input and release are off. All
            // three come back once she stops at x 9.1 after 2.5 s.
            Assert.Contains("onto the ice holding right, 0.5 s: Ellie slips; Ellie at 2.5,0.0, ball at 0.0,-1.0; paused True, release allowed False, input on False", text);
            Assert.Contains("2.5 s: Ellie stops; Ellie at 9.1,0.0, ball at 0.0,-1.0; paused False, release allowed True, input on True", text);
            Assert.Contains("key s, 1 s: Ellie slips; Ellie at 9.1,-5.0", text);
            Assert.Contains("off the ice: Ellie stops; Ellie at 9.1,-5.0, ball at 0.0,-1.0; paused False, release allowed True, input on True", text);
            // A thrown ball slides on its own: the player stays at the origin while the ball goes
            // on to x 9.3.
            Assert.Contains("Ellie throws it right, 4 s: ball slips, ball stops; Ellie at 0.0,0.0, ball at 9.3,0.0;", text);
            Assert.Contains("she takes the crate and slides down the ice: Ellie slips;", text);
            // Falling asleep ends the slide: the slide mover is removed and the crate grabbed
            // earlier is released.
            Assert.Contains("she falls asleep (fade-out): Ellie stops; Ellie at 0.0,-2.6, ball at 9.3,0.0; paused False, release allowed True, input on True; carrying False, slide mover gone; grabbed Crate, released Crate", text);
        }
    

        [Fact]
        public void ABubbleFromALitCircleCarriesThePlayerToTheOtherOrThroughTheSpecialCirclesGate()
        {
            var text = Run("bubbleride");
            Assert.Contains("flames in both circles, Ellie on the west one: ; Ellie at 0.0,0.0, bubbles 0.0,0.0, paused False", text);
            // During the ride the player moves with the bubble and the game is paused. At 6 s she
            // is put down at (10, 0) and the bubble is gone.
            Assert.Contains("she steps into the bubble, 1 s: ; Ellie at 4.3,2.6, bubbles 4.4,2.6, paused True", text);
            Assert.Contains("6 s: ; Ellie at 10.0,0.0, bubbles none, paused False", text);
            Assert.Contains("she steps off, 5 s: ; Ellie at 0.0,0.0, bubbles none, paused False", text);
            // The special circle's bubble takes her to another scene and leaves the pause on.
            Assert.Contains("on the shrine's special circle, into its bubble, 8 s: ; Ellie at 3.0,3.0, bubbles none, paused True, scene StarSeaCaveShrineTop", text);
            // The last ride ends with the pause still on, so the shared pause state is reset
            // before later tests run.
            PauseController.Reset();
        }
    

        [Fact]
        public void ASpawnedManaFlameFadesInIsTakenDimsInDarknessSilencesAWitchSignAndIsReplacedWhenUsed()
        {
            var text = Run("flameprops").Replace("\r", "");
            // The flame can be taken only once its light is at full strength: at 0.25 s it is at
            // 0.8 and not takeable, at 0.75 s it is at 1.0 and takeable.
            Assert.Contains("at start: spawner prop True, no flame\nthe spawn clip's event, 0.25 s: spawner prop True, flame under FlameSpawner, light 0.8 r 4/1, takeable False\n" +
                "0.75 s: spawner prop True, flame under FlameSpawner, light 1.0 r 4/1, takeable True\n", text);
            Assert.Contains("Ellie takes it: spawner prop False,", text);
            Assert.Contains("its light reaches the witch sign: sign interaction False\nand leaves it: sign interaction True", text);
            // In darkness the light's radii shrink from 4/1 to 1.5/0.5 and the flame cannot be
            // taken. They return to 4/1 when the darkness goes.
            Assert.Contains("darkness on the flame: spawner prop False, flame under ManaFlame(Clone) (Grabbed), light 1.0 r 1.5/0.5, takeable False", text);
            Assert.Contains("darkness gone: spawner prop False, flame under ManaFlame(Clone) (Grabbed), light 1.0 r 4/1, takeable True", text);
            Assert.Contains("a bottle dropped in the lake: floating True\nthe flame used up: spawner prop True, no flame", text);
        }

        [Fact]
        public void AFlameHiddenWhileItsLightFadesInCanBeTakenWhenShownAgain()
        {
            FlamePropsJob.Start();
            // Sends the spawn clip's event by name instead of playing the clip.
            UnityEngine.GameObject.Find("FlameSpawner").SendMessage("AnimationEvent_Spawn");
            UnityEngine.PlayerLoopRunner.RunSeconds(0.25f);
            var flame = UnityEngine.Object.FindObjectOfType<ManaFlameController>().gameObject;
            // Hides and shows the flame 0.25 s in, before its light has finished fading in. A
            // second later its handle must be active so that it can be taken.
            flame.SetActive(false);
            flame.SetActive(true);
            UnityEngine.PlayerLoopRunner.RunSeconds(1);
            Assert.True(flame.transform.Find("Handle").gameObject.activeSelf);
        }
    

        [Fact]
        public void AHookedLanternAndACarriedCrateAreRestoredOnReentryAndTheBoxHandsOnItsItems()
        {
            var text = Run("hangobjects");
            Assert.Contains("the lantern dropped on the hook, Ellie takes the crate: hook taken; lantern hung; carrying Crate, lantern under HookEnd, hung True", text);
            // Re-entering restores the hooked lantern and the carried crate as they were, and the
            // box sends nothing yet.
            Assert.Contains("re-entered: box sends ; hook taken; lantern hung; carrying Crate, lantern under HookEnd, hung True", text);
            Assert.Contains("she lifts the lantern off: hook free; carrying Lantern, lantern under Lantern (Grabbed), hung False, its holder free of the hook", text);
            Assert.Contains("3 acorns sent to the box, the box closes: box sends 3 Acorn", text);
            Assert.Contains("the prop's graph toggles its hang point: shown False, was True", text);
        }
    

        [Fact]
        public void BoardingARaftSetsThePlayerOnItsLandingPointAndItsGraphSeesHerThereUntilTheExitTask()
        {
            var text = Run("platformarea");
            // Boarding puts the player on the landing point (5, 1) facing up, stops her swimming
            // and makes the raft passable. The exit task reverses both flags and leaves her where
            // she is.
            Assert.Contains("swimming by, the raft's graph asks: Idle; Ellie at 0.0,0.0 facing (0, 0), swimming True, raft passable False", text);
            Assert.Contains("Ellie boards the raft: EnterArea; Ellie at 5.0,1.0 facing (0, 1), swimming False, raft passable True", text);
            Assert.Contains("the graph asks: Area; Ellie at 5.0,1.0", text);
            Assert.Contains("its ExitPlatformArea task: ExitArea; Ellie at 5.0,1.0 facing (0, 1), swimming True, raft passable False", text);
        }
    }
}
