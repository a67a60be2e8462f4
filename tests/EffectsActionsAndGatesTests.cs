/*
 * Checks visual effects, the buffer viewer, status effects, gates, fishing spots, triggers, level
 * and story actions, the store and catalogues, pathfinding rescans and spline scatter. Most tests
 * run a named job and compare the text it prints. The rest call a job's Setup, change objects,
 * step PlayerLoopRunner by frames or seconds, and read state back through the job's helpers.
 * Expected strings are exact, so a change in number format, ordering or wording in a job's output
 * fails them.
 */
using System.IO;
using System.Linq;
using TalviNex.EntityEnvironmentVFX.ShaderController.Entity;
using TalviNex.Player;
using UnityEngine;
using Xunit;

namespace TalviNex.Tests
{
    /// <summary>
    /// Tests that call a job's Setup instead of Run depend on that Setup to build the scene they
    /// inspect. Nothing in this class tears that scene down between facts.
    /// </summary>
    public class EffectsActionsAndGatesTests
    {
        /// <summary>
        /// Runs the job with an empty argument array and empty standard input, capturing output in
        /// a StringWriter. The text is returned unaltered, so any carriage returns the job writes
        /// stay in it.
        /// </summary>
        static string Run(string job)
        {
            var output = new StringWriter();
            // A nonzero return code fails the test here, before any output is compared.
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString();
        }

        /// <summary>
        /// At 1920x1080 each buffer's texture and the global size match the screen. After the
        /// 800x450 screen change, WaterDepth reads 1600x900 rather than 800x450, so the buffer size
        /// is not a plain copy of the screen size. FogVolume must not appear among the buffers,
        /// even though a mist fog volume is reported further down.
        /// </summary>
        [Fact]
        public void EffectBuffersFollowTheScreenWithinTheirBoundsAndBlocksCarryEachControllersValues()
        {
            var text = Run("vfx");
            Assert.Contains("buffers: WaterDepth Camera layer mask 256 size 1.8 1920x1080 (global 1920x1080); TallGrass Camera layer mask 512 size 1.8 1920x1080 (global 1920x1080)\n", text);
            Assert.DoesNotContain("FogVolume", text);
            Assert.Contains("body: _WorldCenter (3.00, 2.50, 0.00, 0.00), _OffsetHeight 0, _BodyRadius 0.75, _ApplyWaterDepthVertex 1, bounds extents (0.00, 3.00, 0.00)\n", text);
            Assert.Contains("pond: _Depth 1.2, _Amount 0.999, _BlendMode 3\n", text);
            Assert.Contains("camera moved: previous-frame quad at (-1.00, 0.00, 500.00), _MainTex 1920x1080, _SubtractValue (0.50, 0.50, 0.50, 0.50)\n", text);
            // After the dive the body's _OffsetHeight is -20, while the hat keeps 1. The next test
            // shows the hat is driven by an EntityVFXOverrider, whose block holds a value of its
            // own.
            Assert.Contains("dived: body _WorldCenter (4.00, 2.50, 0.00, 0.00), _OffsetHeight -20; hat _OffsetHeight 1\n", text);
            Assert.Contains("screen 800x450: WaterDepth Camera layer mask 256 size 1.8 1600x900 (global 1600x900)", text);
            Assert.Contains("zone Lagoon: water surface colour RGBA(0.000, 0.500, 1.000, 1.000)", text);
            Assert.Contains("mist (fog volume): _Height 0.8, _Density 0.3", text);
        }

        /// <summary>
        /// The whole expected block must appear in this order. The alpha of 0.3 set by command
        /// reads 0.75 again after the 640x360 screen change, while the WaterDepth target survives
        /// it. Asking for Lava leaves the target on WaterDepth. Hide empties the target name but
        /// keeps the alpha and the 1280x720 texture.
        /// </summary>
        [Fact]
        public void BufferViewerCommandsShowFadeAndHideABufferAndKeepItAcrossAReload()
        {
            var text = Run("vfxbuffer");
            Assert.Contains("> vfxbuffer-show WaterDepth: shown True, target 'WaterDepth', alpha 0.75, texture 1920x1080\n" +
                "> vfxbuffer-alpha 0.3: shown True, target 'WaterDepth', alpha 0.3, texture 1920x1080\n" +
                "  screen 640x360: shown True, target 'WaterDepth', alpha 0.75, texture 1280x720\n" +
                "> vfxbuffer-show Lava: shown True, target 'WaterDepth', alpha 0.75, texture 1280x720\n" +
                "> vfxbuffer-show TallGrass: shown True, target 'TallGrass', alpha 0.75, texture 1280x720\n" +
                "> vfxbuffer-hide: shown False, target '', alpha 0.75, texture 1280x720\n", text);
        }

