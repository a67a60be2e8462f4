/*
 * Runs the stamina, scene-events and GEF jobs and matches fragments of their reports. One test
 * drives the stamina gauge directly through StaminaGaugeJob and frames of PlayerLoopRunner. GEF
 * expectations name each task by its wrapped method and parameter types. They expect Success with
 * the values the task wrote, or Failure when the call throws.
 */
using System.IO;
using TalviNex.Player;
using UnityEngine;
using Xunit;

namespace TalviNex.Tests
{
    public class StaminaSceneEventsAndGefTasksTests
    {
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString();
        }

        /// <summary>
        /// Fill is stamina over the maximum, so 90/150 gives 0.6. While invincible, spending leaves
        /// 90 and the frame shows LockFrame. Exhaustion dims the fill to alpha 0.71 until it
        /// blinks. Raising the maximum to 200 lengthens the frame from 32 to 42.
        /// </summary>
        [Fact]
        public void StaminaGaugeSizesDrainsBlinksLocksAndFades()
        {
            var text = Run("stamina");
            Assert.Contains("start: frame 32 (), fill 1 (Normal, alpha 1), shown 0", text);
            Assert.Contains("spent 60: frame 32 (), fill 0.6 (Normal, alpha 1), shown 1, stamina 90/150", text);
            Assert.Contains("faded: frame 32 (), fill 0.6 (Normal, alpha 1), shown 0", text);
            Assert.Contains("invincible, spent 30: frame 32 (LockFrame), fill 0.6 (Normal, alpha 1), shown 1, stamina 90/150", text);
            Assert.Contains("invincible, faded: frame 32 (LockFrame), fill 0.6 (Normal, alpha 1), shown 0", text);
            Assert.Contains("spent all: frame 32 (NormalFrame), fill 0 (Exhausted, alpha 0.71), shown 1, stamina 0/150 exhausted", text);
            Assert.Contains("blinking: frame 32 (NormalFrame), fill 0 (Exhausted, alpha 1), shown 1", text);
            Assert.Contains("recovered: frame 32 (NormalFrame), fill 1 (Normal, alpha 1), shown 0, stamina 150/150", text);
            Assert.Contains("max 200: frame 42", text);
        }
    
        /// <summary>
        /// Without force, spending 200 fails and the gauge stays hidden, while spending 50 succeeds
        /// and shows it a frame later. A maximum of 0 hides the gauge within one frame and leaves
        /// the frame height at 32.
        /// </summary>
        [Fact]
        public void StaminaGaugeHidesAtOnceWhenTheMaximumDropsToZeroAndSpendingNeedsEnoughWithoutForce()
        {
            StaminaGaugeJob.Setup();
            PlayerLoopRunner.RunFrames(2);
            Assert.False(StaminaGaugeJob.Stamina.Consume(200f, false));
            Assert.Equal(0f, StaminaGaugeJob.Group.alpha);
            Assert.True(StaminaGaugeJob.Stamina.Consume(50f, false));
            PlayerLoopRunner.RunFrames(1);
            Assert.Equal(1f, StaminaGaugeJob.Group.alpha);
            StaminaGaugeJob.Stamina.MaxValue = 0f;
            PlayerLoopRunner.RunFrames(1);
            Assert.Equal(0f, StaminaGaugeJob.Group.alpha);
            Assert.Equal(32f, StaminaGaugeJob.Frame.rectTransform.sizeDelta.y);
        }

