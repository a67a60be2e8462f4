/*
 * Runs the game's status effects, clock, terrain footsteps and features, tools, cat toy,
 * achievements, quill sketching, info hub, brewing pages and crafting catalogue as xUnit facts.
 * Most facts hand a job name to Run, which captures the job's text report, and then look for
 * expected lines in it. The others drive job helpers such as TerrainJob, QuillJob, BrewingPageJob
 * and StatusEffectsJob directly and inspect the resulting components. Several facts set members by
 * name through Player.Rows.Set before checking behaviour. Each fact gets its own data folder from
 * the constructor, because xUnit builds a new class instance for every fact.
 */
using System.IO;
using System.Reflection;
using TalviNex.Player;
using TalviNex.Terrain;
using UnityEngine;
using Xunit;

namespace TalviNex.Tests
{
    public class BrewingPagesTerrainAndQuillTests
    {
        /// <summary>
        /// The variable is process-wide, so each instance replaces it with a new GUID folder under
        /// the temp path. The "N" format gives 32 hex digits with no hyphens, so the folder name is
        /// a single path segment.
        /// </summary>
        public BrewingPagesTerrainAndQuillTests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

        /// <summary>
        /// Calls the job with no arguments and empty input. It requires a zero result, so a failing
        /// job stops the fact before any text is compared.
        /// </summary>
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString();
        }

        [Fact]
        public void StatusEffectsModifyFatigueStaminaAndSpeedRunOutAndLoadBack()
        {
            // Traces one timeline. Durations fall from 60 to 57 and from 30 to 27 over 3 s, and
            // the 2 s Stun is gone by then. MoveSpeed shows -1s at every stage. After loading, the
            // values match the ones after 3 s: fatigue for 10 is 5, stamina for 10 is 7, max 120,
            // speed x1.5.
            var text = Run("statuseffects");
            Assert.Contains("applied: effects [ReduceFatigueUsage(Food Cookie, 60s), StaminaFood(Potion, 30s), MoveSpeed(Potion, -1s), Stun(Event, 2s)]; " +
                "fatigue spent for 10: 5, stamina spent for 10: 7, extra stamina max 120, move speed x1.5", text);
            Assert.Contains("after 3 s: effects [ReduceFatigueUsage(Food Cookie, 57s), StaminaFood(Potion, 27s), MoveSpeed(Potion, -1s)];", text);
            // After release every modifier is back at its base: 10 for 10, max 100, speed x1.
            Assert.Contains("released: effects []; fatigue spent for 10: 10, stamina spent for 10: 10, extra stamina max 100, move speed x1", text);
            Assert.Contains("loaded: effects [ReduceFatigueUsage(Food Cookie, 57s), StaminaFood(Potion, 27s), MoveSpeed(Potion, -1s)]; " +
                "fatigue spent for 10: 5, stamina spent for 10: 7, extra stamina max 120, move speed x1.5", text);
        }

        [Fact]
        public void ClockRunsThroughLetterTimesAndTheQuillCooldownIsSavedAgainstIt()
        {
            // The report shows the date, the time and the day phase in brackets. Three seconds
            // move the clock from 03:58:00 to 04:01:01 and the phase from Night to Dawn.
            var text = Run("clock");
            Assert.Contains("set: 1000/3/7 03:58:00 (Night)", text);
            Assert.Contains("after 3 s: 1000/3/7 04:01:01 (Dawn), 4 minute changes", text);
            Assert.Contains("Butterfly drawable again in 300 min; Beetle drawable", text);
            // The cooldown survives a save and load, and after loading it is counted against the
            // clock's time.
            Assert.Contains("loaded: Butterfly drawable again in 121", text);
            Assert.Contains("1000/3/7 09:30:00 (Day): Butterfly drawable", text);
        }

        [Fact]
        public void HerWalkClipPlaysTheFootstepAndTheSlideDustTakesTheTerrainsColour()
        {
            // Each line is one walk position. The footstep clip fires at 0.25 s at every position,
            // while the slide dust is green only at x 1 and grey at x 3 and x 6.
            Assert.Equal(new[]
            {
                "walking at x 1: step at 0.25 s [Ellie_Step_Grass], slide dust green",
                "walking at x 3: step at 0.25 s [Ellie_Step_Grass], slide dust grey",
                "walking at x 6: step at 0.25 s [Ellie_Step_Grass], slide dust grey",
            }, TerrainJob.RunSteps());
        }