        [Fact]
        public void AnOverriderTurnedOffHandsItsRendererBackToTheEntitysValues()
        {
            VfxJob.Setup();
            // Two frames let the controllers write their blocks once before anything changes.
            PlayerLoopRunner.RunFrames(2);
            VfxJob.Ellie.OffsetHeight = -5;
            // The entity value changes and the overrider is disabled in the same frame. That way
            // the single frame that follows must hand the hat the current -5, not an older value.
            VfxJob.Hat.GetComponent<EntityVFXOverrider>().enabled = false;
            PlayerLoopRunner.RunFrames(1);
            Assert.Equal("_OffsetHeight -5", VfxJob.Block(VfxJob.Hat, "_OffsetHeight"));
            Assert.Equal("_OffsetHeight -5", VfxJob.Block(VfxJob.Body, "_OffsetHeight"));
        }

        /// <summary>
        /// Cold adds nothing. Warmth gives 20 s of MoveSpeed, and that restricts potions, so the
        /// sleep potion is refused while the haste potion stays allowed. A 2 s stun added on top is
        /// removed by the next Warmth, which leaves the haste at 20 s instead of adding more.
        /// Shortening haste to 2 s and waiting 3 s clears it and lifts the restriction. Releasing
        /// everything empties the list.
        /// </summary>
        [Fact]
        public void WarmthReleasesAStunOrGivesHasteAndHasteRestrictsPotionsWhileItLasts()
        {
            Assert.Equal(new[] {
                "event Cold: effects [], potions restricted False: haste potion True, sleep potion True",
                "event Warmth: effects [MoveSpeed 20s], potions restricted True: haste potion True, sleep potion False",
                "stunned: effects [MoveSpeed 20s, Stun 2s], potions restricted True: haste potion True, sleep potion False",
                "event Warmth: effects [MoveSpeed 20s], potions restricted True: haste potion True, sleep potion False",
                "haste shortened: effects [MoveSpeed 2s], potions restricted True: haste potion True, sleep potion False",
                "3 s later: effects [], potions restricted False: haste potion True, sleep potion True",
                "haste and stun: effects [MoveSpeed 20s, Stun 2s], potions restricted True: haste potion True, sleep potion False",
                "all released: effects [], potions restricted False: haste potion True, sleep potion True" }, Run("effectactions").TrimEnd().Split('\n'));
        }

        /// <summary>
        /// While the sequence runs, the player is still in Village, hidden, with input and game
        /// time paused. Once it ends the gate has moved the player to Forest at (8, 2, 0), shown
        /// and unpaused.
        /// </summary>
        [Fact]
        public void AGateSequenceHidesThePlayerAndPausesUntilItEndsThenTheGateCarriesThePlayerOn()
        {
            Assert.Equal(new[] {
                "entering Village_Forest: sequence running True, in Village, player shown False, input paused True, game time paused True",
                "after the sequence: in Forest, player shown True, input paused False, game time paused False, at (8.00, 2.00, 0.00)" },
                Run("gatesequence").TrimEnd().Split('\n'));
        }

        /// <summary>
        /// The gate's GameObject is deactivated straight after Pass, before any frame runs. The
        /// sequence's effects must still be undone: the player is shown and unpaused but stays in
        /// Village. The static RunningSequencer, which the test treats as a lock, must be back to
        /// null.
        /// </summary>
        [Fact]
        public void AGateSequenceCutShortByDisablingTheGateShowsThePlayerLiftsThePauseAndFreesTheLock()
        {
            GatesJob.Setup(sequenced: true);
            var gate = Object.FindObjectOfType<MonoGate>();
            gate.Pass(GatesJob.Player);
            gate.gameObject.SetActive(false);
            Assert.Equal("in Village, player shown True, input paused False, game time paused False; lock held False",
                $"{GatesJob.State()}; lock held {GateSequencer.RunningSequencer != null}");
        }

