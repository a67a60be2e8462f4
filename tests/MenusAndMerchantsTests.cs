// Popups, settings, save browser, merchants, fishing flow, tool wheel.
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using PixelCrushers.DialogueSystem;
using TalviNex.Player;
using UnityEngine;
using Xunit;

namespace TalviNex.Tests
{
    public class MenusAndMerchantsTests
    {
        /// <summary>
        /// Runs before each test and gives it its own TALVINEX_DATA folder under the temp path,
        /// named by a fresh GUID.
        /// </summary>
        public MenusAndMerchantsTests() => System.Environment.SetEnvironmentVariable("TALVINEX_DATA",
            Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));

        /// <summary>
        /// Runs a job with no arguments and no input keys, asserts exit code 0, and returns its
        /// printed report.
        /// </summary>
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString();
        }

        [Fact]
        public void ToolWheelEquipsByDigitOrSubmitAndSkipsUnavailableTools()
        {
            var text = Run("toolwheel");
            Assert.Contains("tab: in hand Hand, wheel open, map UI.ToolSelector, list visible True", text);
            // A digit picks a tool whether the wheel is open or closed. Picking in the open wheel
            // also closes it and switches the map back to Playing.
            Assert.Contains("digit 2 in the open wheel: in hand FishingRod, wheel closed, map Playing", text);
            // The net is unavailable, so digit 3 leaves the rod in hand.
            Assert.Contains("digit 3 (net, unavailable): in hand FishingRod", text);
            Assert.Contains("digit 4 with the wheel closed: in hand Quill, wheel closed, map Playing, list visible False", text);
            // Moving left through the open wheel passes over the unavailable net and ends on the
            // rod.
            Assert.Contains("tab, left twice, enter: in hand FishingRod, wheel closed", text);
        }
    
        [Fact]
        public void SettingsTakeThePlayersKeysWrapTabsChangeTargetedRowsAndSaveOnClose()
        {
            // A first run: nothing saved yet.
            System.Environment.SetEnvironmentVariable("TALVINEX_DATA", Path.Combine(Path.GetTempPath(), "TalviNexTests", System.Guid.NewGuid().ToString("N")));
            var output = new StringWriter();
            // One input per line, and a 'wait 2' line counts as an input of its own. This matters
            // for the indexes into lines[] below.
            var keys = "right\nright\nenter\nleft\nesc\ndown\nenter\nleft\nesc\nright\nenter\nright\nesc\ndown\nenter\nright\nesc\ndown\nenter\nup\nenter\ndown\nenter\ndown\nenter\nwait 2\nenter\nwait 2\nup\nesc\n";
            Assert.Equal(0, Jobs.Run("settings", new string[0], new StringReader(keys), output));
            var text = output.ToString();
            // Only the per-input state lines contain ': open '. lines[0] is the state on opening,
            // and lines[n] follows the n-th input line.
            var lines = text.Split('\n').Where(l => l.Contains(": open ")).ToArray();
            Assert.StartsWith("opened: open True, tab SoundTab, page SoundPage, selected Music, targeted none, map UI; music 1 (category 1), effects 1/1, screen mode FullScreen", lines[0]);
            Assert.EndsWith("HUD hidden 1", lines[0].TrimEnd());
            Assert.StartsWith("right: open True, tab DisplayTab, page DisplayPage, selected ScreenMode, targeted none", lines[1]);
            // A second right from the Display tab returns to the Sound tab, so the tabs wrap.
            Assert.StartsWith("right: open True, tab SoundTab, page SoundPage, selected Music", lines[2]);
            // Enter targets Music and left lowers it from 1 to 0.9. Escape in lines[5] drops the
            // target but keeps the value.
            Assert.Contains("selected Music, targeted Music, map UI; music 0.9 (category 0.9), effects 1/1", lines[4]);
            Assert.Contains("tab SoundTab, page SoundPage, selected Music, targeted none", lines[5]);
            Assert.Contains("targeted Effects, map UI; music 0.9 (category 0.9), effects 0.9/0.9", lines[8]);
            // Right on the targeted screen mode changes FullScreen to Windowed at 1920x1080.
            Assert.Contains("targeted ScreenMode, map UI; music 0.9 (category 0.9), effects 0.9/0.9, screen mode Windowed (1920x1080 Windowed)", lines[12]);
            Assert.Contains("selected Monitor, targeted Monitor", lines[16]);
            Assert.Contains("selected Item 2: 1920 x 1080", lines[19]);
            // Inside the resolution list, up from the 1920 x 1080 item followed by enter applies
            // 1600x900 and clears the target.
            Assert.Contains("selected Resolution, targeted none, map UI; music 0.9 (category 0.9), effects 0.9/0.9, screen mode Windowed (1600x900 Windowed)", lines[21]);
            Assert.Contains("selected VSync, targeted none, map UI; music 0.9 (category 0.9), effects 0.9/0.9, screen mode Windowed (1600x900 Windowed), vsync False", lines[23]);
            Assert.Contains("selected Terms, targeted none, map UI; music 0.9 (category 0.9), effects 0.9/0.9, screen mode Windowed (1600x900 Windowed), vsync False, data consent True", lines[28]);
            // Cancel on VSync (its ToggleItem) closes the menu too.
            Assert.StartsWith("up: open True, tab DisplayTab, page DisplayPage, selected VSync", lines[29]);
            // Closing hands the input map back to Gameplay and sets HUD hidden from 1 to 0.
            Assert.StartsWith("esc: open False, tab DisplayTab, page DisplayPage, selected none, targeted none, map Gameplay", lines[30]);
            Assert.EndsWith("HUD hidden 0", lines[30].TrimEnd());
            // The 0.9 music level saved on close is read back on the next start, and reset puts it
            // back to 1.
            Assert.Contains("next start: music 0.9 (category 0.9)", text);
            Assert.Contains("reset: music 1 (category 1)", text);
        }

        [Fact]
        public void ConfirmPopupRunsTheButtonAtTheHideOrAfterTheCloseAsAsked()
        {
            var text = Run("popups");
            // The yes button runs at the hide, while the popup is still open. The no button runs
            // only after the popup has closed.
            Assert.Contains("confirm, yes: shown: > Yes | No | Quit the game?; yes: popup open; complete close: popup closed; selected Menu", text);
            Assert.Contains("confirm, no after the popup has closed: shown: > Yes | No | Quit the game?; no: popup closed; complete close: popup closed", text);
        }

        [Fact]
        public void EscapePopupBlocksYesDuringCooldownOrEventsAndRunsTheEscapeOnce()
        {
            var text = Run("popups");
            Assert.Contains("escape, ready: Uses left: <color=#FF0000>2</color> | Wait <color=#FF0000>0</color> s | Escape to the last gate?; yes reachable True", text);
            Assert.Contains("yes: closed, escaped 1", text);
            Assert.Contains("Go back to the witch's house?; yes reachable True", text);
            // During the cooldown the popup shows the wait in seconds and blocks yes. When it
            // ends, yes is reachable again with one use left.
            Assert.Contains("cooldown 2: Uses left: <color=#FF0000>1</color> | Wait <color=#FF0000>2</color> s | You cannot escape yet.; yes reachable False", text);
            Assert.Contains("cooldown over: Uses left: <color=#FF0000>1</color> | Wait <color=#FF0000>0</color> s | Escape to the last gate?; yes reachable True", text);
            // With no uses left yes is still offered, leading to falling asleep instead.
            Assert.Contains("No escapes left: you will fall asleep.; yes reachable True", text);
            Assert.Contains("You cannot escape now.; yes reachable False", text);
            // Across the whole report the escape runs only once.
            Assert.Contains("escaped 1 time(s)", text);
        }

        [Fact]
        public void ChapterWithASaveClosesThePopupAndLoadsIt()
        {
            var text = Run("chapters");
            Assert.Contains("chapter 2 selected: popup open: Chapter 1: The Old Forest | Help the cats find the lost bell. | > Chapter 2: Starsea Cave | > Coming soon. | Chapter 2: Starsea Cave | Coming soon.", text);
            // Chapter 2 has no save to load, so submitting it leaves the popup open.
            Assert.Contains("chapter 2 submitted: popup open", text);
            // Chapter 1 has a save, so submitting it closes the popup and loads that save's day.
            Assert.Contains("chapter 1 submitted: popup closed; picked Chapter 1: The Old Forest; day 1000/4/12", text);
        }

        [Fact]
        public void SavesShowTheProgressPanelAndAreListedNewestFirstInBatches()
        {
            var text = Run("savebrowser");
            Assert.Contains("no saves: saves found False, loading panel False", text);
            Assert.Contains("save of day 2: while saving progress open True, paused True; after it False, paused False", text);
            // Saves are listed newest first. The first batch reads metadata for two of them and
            // leaves the third unread until the preload fills it in.
            Assert.Contains("first batch: 0: 1000/3/3 09:30:00, version 4.29.0.0 | 1: 1000/3/2 09:30:00, version 4.29.0.0 | 2: not read", text);
            Assert.Contains("after the preload: 0: 1000/3/3 09:30:00, version 4.29.0.0 | 1: 1000/3/2 09:30:00, version 4.29.0.0 | 2: 1000/3/1 09:30:00", text);
        }
    
        [Fact]
        public void MerchantTradesMoveGoodsAndMoneyWithinStockAndHerPurchaseLimit()
        {
            var text = Run("merchant");
            Assert.Contains("Anna's stock: Herb x5, Gem x1; the witch has 1500 WitchMoney, Shell x10", text);
            Assert.Contains("buy 3 Herb at 10: done -> stock Herb x2, Gem x1; 1470 WitchMoney, Shell x10, Herb x3", text);
            Assert.Contains("buy 2 Gem at 160: StockIssue", text);
            Assert.Contains("restocked: Herb x5, Gem x1", text);
            Assert.Contains("sell 2 Herb at 6: done -> 1302 WitchMoney, Shell x10, Herb x3, Gem x1; <sprite name=WitchMoney>28", text);
            // The Gem at 128 exceeds the 28 still allowed, so no money moves.
            Assert.Contains("sell 1 Gem at 128: PurchaseLimit -> 1302 WitchMoney", text);
            // Selling 3 Herb at 6 adds 18: 1302 becomes 1320, and the allowance drops from 28 to
            // 10.
            Assert.Contains("sell 3 Herb at 6: done -> 1320 WitchMoney, Shell x10, Gem x1; <sprite name=WitchMoney>10", text);
        }
    
        [Fact]
        public void RestockTrimsASurplusAndWaitsForItsCondition()
        {
            MerchantJob.Setup();
            var daily = MerchantJob.Anna.GetComponent<Inventory>().GetItemCollection("Daily");
            var herb = daily.GetAllItemStacks().First(s => s.Item.ItemDefinition == PricesJob.Herb).Item;
            // The four extra herbs bring the Daily collection to 9 against a stock of 5.
            daily.AddItem(herb, 4);
            DialogueLua.SetVariable("AnnaRestock", false);
            // With the restock Lua variable false, the refresh keeps all 9. Once it is true, the
            // next refresh trims back to 5.
            MerchantJob.Anna.RefreshCatalog(true);
            Assert.Equal(9, daily.GetItemAmount(herb));
            DialogueLua.SetVariable("AnnaRestock", true);
            MerchantJob.Anna.RefreshCatalog(true);
            Assert.Equal(5, daily.GetItemAmount(herb));
        }

        [Fact]
        public void PurchaseLimitRefusesUnknownLevelsAndRefillsOnANewLevel()
        {
            MerchantJob.Setup();
            var limiter = MerchantJob.Anna.PurchaseLimiter;
            limiter.LimitLevel = 2;
            // Level 2 is not accepted, so LimitLevel stays at 0.
            Assert.Equal(0, limiter.LimitLevel);
            Assert.Equal("구매 제한 없음.", limiter.GetSamplePurchaseLimitInformationString());
            MerchantJob.Buy(PricesJob.Gem, 1);
            MerchantJob.Buy(PricesJob.Herb, 5);
            limiter.LimitLevel = 1;
            Assert.Equal("sell 1 Gem at 128: PurchaseLimit", MerchantJob.Sell(PricesJob.Gem, 1));
            // At level 1 the 5 Herb at 6 cost 30 and fit the allowance, while the Gem at 128 does
            // not. That leaves 10 of 40.
            Assert.Equal("sell 5 Herb at 6: done", MerchantJob.Sell(PricesJob.Herb, 5));
            Assert.EndsWith(">10 남음.", limiter.GetSamplePurchaseLimitInformationString());
            limiter.LimitLevel = 1;
            // Setting level 1 again refills the allowance to 40.
            Assert.EndsWith(">40 남음.", limiter.GetSamplePurchaseLimitInformationString());
        }

        [Fact]
        public void ASaveOfAnUnreadableVersionIsListedWithoutItsData()
        {
            SaveBrowserJob.Setup();
            SaveBrowserJob.Save(1);
            Application.version = "unknown build";
            SaveBrowserJob.Save(2);
            // The version is restored before loading, so the save written under it still reads.
            // The save written under the other version is listed first (newest) with no metadata.
            Application.version = TitleScene.Version;
            var lines = SaveBrowserJob.Load();
            Assert.Contains("first batch: 0: no metadata | 1: 1000/3/1 09:30:00, version " + TitleScene.Version, lines);
        }
    
        [Fact]
        public void FishingFlowCatchesTheBitingFishOnlyWhenHookedInTime()
        {
            var text = Run("fishingflow");
            // Casting at x 9 finds nothing to fish and returns the map to Playing.
            Assert.Contains("cast at x 9: map UI.Fishing while casting; nothing to fish here, map Playing", text);
            // Hooking before the bite ends fishing with an empty bag.
            Assert.Contains("hooked before the bite: map Playing, fishing False, bag []", text);
            Assert.Contains("bite: True\nhooked: map Mashing", text);
            Assert.Contains("mashing: success; map UI; bag [Carp x1]; result Carp [★]", text);
            Assert.Contains("fishing True, loop effect looping\nOK on the result: fishing ended 1 time(s), fishing False, map Playing, loop effect reset", text);
            Assert.Contains("carp caught 1 time(s)", text);
            var lines = text.Split('\n').ToList();
            // The gamepad section is found by its first line, and the cancel line must come right
            // after it.
            var pad = lines.FindIndex(l => l.StartsWith("with a gamepad"));
            Assert.Equal("with a gamepad, bite: True, rumble 0.3 0.6", lines[pad]);
            // The catch ended, so the next cast started from the player's map and a cancel hands that back.
            Assert.Equal("escape: fishing False, map Playing, rumble 0 0", lines[pad + 1]);
            // The bite rumbles at 0.3 and 0.6, and hooking stops the rumble.
            Assert.Contains("bite: True, rumble 0.3 0.6\nhooked: rumble 0 0", text);
            Assert.Contains("rumble at the catch 0.8 0.8, after 0 0\nOK on the result: fishing ended 1 time(s), fishing False", text);
            Assert.Contains("she falls asleep (fade-out) while fishing: fishing False", text);
            // Once asleep no bite comes, and space returns the map to Playing.
            Assert.Contains("asleep: bite False\nasleep, space: map Playing, fishing False", text);
        }
    
        [Fact]
        public void BrewingResultsShowTheBonusAndWhatIsLeftAndWaitForThePlayer()
        {
            var text = Run("brewingresult");
            Assert.Contains("success: Brewed by hand | Sleep Potion_Name | 87 | +2, bonus shown True; closed, brewing goes on True", text);
            // Both results wait for the player to close them, and brewing goes on afterwards.
            Assert.Contains("failure: Brewed automatically, left: Deficient, Disabled, hidden; closed, brewing goes on True", text);
        }
    
        [Fact]
        public void BrewingResultWithoutAnAnimatorClosesAndGivesTheSelectionAndMapBack()
        {
            BrewingResultJob.Setup();
            var prefab = Resources.Load<GameObject>("DefaultPopupPrefabs/BrewingSuccessPopup");
            // Without an animator controller the popup has no closing animation, yet it must still
            // close and hand back the selection and the input map.
            prefab.GetComponent<Animator>().runtimeAnimatorController = null;
            var map = TalviNex.GameInputManager.PlayerInput.currentActionMap.name;
            var text = BrewingResultJob.Show(TalviNex.UI.BrewingFlowUI.Views.BrewingSuccessPopup.Show(true, BrewingResultJob.Potion, 3, 2, 87, false,
                prefab.GetComponent<TalviNex.UI.BrewingFlowUI.Views.BrewingSuccessPopup>()), () => "shown");
            Assert.Equal("shown; closed, brewing goes on True", text);
            // Closing restores the action map that was current before the popup and selects the
            // BrewingPot object.
            Assert.Equal(map, TalviNex.GameInputManager.PlayerInput.currentActionMap.name);
            Assert.Equal("BrewingPot", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject?.name);
        }

        [Fact]
        public void FinishedDeliveryPaysAndClosesTheOrderOnlyAfterThePopupCloses()
        {
            var text = Run("deliverycomplete");
            Assert.Contains("shown: Coins x120 | Baker Bertha; order open True, the witch has 0 coins", text);
            // The 120 coins are paid and the order closed in the callback after the popup, not
            // when it is shown.
            Assert.Contains("callback after: order open False, the witch has 120 coins", text);
        }
    
        [Fact]
        public void TimePickerWrapsAtItsBoundsAndHandsBackThePickedTime()
        {
            var text = Run("popups");
            // Each listed value is a step of the picker. The last one is handed back formatted as
            // 18:00.
            Assert.Contains("time picker: 17:40, 17:50, 9:0, 18:0, 18:0; picked 18:00", text);
        }
    
        [Fact]
        public void RandomBoxRevealsBeforeItClosesAndGivesTheItemOnceClosed()
        {
            var text = Run("randomitembox");
            Assert.Contains("opening: name ???, paused True, bag []", text);
            Assert.Contains("closed early: name ???, paused True, bag []", text);
            // Once revealed, the name is anything but ???, while the bag stays empty and the game
            // stays paused.
            Assert.Matches(@"revealed: name (?!\?\?\?)[^,]+, paused True, bag \[\]", text);
            // The item reaches the bag only after the popup is gone and the game unpaused.
            Assert.Contains("closed: popup gone, paused False, bag [Gem x1]", text);
        }
    
        [Fact]
        public void ScrollingWithTheWheelClosedSkipsUnavailableToolsAndOnlyFlashesTheList()
        {
            ToolWheelJob.Setup();
            // A scroll with the wheel closed moves from the hand to the rod and shows the list
            // briefly.
            ToolWheelJob.Scroll();
            Assert.Equal(Tool.Type.FishingRod, ToolWheelJob.Tools.CurrentToolType);
            Assert.True(ToolWheelJob.List.GetComponent<CanvasGroup>().alpha > 0);
            // The next scroll passes over the unavailable net to the quill, and by 1 s later the
            // list is hidden again.
            ToolWheelJob.Scroll();
            PlayerLoopRunner.RunSeconds(1);
            Assert.Equal(Tool.Type.Quill, ToolWheelJob.Tools.CurrentToolType);
            Assert.Contains("wheel closed, map Playing, list visible False", ToolWheelJob.State());
        }
    
        [Fact]
        public void APurchaseBeyondThePurseMovesNothing()
        {
            MerchantJob.Setup();
            // Removing 1495 leaves 5 WitchMoney, below the 10 one Herb costs. The buy fails with
            // CurrencyIssue and neither the stock nor the purse changes.
            MerchantJob.Witch.GetComponent<Opsive.UltimateInventorySystem.Exchange.CurrencyOwner>().RemoveCurrency(MerchantJob.WitchMoney, 1495);
            Assert.Equal("buy 1 Herb at 10: CurrencyIssue", MerchantJob.Buy(PricesJob.Herb, 1));
            Assert.Equal("Herb x5, Gem x1", MerchantJob.Stock());
            Assert.Equal("5 WitchMoney, Shell x10", MerchantJob.Purse());
        }
    }
}