        [Fact]
        public void FootstepsFollowTheTerrainUnderfootAndLocalZones()
        {
            var text = Run("terrain");
            // Speed picks the footstep variant on the same terrain type: 0.5 gives Light, 1.5
            // gives plain and 2.5 gives Heavy. With no terrain underfoot no clip plays at all.
            Assert.Contains("x 1 (Grass), speed 0.5: [Step_Grass_Light]", text);
            Assert.Contains("x 3 (Stone), speed 1.5: [Step_Stone]", text);
            Assert.Contains("x 3.5 (Stone), speed 2.5: [Step_Stone_Heavy]", text);
            Assert.Contains("x 6 (no terrain), speed 1.5: []", text);
            // While the wet meadow zone is on, it adds Step_Wet after the terrain's own step. Once
            // the zone is off only Step_Grass remains.
            Assert.Contains("wet meadow on: x 1 (Grass), speed 1.5: [Step_Grass, Step_Wet]", text);
            Assert.Contains("wet meadow off: x 1.5 (Grass), speed 1.5: [Step_Grass]", text);
            Assert.Contains("at depth z 3, off the map's layer: x 3 (Stone), speed 1.5: [Step_Stone]", text);
            // At x 1.6 the stone scan fails unless adjusting is on, so the flag decides whether
            // this near miss counts as a hit.
            Assert.Contains("scan for stone at x 1.6 (adjusting False): False", text);
            Assert.Contains("scan for stone at x 1.6 (adjusting True): True", text);
        }

        /// <summary>
        /// Records every lifecycle call in one static list. Create returns a new instance, so the
        /// fact reads the shared list rather than any one instance, and it must clear the list
        /// before counting.
        /// </summary>
        sealed class CountedFeature : ITerrainFeature
        {
            public static readonly System.Collections.Generic.List<string> Calls = new System.Collections.Generic.List<string>();
            public ITerrainFeature Create(TerrainFeatureHandler owner, TerrainData targetTerrain) => new CountedFeature();
            public void OnEnable() => Calls.Add("enable");
            public void OnDisable() => Calls.Add("disable");
            public void Update() { }
            public void OnDestroy() => Calls.Add("destroy");
        }

        [Fact]
        public void AHandlerStartingOnATerrainEnablesItsFeaturesOnce()
        {
            TerrainJob.Setup();
            // Sets the Grass terrain's Features to a single CountedFeature. This happens before
            // the handler exists, so the handler's start sees it.
            Player.Rows.Set(TerrainSettings.GetTerrain(TerrainJob.Grass.TerrainGUID), "Features", new ITerrainFeature[] { new CountedFeature() });
            CountedFeature.Calls.Clear();
            var fox = new GameObject("Fox");
            fox.transform.position = new Vector3(1, 0.2f);
            fox.AddComponent<TerrainFeatureHandler>();
            // The last call must be enable. Assert.Single with an expected value also counts the
            // entries equal to "enable" and requires exactly one, so enabling twice would fail.
            Assert.Equal("enable", CountedFeature.Calls[^1]);
            Assert.Single(CountedFeature.Calls, "enable");
        }