        /// <summary>
        /// Over the first 80 s, Spot2 and then Spot1 are each lit for 5.6 to 6 s with a long gap
        /// between. At 85 s, fishing at Spot2 holds the cycle still for 20 s, and a catch there
        /// turns it off. A lit spot also comes back when the pond is left and a new one is loaded.
        /// </summary>
        [Fact]
        public void AttractionSpotsTakeTurnsPauseWhileFishingAreUsedUpByACatchAndAreSavedWithThePond()
        {
            Assert.Equal(new[] {
                "lit over 80 s: 19.5s Spot2; 25.1s none; 52.7s Spot1; 58.7s none",
                "85.0s fishing at Spot2",
                "20 s fishing: no change",
                "caught there: 105.5s none",
                "121.6s pond left with Spot1 lit, new pond loaded: Spot1" }, Run("fishingspots").TrimEnd().Split('\n'));
        }

        [Fact]
        public void ALoneAttractionSpotStaysLitForItsWholeTimeEachCycle()
        {
            // With seed 11 and one spot, Watch reports each change as a time followed by the lit
            // spot or none. Here that is 19.5 s to 25.1 s and 52.7 s to 58.7 s within the first 60
            // s.
            FishingSpotsJob.Setup(11, spots: 1);
            Assert.Equal(new[] { "19.5s Spot1", "25.1s none", "52.7s Spot1", "58.7s none" }, FishingSpotsJob.Watch(60));
        }

        [Fact]
        public void TheFirstAttractionSpotWaitsAtLeastTheMinimumInterval()
        {
            // For seeds 1 to 12 the first change must fall between 10 and 30.1 s. The time is
            // parsed from the text before the first 's' with the invariant culture, so a locale
            // with decimal commas can't break it. An empty result from Watch throws on the index
            // and fails the test.
            for (int seed = 1; seed <= 12; seed++)
            {
                FishingSpotsJob.Setup(seed);
                var first = FishingSpotsJob.Watch(31)[0];
                Assert.InRange(float.Parse(first.Substring(0, first.IndexOf('s')), System.Globalization.CultureInfo.InvariantCulture), 10f, 30.1f);
            }
        }

        /// <summary>
        /// Only Ellie under the trees fades the first two canopy layers to 0.3 and raises her
        /// sorting order to 5; the cat changes neither. Zone audio changes when the lamp is placed,
        /// not at 18:00 and not with the chair. Nothing is selected during the cutscene, and
        /// ContinueButton is selected after it. The three bell events report Ring_Bell from Ellie.
        /// </summary>
        [Fact]
        public void TriggersFadeTheCanopyForThePlayerOnlyAndTicksPropsCutscenesAndAnimationEventsRunTheirCallables()
        {
            Assert.Equal(new[] {
                "cat under the trees: canopy alpha 1/1/1, Ellie order 0, cat order 0",
                "Ellie under the trees: canopy alpha 0.3/0.3/1, Ellie order 5, cat order 0",
                "Ellie out again: canopy alpha 1/1/1, Ellie order 0, cat order 0",
                "clock at 18:00: zone audio Evening",
                "chair placed: zone audio Evening",
                "lamp placed: zone audio Cozy",
                "cutscene playing: selected none",
                "cutscene ended: selected ContinueButton",
                "bell animation event x3 (named after the first, Ellie away for the third): Ring_Bell from Ellie" }, Run("triggers").TrimEnd().Split('\n'));
        }

        [Fact]
        public void ACollisionCheckRemovedWhileThePlayerIsInsideStillRunsItsExitCallables()
        {
            TriggersJob.Setup();
            TriggersJob.Walk(TriggersJob.Ellie, 0);
            Assert.Equal("canopy alpha 0.3/0.3/1, Ellie order 5, cat order 0", TriggersJob.State());
            // Object.Destroy takes effect at the end of the frame, which is why a second of play
            // follows before the state is read. The restored alpha 1 and order 0 show the exit
            // callables ran on removal, without Ellie walking out.
            Object.Destroy(Object.FindObjectOfType<OnCollisionCheck>().gameObject);
            PlayerLoopRunner.RunSeconds(1);
            Assert.Equal("canopy alpha 1/1/1, Ellie order 0, cat order 0", TriggersJob.State());
        }