        /// <summary>
        /// The fade started at 3.0 s is fully covered at 4.0 s. It is still covered when uncovering
        /// starts at 4.5 s and clear at 5.0 s, and it ends at 5.5 s.
        /// </summary>
        [Fact]
        public void SceneEventHelpersChimeGateFadeCycleColoursAndFollowParticles()
        {
            var text = Run("scene-events");
            Assert.Contains("bell chimes: 2", text);
            Assert.Contains("after moving to Forest: arrived True, player at (2.00, 3.00, 0.00)", text);
            // An untagged cat entering first does not keep the witch out of the one-at-a-time gate.
            Assert.Contains("gate: enter Witch, exit Witch", text);
            Assert.Contains("fade from 3.0s: start 3.0s cover 0, dark 4.0s cover 1, uncovering 4.5s cover 1, clear 5.0s cover 0, end 5.5s cover 0", text);
            Assert.Contains("rainbow: RGBA(1.000, 0.000, 0.000, 1.000) RGBA(0.500, 1.000, 0.000, 1.000) RGBA(0.000, 1.000, 1.000, 1.000)", text);
            Assert.Contains("glows on 2 sparks: (11.00, 0.00, 0.00) (10.00, 2.00, 0.00)", text);
            Assert.Contains("glows on 1 spark: (13.00, 3.00, 0.00) hidden", text);
        }

        /// <summary>
        /// CeilToInt turns 2.1 into 3. The leaf's alpha is 0.55 half a second into the tween and
        /// 0.00 after the kill, which reports one tween killed. The DOFade call is expected to
        /// fail. Carriage returns are dropped so the "\n" in the two-line check matches.
        /// </summary>
        [Fact]
        public void GefUnityTasksWriteTheirResultsAndFailOnAnException()
        {
            var text = Run("gef-unity");
            Assert.Contains("UnityEngine_Mathf_Max_float_float: Success, max = 3.5", text);
            Assert.Contains("UnityEngine_Mathf_CeilToInt_float: Success, f = 2.1, ceil = 3", text);
            Assert.Contains("string_Concat_string_string_string: Success, name = Talvi-Nex", text);
            Assert.Contains("UnityEngine_Vector3_Distance_Vector3_Vector3: Success, distance = 5", text);
            Assert.Contains("UnityEngine_Transform_Find_string: Success, found = Hand", text);
            Assert.Contains("scene: Forest, tree: True", text);
            Assert.Contains("leaf alpha after 0.5s: 0.55", text);
            Assert.Contains("DG_Tweening_DOTween_Kill_System_Object_bool: Success, target = Leaf (UnityEngine.SpriteRenderer), killed = 1\nleaf alpha after the kill: 0.00", text.Replace("\r", ""));
            Assert.Contains("DOFade_SpriteRenderer_float_float: Failure", text);
        }

        /// <summary>
        /// The Lua task returns 42 and Gold reads 40. The sent message and event are both heard
        /// before the notifier task reports Success.
        /// </summary>
        [Fact]
        public void GefMessageTasksRunLuaAndSendMessagesAndEvents()
        {
            var text = Run("gef-messages");
            Assert.Contains("PixelCrushers_DialogueSystem_Lua_Run_string: Success, result = 42", text);
            Assert.Contains("Lua Gold: 40", text);
            Assert.Contains("heard: DoorOpened by Anna", text);
            Assert.Contains("bell: rung\nTalviNex_EventNotifier_Notify_string: Success", text.Replace("\r", ""));
        }

        /// <summary>
        /// Giving 25 apples leaves 20 in the bag and drops the other 5 at the player. The elapsed
        /// time between the two dates is 27.5 hours. The second GetStatusEffectHandler call must
        /// fail.
        /// </summary>
        [Fact]
        public void GefGameplayTasksCallTheGameAndFailOnAnException()
        {
            var text = Run("gef-gameplay");
            Assert.Contains("TalviNex_Fatigue_RecoverFatiguePercent_float_bool: Success, fatigue 30/60", text);
            Assert.Contains("TalviNex_Fatigue_RecoverMaxFatiguePercent_float_bool: Success, fatigue 20/85", text);
            Assert.Contains("GetElapsedHour_GameDateTime_GameDateTime: Success, hours = 27.5", text);
            Assert.Contains("GetSpotOfInputIndex_int: Success, spot = Spot2", text);
            Assert.Contains("GetStatusEffectHandler_GameObject: Success, handler = Effects", text);
            Assert.Contains("GetStatusEffectHandler_GameObject: Failure", text);
            Assert.Contains("GiveItem 25 Apple: Success, Apple 20", text);
            Assert.Contains("dropped: 5 Apple at the player: True", text);
        }
    }
}