        [Fact]
        public void ATerrainMapFoundAtBootIsForgottenOnceItIsDisabled()
        {
            TerrainJob.Setup();
            // Initialize is static and non-public, so it is invoked through reflection to play the
            // boot scan that finds the map.
            typeof(TerrainMetadata).GetMethod("Initialize", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Assert.Equal("Grass", TerrainMetadata.GetTerrainAt(new Vector3(1, 0.2f)).Name);
            // Deactivating the map's object has to be enough for GetTerrainAt to stop returning
            // its terrain at the same point.
            TerrainJob.Map.gameObject.SetActive(false);
            Assert.Null(TerrainMetadata.GetTerrainAt(new Vector3(1, 0.2f)));
        }
    
        [Fact]
        public void ToolsCycleOverTheAvailableOnesAndTheSkinSwapsTheSpriteSheet()
        {
            var text = Run("tools");
            // While the quill is unavailable, cycling skips it and lands on CatToy.
            Assert.Contains("next (quill unavailable): CatToy;", text);
            Assert.Contains("in use, next: CatToy; events [CatToyButtonPress, CatToyUseStart]", text);
            Assert.Contains("used, next: Hand; events [CatToyButtonPress, CatToyUseStart, CatToyUseEnd, CatToyJustBeforeChange]", text);
            // The newlines show four consecutive report lines. Equipping WitchRobe swaps the body
            // sprite to the robe sheet, and unequipping restores the plain one.
            Assert.Contains("equip WitchRobe True\nbody sprite: Ellie_Robe_Idle_0\nunequip True\nbody sprite: Ellie_Idle_0", text);
        }

        [Fact]
        public void TheCatToyCallsTheNearestCatThatHeardItAndIsHeldUntilReleased()
        {
            var text = Run("cattoy");
            // Of the cats that answered the call, the nearest is named. A cat that is being played
            // with refuses a second call until it is released, and moving the toy to x 5 makes
            // Nabi the nearest.
            Assert.Contains("call cats: True, nearest that answered: Momo", text);
            Assert.Contains("start: True; [Momo got TryStartPlaying, started]", text);
            Assert.Contains("call again while played with: False", text);
            Assert.Contains("toy moved to x 5, call: True, nearest that answered: Nabi", text);
        }
    
        [Fact]
        public void LoadingASaveGrantsTheAchievementsItsProgressEarned()
        {
            // With no currency, no tools and no extra progress entries, no achievement is granted.
            Assert.Empty(AchievementsJob.LoadWith(0, 0, new Tool.Type[0]));
            // Assert.Equal on an array also checks order. 7000 passes the 5000 gold threshold, and
            // 12000 passes both the 5000 and the 10000 lunacoin thresholds. The two tuples are the
            // remaining progress arguments.
            Assert.Equal(new[] { "ACH_HAVE_GOLD_5000", "ACH_HAVE_LUNACOIN_5000", "ACH_HAVE_LUNACOIN_10000", "ACH_MAIN_QUEST_CLEAR_ESCAPE_TRAIN",
                "ACH_MAIN_QUEST_CLEAR_START_WITCHHOUSE", "ACH_MAIN_QUEST_CLEAR_GREENFOREST", "ACH_MAIN_QUEST_CLEAR_FESTIVAL_PLAZA",
                "ACH_MAIN_QUEST_CLEAR_RAINBOWFOREST", "ACH_TALK_BARTENDER" }, AchievementsJob.LoadWith(7000, 12000, new Tool.Type[0], (1400, 2), (327, 325)));
        }

        [Fact]
        public void TheAllWitchToolsAchievementWaitsUntilTheWandTheMopAndTheWateringCanAreAllAvailable()
        {
            // Wand and Mop alone are not enough. Adding WateringCan grants only this achievement
            // and nothing else.
            Assert.DoesNotContain("ACH_EQUIP_ALL_WITCHTOOL", AchievementsJob.LoadWith(0, 0, new[] { Tool.Type.Wand, Tool.Type.Mop }));
            Assert.Equal(new[] { "ACH_EQUIP_ALL_WITCHTOOL" }, AchievementsJob.LoadWith(0, 0, new[] { Tool.Type.Wand, Tool.Type.Mop, Tool.Type.WateringCan }));
        }
    
        [Fact]
        public void SketchingUnlocksTheCreatureThenCountsItUpAfterItsCooldown()
        {
            var text = Run("quill");
            // Each line starts with the game time. The first sketch unlocks the creature with no
            // note and starts a 300 minute cooldown. A later sketch after the cooldown reports
            // that the creature is already in the encyclopedia.
            Assert.Contains("09:00 Butterfly drawn in 2.0 s: unlocked True []; Butterfly drawable again in 300 min", text);
            Assert.Contains("12:00 Butterfly not drawable: Butterfly drawable again in 122 min", text);
            Assert.Contains("14:30 Butterfly drawn in 2.0 s: unlocked True [already in the encyclopedia]; Butterfly drawable again in 300 min", text);
        }

        [Fact]
        public void TheQuillCancelsWhenItsCreatureLeavesTheSearchNotWhenANearerOneIsTargeted()
        {
            QuillJob.Setup();
            var cancels = 0;
            QuillJob.Quill.OnCancelRequested += () => cancels++;
            var moth = new GameObject("Moth", typeof(BoxCollider2D)).AddComponent<Interaction.Interactable>();
            // The arguments are the target, the nearer candidate and the colliders found. The
            // target's collider is still in the array, so a nearer moth alone must not cancel.
            QuillJob.Quill.CheckOutOfBounds(QuillJob.Butterfly, moth, new Collider2D[] { moth.Collider, QuillJob.Butterfly.Collider });
            Assert.Equal(0, cancels);
            // Putting null where the butterfly's collider was means the target has left the
            // search, which raises exactly one cancel.
            QuillJob.Quill.CheckOutOfBounds(QuillJob.Butterfly, moth, new Collider2D[] { moth.Collider, null });
            Assert.Equal(1, cancels);
        }
    
        [Fact]
        public void ASavedEffectWhoseDefinitionIsGoneIsDroppedOnLoadAndTheRestComeBack()
        {
            StatusEffectsJob.Setup();
            var body = StatusEffectsJob.Player.transform.GetChild(0).gameObject;
            StatusEffectUtility.Apply(body, "MoveSpeed", StatusEffect.GiverType.Potion, null, null, null);
            StatusEffectUtility.Apply(body, "StaminaFood", StatusEffect.GiverType.Food, StatusEffectsJob.Cookie, 30f, null);
            var saver = body.GetComponent<StatusEffectSaver>();
            // Save and Load are enumerators. Draining them with MoveNext runs them to completion
            // right here, with no coroutine scheduler.
            for (var save = saver.Save(); save.MoveNext();) { }
            var handler = body.GetComponent<StatusEffectHandler>();
            handler.ReleaseAll();
            // The MoveSpeed definition is destroyed between save and load. Its saved entry is
            // therefore dropped, and StaminaFood comes back with the same cookie as its giver
            // object.
            Object.DestroyImmediate(StatusEffectDefinition.Get("MoveSpeed"));
            for (var load = saver.Load(); load.MoveNext();) { }
            Assert.Equal(new[] { "StaminaFood" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(handler.StatusEffects, e => e.DefinitionName)));
            Assert.Same(StatusEffectsJob.Cookie, handler.StatusEffects[0].ObjectOfGiver);
            // Since the dropped effect is not reapplied, the speed multiplier stays at its neutral
            // 1.
            Assert.Equal(1f, StatusEffectsJob.Player.GetComponent<MultipliedFloatGroup>().Multiplier);
        }
    
        [Fact]
        public void TheHubDotLightsForUnseenNewsAndOpeningShowsWhichPagesHaveIt()
        {
            var text = Run("hub");
            // A quest message with nothing new leaves the dot off. The input map stays on Playing
            // and both pages stay hidden.
            Assert.Contains("quest message, nothing new: hub closed at y 0, dot off, map Playing; Note hidden, Quest hidden", text);
            Assert.Contains("fish caught, quest message: hub closed at y 0, dot on,", text);
            // Opening moves the hub to y 40 and switches the input map. The dot stays on after
            // closing, while the Note page keeps its own dot marker.
            Assert.Contains("opened: hub open at y 40, dot on, map UI.ConsolidateInformation; Note shown usable dotted, Quest shown locked", text);
            Assert.Contains("closed: hub closed at y 0, dot on, map Playing; Note hidden dotted, Quest hidden", text);
        }
    
        [Fact]
        public void AnOverrideReplacesTheTerrainsFeatureOfItsTypeAndExcludingGlobalsSilencesTheRest()
        {
            TerrainJob.Setup();
            Object.DestroyImmediate(TerrainJob.Ellie.gameObject);
            var go = new GameObject("Fox");
            go.SetActive(false);
            // The object is inactive while the handler is added and its overrides are set, so the
            // overrides are already in place when SetActive(true) enables it.
            var fox = go.AddComponent<TalviNex.ContentFeatures.TerrainEffect.EntityTerrainFeatureHandler>();
            var paw = Player.Rows.Make<TalviNex.ContentFeatures.TerrainEffect.NoiseSoundEffectorFeature>("<AudioID_FootstepNeutral>k__BackingField", "Paw_Grass");
            Player.Rows.Set(fox, "TerrainFeatureOverrides", new object[] {
                Player.Rows.Make<TerrainFeatureOverrideData>("TargetTerrainGUID", TerrainJob.Grass.TerrainGUID, "Features", new ITerrainFeature[] { paw }) });
            go.SetActive(true);
            TerrainJob.Ellie = fox;
            // The override replaces only the Grass feature of its type. Stone still uses the
            // global Step_Stone.
            Assert.EndsWith("[Paw_Grass]", TerrainJob.Walk(1, 1.5f));
            Assert.EndsWith("[Step_Stone]", TerrainJob.Walk(3, 1.5f));
            Player.Rows.Set(fox, "ExcludeGlobalSettings", true);
            // ExcludeGlobalSettings takes effect only after ReloadTerrainFeatures. After that,
            // stone is silent and the override still plays on grass.
            fox.ReloadTerrainFeatures();
            Assert.EndsWith("[]", TerrainJob.Walk(3.5f, 1.5f));
            Assert.EndsWith("[Paw_Grass]", TerrainJob.Walk(1, 1.5f));
        }
    
        [Fact]
        public void TheBrewingConfirmPopupStartsTheBrewOnlyFromItsBrewButton()
        {
            var text = Run("brewingstart");
            // Each case gives the mode, the count and the failure warning. All three dim and undim
            // the page, but only the Brew button adds "brew"; Back and cancel close the popup
            // without brewing.
            Assert.Contains("auto, 3, may fail: 'Auto brew' (yellow), '3 potions', warning True; Brew: [page dimmed, page undimmed, brew], popup gone True", text);
            Assert.Contains("by hand, 1: 'Brew by hand' (white), '1 potions', warning False; Back: [page dimmed, page undimmed], popup gone True", text);
            Assert.Contains("by hand, 2: 'Brew by hand' (white), '2 potions', warning False; cancel: [page dimmed, page undimmed], popup gone True", text);
        }
    
        [Fact]
        public void TheRecipePagesListTheOpenRegionsRecipesAndTheChosenCountIsBrewedByThePot()
        {
            var text = Run("brewingpage");
            Assert.Contains("opened (green forest open, a request learnt): tabs [All, Quest, Forest] on 'All recipes': [Heal Potion, Candy Potion]", text);
            // Opening the rainbow forest adds a tab and a recipe that shows as "?", placed by list
            // order between the two known ones.
            Assert.Contains("reopened (rainbow forest open too): tabs [All, Quest, Forest, Rainbow] on 'All recipes': [Heal Potion, ?, Candy Potion]", text);
            Assert.Contains("e: tabs [All, Quest, Forest, Rainbow] on 'Requests': [Candy Potion]", text);
            Assert.Contains("submit '?': list open True, information open False", text);
            Assert.Contains("submit the heal potion: list open False, information: 'Heal Potion' x1, ingredients [4 / 1, 4 / 1], auto allowed", text);
            // Moving right five times raises the count to 5. With 4 of each ingredient the needed
            // amount is 5, so both rows are marked short.
            Assert.Contains("right x5: 'Heal Potion' x5, ingredients [4 / 5 short, 4 / 5 short]", text);
            Assert.Contains("auto brew x5: popup False", text);
            // An auto brew of 5 is refused with no popup, while 2 (within the 4 in stock) opens
            // it. Brewing 2 leaves 2 herbs and 2 mushrooms and closes the page.
            Assert.Contains("auto brew x2: popup 'Auto brew', '2 potions'", text);
            Assert.Contains("brewed: page open False; herbs 2, mushrooms 2, heal potions 2", text);
        }

        [Fact]
        public void ATutorialsImportantRecipesAreTheOnlyOnesListed()
        {
            BrewingPageJob.Setup();
            GlobalVariable.Set(5, true);
            // Once the glow recipe is marked important, the list shows only that recipe, as "?".
            TalviNex.UI.BrewingRecipeList.TutorialBrewingRecipeListUILuaController.AddImportantRecipe(BrewingPageJob.GlowRecipe.ID);
            BrewingJob.Pot.OpenBrewingRecipeSelectUI();
            // The recipe UI opens over several frames, so ten frames run before the list is read.
            PlayerLoopRunner.RunFrames(10);
            Assert.EndsWith("'All recipes': [?]", BrewingPageJob.ListShown());
        }

        [Fact]
        public void AOneOffRecipeIsListedUnderRequestsAndAllWhileUsesRemainAndCapsTheCountAtThem()
        {
            BrewingPageJob.Setup();
            // With 2 uses left, choosing a count of 3 is capped at 2.
            BrewingPageJob.AddOneOffRecipe(uses: 2);
            BrewingJob.Pot.OpenBrewingRecipeSelectUI();
            PlayerLoopRunner.RunFrames(10);
            Assert.EndsWith("'All recipes': [Heal Potion, Candy Potion]", BrewingPageJob.ListShown());
            Assert.EndsWith("'Requests': [Candy Potion]", BrewingPageJob.Tab(1));
            Assert.StartsWith("'Candy Potion' x2,", BrewingPageJob.Choose(0, 3));
        }

        [Fact]
        public void AutoBrewingIsOfferedFromTheFirstTaskTierOnly()
        {
            BrewingPageJob.Setup();
            GlobalVariable.Set(1, 99);
            var page = BrewingPageJob.OpenHealPotion();
            // With this global variable at 99 the information page reports that auto brewing is
            // not allowed. The selected button is then the manual one.
            Assert.EndsWith("auto not allowed", BrewingPageJob.InfoShown());
            Assert.Equal(Player.Setup.Get(page, "_manualCraftButtonView"), UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<UnityEngine.UI.Button>());
        }

        [Fact]
        public void TheAutoBrewingFailureWarningFollowsThePotsDurability()
        {
            BrewingPageJob.Setup();
            TalviNex.NewBrewing.PotData.BrewingPotDataHandler.SetCurrentDurability(BrewingJob.PotID, TalviNex.NewBrewing.PotData.BrewingPotDataHandler.MaxDurability);
            var page = BrewingPageJob.OpenHealPotion();
            // Confirm reports whether the failure warning shows. At full durability there is none;
            // the popup is destroyed so that the next Confirm opens a new one at durability 0.
            Assert.False(BrewingPageJob.Confirm(page, true));
            Object.Destroy(Object.FindObjectOfType<BrewingStartPopup>().gameObject);
            TalviNex.NewBrewing.PotData.BrewingPotDataHandler.SetCurrentDurability(BrewingJob.PotID, 0);
            Assert.True(BrewingPageJob.Confirm(page, true));
        }

        [Fact]
        public void TheCraftingCatalogueListsTheRecipesCraftabilityAndOpensTheIngredientPageOnceCraftingIsOpen()
        {
            var text = Run("craftingcatalog");
            // An empty bag still lists the Chair with eleven blank slots, so the page shows twelve
            // slots.
            Assert.Contains("opened with an empty bag: Chair + 11 blank;", text);
            Assert.Contains("submit while furniture crafting is locked: open 'GridCatalogUI'", text);
            Assert.Contains("cancel: open '', [exit], game time paused False", text);
            Assert.Contains("reopened with wood 5 and 80 money: Chair craftable + 11 blank", text);
            Assert.Contains("submit the chair: open 'NewDelivery', ingredient rows: 5/3, 80/50", text);
        }

        [Fact]
        public void TheCatalogueListsOnlyTheSelectedSubCategorysRecipes()
        {
            CraftingCatalogJob.Setup();
            TalviNex.Core.CollectiblesCraftingSystem.CollectiblesCraftingSystemManager.TryRegisterRecipe(
                new Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo(Opsive.UltimateInventorySystem.Core.InventorySystemManager.CreateItem(CollectiblesJob.ChairRecipe), 1));
            CraftingCatalogJob.Open();
            // NextTab moves the main or the sub tab and returns the listing. The third call
            // reaches a sub category with no recipe, so all twelve slots are blank.
            Assert.Equal("Chair + 11 blank", CraftingCatalogJob.NextTab(main: true));
            Assert.Equal("Chair + 11 blank", CraftingCatalogJob.NextTab(main: false));
            Assert.Equal(" + 12 blank", CraftingCatalogJob.NextTab(main: false));
        }

        [Fact]
        public void HoldingSubmitOnTheIngredientPageCraftsTheChairAndTheResultPopupReportsSuccess()
        {
            var text = Run("craftingui");
            // Item names read through localization, which other tests may fill: only the amounts and the rest are checked.
            Assert.Contains(" 5/3, WitchMoney 80/50", text);
            Assert.Contains(" | Forest | 2 | 1", text);
            // One held submit uses 3 wood and 50 money, so 5 becomes 2 and 80 becomes 30. The
            // second try has only 2 of the 3 wood, so nothing is crafted and the page stays open.
            Assert.Contains("held submit: chairs 1, wood 2, money 30; result popup:", text);
            Assert.Contains("popup confirmed: [exit, success Chair], page open False", text);
            Assert.Contains("again with wood 2/3: chairs 1, popup False, page open True, []", text);
        }
    
        [Fact]
        public void QuillIndicatorsFollowTheSketchAndTheCooldownAndTheFirstSketchSendsTheMessage()
        {
            var lines = QuillJob.RunIndicators();
            Assert.Equal("targeted: guide touch, can interact True, prompt on, progress bar hidden, messages 0", lines[1]);
            // After 1 s of the 2 s sketch the bar is at 0.51. The prompt hides while drawing, and
            // the first message appears only after the sketch.
            Assert.Equal("drawing 1 s: guide hidden, can interact True, prompt off, progress bar 0.51, messages 0", lines[2]);
            Assert.Equal("after the sketch: guide hidden, can interact False, prompt off, progress bar hidden, messages 1", lines[4]);
            Assert.Equal("targeted again: guide clock 04:55, can interact False, prompt on, progress bar hidden, messages 1", lines[5]);
            // The colon of the clock is wrapped in a colour tag whose alpha is 00, so in this line
            // it is drawn invisible.
            Assert.Contains("04<color=#00000000>:</color>55", lines[6]);
        }

        [Fact]
        public void TheQuillDrawsACatOnlyOnceCatDrawingIsOnAndUnlocksItAndACreatureHeldToOneDrawingOnlyAgainAfterAReset()
        {
            // The cat cannot be drawn until cat drawing is unlocked, and it becomes unlocked only
            // once the sketch finishes.
            Assert.Equal(new[]
            {
                "cat drawing locked: can interact False, undrawable mark False, Milo unlocked False",
                "cat drawing unlocked: can interact True, undrawable mark False, Milo unlocked False",
                "sketched: Milo drawn in 2.0 s",
                "after the sketch: can interact False, undrawable mark False, Milo unlocked True",
            }, QuillJob.RunCat());
            // The undrawable mark shows only while a reset can still allow another drawing. At 2
            // of 2, a reset no longer re-enables the quill.
            Assert.Equal(new[]
            {
                "one-time creature: can interact True, undrawable mark False, drawn 0/2",
                "sketched: Butterfly drawn in 2.0 s",
                "after the sketch: can interact False, undrawable mark True, drawn 1/2",
                "reset: can interact True, undrawable mark False, drawn 1/2",
                "sketched again: Butterfly drawn in 2.0 s",
                "at the maximum: can interact False, undrawable mark False, drawn 2/2",
                "reset at the maximum: can interact False, undrawable mark False, drawn 2/2",
            }, QuillJob.RunOneTime());
        }

        [Fact]
        public void AUniqueCreatureCanBeSketchedAgainAtOnce()
        {
            QuillJob.Setup();
            // Setting the rarity to Unique must let two back-to-back sketches both succeed, so no
            // cooldown blocks the second one.
            Player.Rows.Set(QuillJob.Butterfly.GetComponent<TalviNex.Creature.EntityKindIdentifier>(), "_rarityType", TalviNex.Creature.EntityRarityType.Unique);
            Assert.StartsWith("Butterfly drawn", QuillJob.Sketch());
            Assert.StartsWith("Butterfly drawn", QuillJob.Sketch());
        }
    }
}