        /// <summary>
        /// Lines are matched whole after splitting on '\n'. The door pauses input and leaves only
        /// Pause enabled. Force resume unpauses but still shows only Pause, and leaving the level
        /// restores Action. Continuing loads the hour of the last save, 10, not the hour the game
        /// was left at.
        /// </summary>
        [Fact]
        public void DoorChainCarriesEllieIntoTheLevelWhoseEventsBlockAndUnblockInputAndContinueLoadsTheLastSaveAndANewGameStartsOnTheTrain()
        {
            var lines = Run("levelactions").Split('\n');
            Assert.Contains("through the door: scenes WitchHouse+WitchHouse_Attic, Ellie at (2.00, 3.00, 0.00), input paused True, enabled actions [Pause]", lines);
            Assert.Contains("broom for the cinematic: 1 in WitchHouse at (2.00, 3.00, 0.00)", lines);
            Assert.Contains("force resume: scenes WitchHouse+WitchHouse_Attic, Ellie at (2.00, 3.00, 0.00), input paused False, enabled actions [Pause]", lines);
            Assert.Contains("back out: scenes Village, Ellie at (-4.00, 0.00, 0.00), input paused False, enabled actions [Action,Pause]", lines);
            Assert.Contains("continue from the last save (made at 10:00, left at 20:00): clock at hour 10", lines);
            // The new-game line is checked only up to the hour, because the minutes depend on how
            // far the clock has run. Single throws if no line, or more than one, starts with "new
            // game:".
            Assert.StartsWith("new game: scenes Gameplay+Storyline+Tutorial+Train0+Train0_Background+Cinematic_Train, Ellie (Train0) at (-64.51, -118.20, 0.00), clock 1000/1/1 08:",
                lines.Single(l => l.StartsWith("new game:")));
            // Trim drops any trailing carriage return or spaces the split leaves on the line.
            Assert.EndsWith("input paused False", lines.Single(l => l.StartsWith("new game:")).Trim());
        }

        /// <summary>
        /// Only lines containing ": Anna out" are compared. Starting the festival greets, uses one
        /// of Anna's two talks and records 1.5 festival hours. Because the watch acts only on
        /// changes, nothing repeats 2 s later, and the festival's end only brings Anna back in. A
        /// level-up fails on 4 points and succeeds after a gift.
        /// </summary>
        [Fact]
        public void AFestivalVariableWatchActsOnChangesOnlyAndFriendshipLevelsNeedTheirPoints()
        {
            const string greeted = "greeted True (last conversation 'Festival Greeting')";
            Assert.Equal(new[] {
                "before the festival (build 4.29.0.0): Anna out False, greeted False (last conversation ''), Anna level 0 talks left 2, Bob level 0, festival hours 0",
                $"festival started: Anna out True, {greeted}, Anna level 0 talks left 1, Bob level 0, festival hours 1.5",
                $"2 s later: Anna out True, {greeted}, Anna level 0 talks left 1, Bob level 0, festival hours 1.5",
                $"festival over: Anna out False, {greeted}, Anna level 0 talks left 1, Bob level 0, festival hours 1.5",
                $"level up on 4 points: Anna out False, {greeted}, Anna level 0 talks left 1, Bob level 0, festival hours 1.5",
                $"gift, then level up: Anna out False, {greeted}, Anna level 1 talks left 1, Bob level 0, festival hours 1.5" },
                Run("storyactions").Split('\n').Where(l => l.Contains(": Anna out")).ToArray());
        }

        /// <summary>
        /// Buying 4 herbs and 1 gem leaves Herb x1. Refreshing a missing actor changes nothing, and
        /// Anna's catalogue restocks to Herb x5 and Gem x1 only when the restock condition is true.
        /// After 3 of the 5 herbs are bought, Anna holds 2 herbs and 1 gem, so the Lua count is 3.
        /// RefreshCatalogStock brings the herbs back to 5, for a count of 6.
        /// </summary>
        [Fact]
        public void StoreRefreshActionsRestockOnlyWhenTheMerchantsConditionHolds()
        {
            Assert.Equal(new[] {
                "buy 4 Herb at 10: done, buy 1 Gem at 160: done -> stock Herb x1",
                "refresh Bram's catalogue (no such actor): stock Herb x1",
                "refresh Anna's catalogue, restock condition false: stock Herb x1",
                "refresh Anna's catalogue, restock condition true: stock Herb x5, Gem x1",
                "buy 5 Herb at 10: done -> stock Gem x1",
                "refresh the whole store: stock Gem x1, Herb x5",
                "buy 3 Herb at 10: done: Lua GetAllItemCountByMerchant(Anna) 3",
                "Lua RefreshCatalogStock(Anna, Goods): stock Gem x1, Herb x5, count 6" }, Run("storeactions").TrimEnd().Split('\n'));
        }

        /// <summary>
        /// A plain GateUser named Cart must reach Forest at (8, 2) within 240 frames. Yet the gate
        /// stays locked with zero uses, and the static last exit name is unchanged.
        /// </summary>
        [Fact]
        public void AGateCarriesAnotherTravellerWithoutCountingAUseOrMovingTheEscapeExit()
        {
            GatesJob.Setup();
            var exitBefore = MonoGate.LastPassedGateExitName;
            var cart = new GameObject("Cart", typeof(GateUser));
            // DontDestroyOnLoad keeps the cart alive when the gate unloads its scene, so it can be
            // found in Forest afterwards.
            Object.DontDestroyOnLoad(cart);
            Object.FindObjectOfType<MonoGate>().Pass(cart);
            PlayerLoopRunner.RunFrames(240);
            Assert.Equal("Forest", cart.scene.name);
            Assert.Equal(new Vector3(8, 2), cart.transform.position);
            Assert.False(GateUsageDataHandler.IsUnlocked("VillageForest"));
            Assert.Equal(0, GateUsageDataHandler.GetUseCount("VillageForest_A"));
            Assert.Equal(exitBefore, MonoGate.LastPassedGateExitName);
        }

        [Fact]
        public void ALevelsPlayerOnlyEventsIgnoreOtherTravellers()
        {
            // A bare cat sent through the door still arrives at (2, 3). After ForceResume in the
            // level-actions run, Ellie still had only Pause enabled, so seeing Action and Pause
            // here shows the cat never triggered the input block.
            LevelActionsJob.Setup();
            var cat = new GameObject("Cat");
            Object.DontDestroyOnLoad(cat);
            GameplayIngredients.Callable.Call(LevelActionsJob.Door, cat);
            PlayerLoopRunner.RunSeconds(4);
            PauseController.ForceResume();
            Assert.Equal(new Vector3(2, 3), cat.transform.position);
            Assert.EndsWith("enabled actions [Action,Pause]", LevelActionsJob.State());
        }

        [Fact]
        public void TheFirstPoolSelectorWhoseConditionHoldsChoosesThePoolOtherwiseTheZonesOwn()
        {
            FishingJob.Setup();
            TalviNex.Time.TimeManager.SetCurrentHourAndMinute(12, 0);
            PixelCrushers.DialogueSystem.DialogueLua.SetVariable("Storm", false);
            // Each pool holds one fish at a fixed probability of 1, so every cast from that pool
            // yields that fish.
            FishPoolAsset Pool(string name, FishDataAsset fish) => Rows.Asset<FishPoolAsset>(name, "_fishDataPool", new object[] { Rows.Make<FishPoolElement>("_fishData", fish, "_useFixedProbability", true, "_fixedProbability", 1f) });
            var go = new GameObject("Lake", typeof(BoxCollider2D));
            // The zone's GameObject is inactive while its components and fields are set. Unity
            // defers Awake on inactive objects, so the components start with the values Rows.Set
            // wrote once it is activated.
            go.SetActive(false);
            var storm = new GameObject("Storm");
            storm.transform.SetParent(go.transform);
            // The Storm child is a selector whose Lua condition reads a Dialogue System variable.
            // When the condition holds, its Junk pool replaces the zone's default Carps pool.
            Rows.Set(storm.AddComponent<FishPoolSelector_LuaCondition>(), "_luaCondition", "Variable[\"Storm\"] == true");
            Rows.Set(storm.GetComponent<FishPoolSelector_LuaCondition>(), "_pool", Pool("Junk", FishingJob.Boot_));
            var lake = go.AddComponent<FishingZone>();
            Rows.Set(lake, "_defaultFishPool", Pool("Carps", FishingJob.Carp));
            go.SetActive(true);
            // Four casts are joined by commas. A result that isn't a Fish prints none, so a failed
            // cast shows in the string instead of throwing.
            string Casts() => string.Join(",", Enumerable.Range(0, 4).Select(_ => lake.GetRandomFish(Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo.None)is Fish f ? ((FishDataAsset)f.Data).name : "none"));
            Assert.Equal("Carp,Carp,Carp,Carp", Casts());
            PixelCrushers.DialogueSystem.DialogueLua.SetVariable("Storm", true);
            Assert.Equal("OldBoot,OldBoot,OldBoot,OldBoot", Casts());
        }

        /// <summary>
        /// Output before the line starting with "three" is skipped. At 0.3 s only "Bag is full" is
        /// shown. Four seconds after clearing, the same single message is listed, and the other two
        /// queued messages never appear.
        /// </summary>
        [Fact]
        public void ClearingAllNotificationsDropsTheQueuedMessages()
        {
            Assert.Equal(new[] { "three sent, 0.3 s: shown [Bag is full]", "all cleared, 4 s later: shown [Bag is full]" },
                Run("clearnotifications").TrimEnd().Split('\n').SkipWhile(l => !l.StartsWith("three")).ToArray());
        }

        [Fact]
        public void AnEntitysTimeOfDayGradientFollowsItsPresetTypeAndIsTurnedOffWithoutAPreset()
        {
            VfxJob.Setup();
            var preset = Rows.Asset<TalviNex.EntityEnvironmentVFX.Data.GameTimeGradientPreset>("Forest", "DayTimeTexture", new Texture2D(4, 1), "NightTimeTexture", new Texture2D(8, 1));
            VfxJob.Ellie.LightingGameTimeGradientPreset = preset;
            VfxJob.Ellie.UseLightingGameTimeGradientPreset = true;
            // Each read runs one frame first so the controller has written the block. The texture
            // widths tell the presets apart: the day texture is 4x1 and the night texture 8x1.
            string Gradient() { PlayerLoopRunner.RunFrames(1); return VfxJob.Block(VfxJob.Body, "_LightingGameTimeGradientTex", "_UseLightingGameTimeGradientTex"); }
            Assert.Equal("_LightingGameTimeGradientTex 4x1, _UseLightingGameTimeGradientTex 1", Gradient());
            VfxJob.Ellie.LightingGameTimeGradientType = TalviNex.EntityEnvironmentVFX.Data.GameTimeGradientType.NightTime;
            Assert.Equal("_LightingGameTimeGradientTex 8x1, _UseLightingGameTimeGradientTex 1", Gradient());
            VfxJob.Ellie.LightingGameTimeGradientPreset = null;
            // With the preset cleared, only the use flag is checked; it must drop to 0.
            Assert.EndsWith("_UseLightingGameTimeGradientTex 0", Gradient());
        }

        /// <summary>
        /// The obstacle bounds are matched as a substring, including the newline before the scan
        /// count. Nothing is scanned until a pathfinder exists and two frames pass. A list naming
        /// Lake, which has no graph, logs an ArgumentNullException and scans nothing, not even
        /// Village. An empty list, a missing list and no active pathfinder each log their own
        /// error.
        /// </summary>
        [Fact]
        public void AScanRescansTheListedLevelsGraphsOnceAPathfinderIsActiveAndRefusesBadLists()
        {
            var text = Run("astarscan");
            Assert.Contains("obstacles started: bounds (4.00, 2.00, 2.50) size (2.00, 1.00, 5.00), walkable False; bounds (1.50, 1.00, 2.50) size (3.00, 2.00, 5.00), walkable False, outline of 4\nafter a scan: 2 updates again", text);
            Assert.Equal(new[] {
                "no pathfinder yet: scanned []",
                "pathfinder made, two frames later: scanned [Forest, Village]",
                "Cave: scanned [Cave]",
                "Lake (no graph), Village: scanned [], logged [Exception: System.ArgumentNullException: Value cannot be null.]",
                "empty list: scanned [], logged [Error: [Astar 스캔 액션] 에러 : Astar 그래프를 재스캔할 게임레벨 이름을 하나 이상 입력하십시오. (AstarGraphScanAction)]",
                "no list: scanned [], logged [Error: [Astar 스캔 액션] 에러 : Astar 그래프를 재스캔할 게임레벨 이름 리스트를 생성하십시오. (AstarGraphScanAction)]",
                "no pathfinder at all: scanned [], logged [Error: [Astar 스캔 액션] 에러 : Active 된 AstarPath가 없습니다. (AstarGraphScanAction)]" },
                text.Split('\n').Where(l => l.Contains(": scanned")).ToArray());
        }

        [Fact]
        public void ALevelWithTwoGraphsOfItsNameHasOnlyTheFirstRescanned()
        {
            AstarScanJob.Setup();
            var pathfinder = AstarScanJob.Pathfinder();
            // Renaming the third graph gives two graphs named Forest. Only graphs[1], the first of
            // them, may be reported as scanned.
            pathfinder.graphs[2].name = "Forest";
            var seen = new System.Collections.Generic.List<Pathfinding.NavGraph>();
            Pathfinding.OnGraphDelegate watch = seen.Add;
            AstarPath.OnGraphPostScan += watch;
            // The handler records every graph that finishes scanning. It is removed in finally so
            // a throwing scan can't leave it attached to the static event for later tests.
            try { GameplayIngredients.Callable.Call(AstarScanJob.Scan("Forest")); }
            finally { AstarPath.OnGraphPostScan -= watch; }
            Assert.Equal(new[] { pathfinder.graphs[1] }, seen);
        }

        /// <summary>
        /// Creating catalogues for a missing actor does nothing. For Anna it turns selling on with
        /// a three-item weekly collection, and destroying removes both. With no categories Anna
        /// buys anything; with herbs only she buys just herbs; valuables admits all three items.
        /// </summary>
        [Fact]
        public void CatalogueActionsCreateAndDestroyAnnasDynamicCataloguesAndTheSaleConstraintLimitsWhatSheBuys()
        {
            Assert.Equal(new[] {
                "before: sells False, no weekly collection",
                "create Bram's catalogues (no such actor): sells False, no weekly collection",
                "create Anna's catalogues: sells True, weekly [Gem x2, Herb x4, Shell x3], listed [Herb, Gem, Shell]",
                "destroy Anna's catalogues: sells False, no weekly collection",
                "Anna buys anything",
                "herbs only: Anna buys Herb True, Gem False, Shell False",
                "valuables: Anna buys Herb True, Gem True, Shell True",
                "no categories: Anna buys anything" }, Run("catalogactions").TrimEnd().Split('\n').SkipWhile(l => !l.StartsWith("before")).ToArray());
        }

        [Fact]
        public void ADynamicCatalogueIsCreatedOnlyWhileItsConditionHoldsButDestroyedRegardless()
        {
            CatalogActionsJob.Setup();
            var open = RandomStockJob.Weekly.GetComponentInChildren<MerchantCatalogCondition>();
            // The condition is read only when Create runs. False creates nothing; true creates the
            // catalogue, and setting it false afterwards leaves it in place. Destroy removes the
            // catalogue even while the condition is false.
            Rows.Set(open, "_luaCondition", "false");
            GameplayIngredients.Callable.Call(CatalogActionsJob.Create);
            Assert.Equal("sells False, no weekly collection", RandomStockJob.Stock());
            Rows.Set(open, "_luaCondition", "true");
            GameplayIngredients.Callable.Call(CatalogActionsJob.Create);
            Rows.Set(open, "_luaCondition", "false");
            Assert.StartsWith("sells True", RandomStockJob.Stock());
            GameplayIngredients.Callable.Call(CatalogActionsJob.Destroy);
            Assert.Equal("sells False, no weekly collection", RandomStockJob.Stock());
        }

        /// <summary>
        /// Only lines containing "gate to" are compared. With nothing picked, the gate uses its
        /// first exit, Forest. Once a graph picks Cave by key the gate leads there, and a later
        /// graph with no key keeps Cave rather than going back to Forest.
        /// </summary>
        [Fact]
        public void AGateWithSeveralExitsLeadsToTheFirstUntilAGraphPicksAnotherByItsKey()
        {
            Assert.Equal(new[] {
                "first exit: gate to Forest: now in Forest at (8.00, 2.00, 0.00)",
                "graph picks Cave: gate to Cave: now in Cave at (-5.00, 1.00, 0.00)",
                "Cave, then a graph with no key: gate to Cave: now in Cave at (-5.00, 1.00, 0.00)" },
                Run("multiexitgate").Split('\n').Where(l => l.Contains("gate to")).ToArray());
        }

        /// <summary>
        /// A portal whose graph picks Starry finds its 4x1 background texture; with Lava it reports
        /// not found and a 2x1 texture. Moving the hole and the fog moves their _WorldCenter
        /// values. A plain sprite reports _LocalBoundMinMax as 0.
        /// </summary>
        [Fact]
        public void EnvironmentEffectsDriveTheirOwnRenderersBlocks()
        {
            var text = Run("envvfx");
            Assert.Contains("portal, graph picks Starry: found True, _BackgroundTexture 4x1,", text);
            Assert.Contains("portal, graph picks Lava: found False, _BackgroundTexture 2x1,", text);
            Assert.Contains("lamp: _LightingAmount 0.6, _LightingUseMultiply 1, _LightingGameTimeGradientTex 8x1, _UseLightingGameTimeGradientTex 1, _LightingNoiseScaleAndSpeed (1.00, 1.00, 0.10, 0.10)\n", text);
            Assert.Contains("star whale: _BaseColor RGBA(0.000, 0.000, 0.200, 1.000), _ColorA RGBA(0.500, 0.000, 1.000, 1.000), _NoiseScale 2, _SpeedA 0.5\n", text);
            Assert.Contains("wall tilemap mode Individual, hole: _WorldCenter (0.00, 0.00, 0.00, 0.00), _HalfSize (1.50, 2.00, 0.00, 0.00), _MaxAlpha 0.4, _UseCustomMask 0\n", text);
            Assert.Contains("moved: hole _WorldCenter (4.00, 1.00, 0.00, 0.00); fog _WorldCenter (-2.00, 6.00, 0.00, 0.00)\n", text);
            Assert.Contains("flipped leaf: _LocalBoundMinMax (1.50, -0.50, -0.50, 2.50); plain sprite: _LocalBoundMinMax 0\n", text);
        }

        /// <summary>
        /// Indices come six per gap between neighbouring rows of one spline. The 2.5-long stream
        /// has 9 rows, so 8 gaps give 48. The 1-long branch adds 4 rows and 3 gaps, giving 66.
        /// Shortening the stream to 5 rows gives 4 + 3 gaps, or 42. With a single knot there is
        /// nothing to scatter over, so the shape turns off with no indices.
        /// </summary>
        [Fact]
        public void ParticlesAreScatteredOverAStripAlongEachSplineRebuiltWhenASplineChanges()
        {
            Assert.Equal(new[] {
                "stream 2.5 long: shape on, Mesh Edge, 48 indices, row spreads [0 0.38 0.71 0.92 1 0.92 0.71 0.38 0]",
                "branch 1 long from the stream's middle knot added: shape on, Mesh Edge, 66 indices, row spreads [0 0.38 0.71 0.92 1 0.92 0.71 0.38 0 1 0.91 0.87 0]",
                "stream shortened to 1.25: shape on, Mesh Edge, 42 indices, row spreads [0 0.71 1 0.71 0 0 0.87 0.87 0]",
                "stream down to one knot: shape off, 0 indices, row spreads []" },
                Run("splinescatter").TrimEnd().Split('\n').SkipWhile(l => !l.StartsWith("stream 2.5")).ToArray());
        }

        /// <summary>
        /// The cat in the flowers leaves the ripples unchanged, while Ellie switches them from
        /// common to flowers and back. A teleport stops her trail for one frame and leaves the glow
        /// playing.
        /// </summary>
        [Fact]
        public void FlowersOnTheWaterChangeOnlyThePlayersRipplesAndATeleportRestartsHerTrail()
        {
            var lines = Run("watersurface").TrimEnd().Split('\n').Where(l => l.Contains(": common")).ToArray();
            Assert.Equal(new[] {
                "on the water: common True, flowers False, trail playing True, glow playing True",
                "cat in the flowers: common True, flowers False, trail playing True, glow playing True",
                "Ellie in the flowers: common False, flowers True, trail playing True, glow playing True",
                "Ellie out of them: common True, flowers False, trail playing True, glow playing True",
                "teleported: common True, flowers False, trail playing False, glow playing True",
                "a frame later: common True, flowers False, trail playing True, glow playing True" }, lines);
        }

        [Fact]
        public void ATallGrassBuffersTypeIsKeptWithinTheEightGrassTypes()
        {
            VfxJob.Setup();
            var grass = new GameObject("Grass").AddComponent<SpriteRenderer>();
            var buffer = grass.gameObject.AddComponent<TalviNex.EntityEnvironmentVFX.ShaderController.Buffer.TallGrassBuffer>();
            // Type 9 reads back as 7 and -2 as 0, so types are clamped into 0 to 7 while Height
            // passes through. A frame after each change lets the buffer write its block.
            buffer.Type = 9;
            buffer.Height = 0.8f;
            PlayerLoopRunner.RunFrames(1);
            Assert.Equal("_Type 7, _Height 0.8", VfxJob.Block(grass, "_Type", "_Height"));
            buffer.Type = -2;
            PlayerLoopRunner.RunFrames(1);
            Assert.Equal("_Type 0, _Height 0.8", VfxJob.Block(grass, "_Type", "_Height"));
        }
    }
}
