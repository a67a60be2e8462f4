// Screens opened as the game opens them and worked with the player's keys (the store, ...).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    /// <summary>
    /// Drives game screens through named jobs fed with key scripts, and a few checks build the
    /// screen objects directly.
    /// </summary>
    public class ScreensTests
    {
        /// <summary>
        /// Each line of keys is a step for the job, such as "wait 1", "enter" or "dump", and args
        /// go to the job. The '\r' characters are removed so expected "\n" strings match either
        /// line ending.
        /// </summary>
        static string Run(string job, string keys, params string[] args)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, args, new StringReader(keys), output));
            return output.ToString().Replace("\r", "");
        }

        [Fact]
        public void StoreBuysAndSellsThroughItsPanelsQuantityPickerAndConfirmMenu()
        {
            // Two right arrows raise the quantity from 1 to 3, and the dumps print the quantity
            // picker and then the confirm menu.
            var text = Run("store", "wait 1\nenter\nwait 1\nrightArrow\nrightArrow\ndump\nenter\nwait 1\ndump\nenter\nwait 1\nescape\n");
            Assert.Contains("OpenStore(purchase, Anna): done", text);
            // "Herb(_Name)?" accepts either the string-table key or its text, and "\\?" matches a
            // literal question mark.
            Assert.Matches("\n3\nHerb(_Name)?\n10\n× 5\n1500\nHow many\\?", text);
            Assert.Contains("> Yes\nNo\n", text);
            Assert.Contains("3 for <sprite name=WitchMoney>30, all right?", text);
            // Three herbs at 10 cost 30, so the purse goes from 1500 to 1470 and the stock from 5
            // to 2.
            Assert.Contains("stock Herb x2, Gem x1; purse 1470 WitchMoney, Shell x10, Herb x3; store open False, dialogue paused False", text);
            // Selling: the bag's shells, No cancels the first offer, Yes sells on the second.
            text = Run("store", "wait 1\nenter\nwait 1\nenter\nwait 1\nrightArrow\nenter\nwait 1\ndump\nenter\nwait 1\nenter\nwait 1\nenter\nwait 1\ndump\nescape\n", "sales");
            Assert.Contains("What a shame.", text);
            // One shell sold leaves 9 of 10. The purse grows from 1500 to 1515, so a shell sells
            // for 15.
            Assert.Matches("> (Shell_Name|Sea\\s*Shell)\n> 9\n", text);
            Assert.Contains("Thanks! More to sell?", text);
            Assert.Contains("purse 1515 WitchMoney, Shell x9; store open False", text);
            // A purse of 20 (the last argument) can't pay for three herbs at 10.
            text = Run("store", "wait 1\nenter\nwait 1\nrightArrow\nrightArrow\nenter\nwait 1\nenter\nwait 1\ndump\nescape\n", "20");
            Assert.Contains("\n20\nYou can't afford that.\n", text);
            // A refused purchase leaves both the stock and the purse unchanged.
            Assert.Contains("stock Herb x5, Gem x1; purse 20 WitchMoney, Shell x10; store open False", text);
            // A bag of one slot (after the purse), which her shells fill, takes no herb.
            text = Run("store", "wait 1\nenter\nwait 1\nenter\nwait 1\nenter\nwait 1\ndump\nescape\n", "1500", "1");
            Assert.Contains("\nYour bag is full.\n", text);
            // Both arguments go to the job: the purse and then the bag size.
            Assert.Contains("stock Herb x5, Gem x1; purse 1500 WitchMoney, Shell x10; store open False", text);
        }

        [Fact]
        public void StoreOfAMerchantWithNoCurrencyStaysClosedAndTheNextStoreOpens()
        {
            // Anna's merchant row loses its currency: the store refuses softly, pausing nothing, and opens once it has one.
            StoreJob.Setup();
            // Anna's merchant row is looked up, and its currency is kept so it can be restored.
            var info = Core.ContentDatabase.ContentDatabaseHandler.QueryUniqueKeyTable<Core.ContentDatabase.MerchantInfo>(kvp => kvp.Item1 == "Anna").First();
            var currency = info.Currency;
            Rows.Set(info, "Currency", null);
            StoreJob.Open("purchase");
            // With no currency the store does not open, and the dialogue is not paused either.
            Assert.EndsWith("store open False, dialogue paused False", StoreJob.State());
            Rows.Set(info, "Currency", currency);
            StoreJob.Open("purchase");
            Assert.EndsWith("store open True, dialogue paused True", StoreJob.State());
            // Closes the store opened by the second call.
            StoreJob.Controller.Close();
        }

        [Fact]
        public void StoreSellsThroughTheNewInventoryPageWhenItsOptionIsOn()
        {
            var text = Run("store", "wait 1\nenter\nwait 1\nrightArrow\nrightArrow\nenter\nwait 1\ndump\nenter\nwait 1\ndump\nescape\nwait 1\n", "newsales");
            Assert.Contains("OpenStore(sales, Anna): done", text);
            // Two right arrows offer 3 shells at 15 each, 45 in all.
            Assert.Contains("I'll give <sprite name=WitchMoney>45 for 3.\n> Yes\nNo\n", text);
            Assert.Matches("Thanks! More to sell\\?\n(.*\n)*> 7\n", text);
            // Ten shells less 3 sold leave 7, and 1500 + 45 gives 1545. The inventory page is
            // closed along with the store.
            Assert.Contains("purse 1545 WitchMoney, Shell x7; store open False, dialogue paused False; page open False", text);
        }

        [Fact]
        public void RandomCataloguesDrawSeededStockFromTheirTablesAndTheMerchantSaverLoadsItBack()
        {
            var text = Run("randomstock", "", "kinds", "2");
            var drawn = "Brooms [StockOakBroomRed x1, StockStarBroom x1]; Recipes [StockLampRecipe x1, StockStoolRecipe x1]; " +
                "Furniture [StockBench x1, StockStool x1]; Themes [StockStool x2, StockThroneGold x2]";
            // Each catalogue lists its drawn goods with counts. With the same seed argument the
            // draw repeats, so exact lists can be compared.
            Assert.Contains("created: Weekly [Gem x2, Herb x4, Shell x3]; " + drawn, text);
            // After saving, every catalogue is destroyed, so the load has to rebuild its stock.
            Assert.Contains("saved, destroyed: Weekly none; Brooms none; Recipes none; Furniture none; Themes none", text);
            // The merchant saver loads the stock back unchanged and marks every kind as sold.
            Assert.Contains("loaded (priority -99): Weekly [Gem x2, Herb x4, Shell x3]; " + drawn + "; sells Brooms True, Recipes True, Furniture True, Themes True", text);
        }

        [Fact]
        public void ThemeCatalogueThatPicksAColourKeepsTheThemesUncolouredGoods()
        {
            // A castle seat with no colour reform row beside the throne, whose gold the castle picks.
            RandomStockJob.AddKinds();
            // A prop asset in the castle theme under the seats subcategory.
            var chair = Rows.Asset<GridBuildingSystem.PropData>("StockChair", "ID", "StockChair", "SubCategoryGUID", "seats", "ThemeGuid", "castle");
            // The prop database's private static Initialize is called again with every existing
            // asset plus the chair, so the chair becomes a known prop.
            typeof(GridBuildingSystem.PropDatabase).GetMethod("Initialize", BindingFlags.NonPublic | BindingFlags.Static, new[] { typeof(IEnumerable<GridBuildingSystem.GridBuildingAsset>) })
                .Invoke(null, new object[] { GridBuildingSystem.PropDatabase.AllGridBuildingAssets.Cast<GridBuildingSystem.GridBuildingAsset>().Append(chair).ToArray() });
            // The category and definition ids are used as given.
            var item = ItemDefinition.Create("StockChair", InventorySystemManager.GetItemCategory(3370104515u), 7310u);
            // The PropID attribute ties the inventory item to the chair prop.
            item.Attributes.SetAttribute(new Attribute<string>("PropID", "StockChair"));
            InventorySystemManager.RegisterItemDefinition(item);
            // Every good of the drawn themes (meadow and castle, seed 2), so none is left to the draw.
            Rows.Set(RandomStockJob.Kinds[3], "ItemPickCountGlobalVariableID", 0);
            // Seeding Unity's random generator makes the drawn themes repeat.
            UnityEngine.Random.InitState(2);
            GameplayIngredients.Callable.Call(CatalogActionsJob.Create);
            // The chair sits among the castle goods with the same count of 2 as the rest.
            Assert.EndsWith("Themes [StockBench x2, StockChair x2, StockLamp x2, StockStool x2, StockThroneGold x2]", RandomStockJob.KindsStock());
        }

        [Fact]
        public void NotificationPresentersShowRewardZoneQuestHeaderAndTutorialAsTheGameSendsThem()
        {
            // Three dumps, 3 seconds apart, capture what each presenter shows.
            var text = Run("notifications", "dump\nwait 3\ndump\nwait 3\ndump\n", "presenters");
            // First the zone's name in the large centre (the quest's acceptance waits), the header, the tutorial, the reward.
            Assert.StartsWith("The lost cat\nErrand\nWhispering Forest\nHold the key to run.\n+250\n", text);
            // 3 s on: the acceptance in the centre, the tutorial gone.
            Assert.Contains("+250\nThe lost cat\nErrand\nErrand\nThe lost cat\nThe lost cat\nErrand\n", text);
            // The third dump, 3 seconds after the second, shows the same lines as the second.
            Assert.EndsWith("The lost cat\nErrand\nErrand\nThe lost cat\nThe lost cat\nErrand\n", text);
        }

        [Fact]
        public void SideNotificationLineMovesInItsTravelTime()
        {
            var go = new UnityEngine.GameObject("Line", typeof(UnityEngine.RectTransform));
            var line = go.AddComponent<TalviNex.TweenableUIElement>();
            Rows.Set(line, "_rectTransform", go.GetComponent<UnityEngine.RectTransform>());
            line.SetUp(2f, UnityEngine.AnimationCurve.Linear(0f, 0f, 1f, 1f));
            // Moves the line from x = 0 to x = 100 over the 2-second travel time set just before,
            // following a linear curve.
            line.SetRoute(UnityEngine.Vector2.zero, new UnityEngine.Vector2(100f, 0f), true);
            line.EnableTween(true);
            UnityEngine.PlayerLoopRunner.RunSeconds(1f);
            // Halfway through the time, a linear curve gives half the distance, 50, within 0.5.
            Assert.Equal(50f, line.RectTransfrom.anchoredPosition.x, 0.5f);
            UnityEngine.PlayerLoopRunner.RunSeconds(1.2f);
            // At 2.2 s, past the 2-second travel time, the line must rest at 100.
            Assert.Equal(100f, line.RectTransfrom.anchoredPosition.x, 0.5f);
        }

        [Fact]
        public void PopupHelpersOpenTheirPopupsAndRunTheirButtonEvents()
        {
            // Each popup is opened by name, dumped and answered. The tips popup is paged with
            // right arrows.
            var text = Run("popuphelpers", "show text\nwait 1\ndump\nenter\nwait 1\nshow two\nwait 1\ndump\nrightArrow\nenter\nwait 1\n" +
                "show tips\nwait 1\ndump\nenter\nrightArrow\ndump\nrightArrow\ndump\nenter\nwait 1\ndump\nshow keyword\nwait 1\ndump\nenter\nwait 1\n");
            // The tips popup: enter on the first page does not close it; the close guide shows on the last page only.
            Assert.Equal("The door is locked.\ntext-only popup: OK\n> Sleep\nStay up\nRest until morning?\ntwo-button popup: right (Stay up)\n" +
                "Tip 1: brew at the pot\nTip 2: sell at the store\nTip 3: sleep to save\n[Enter] Close\nStarmoss (keyword)\nkeyword popup: OK\n", text);
        }

        [Fact]
        public void TipsDotsPlacedInThePrefabMarkTheOpenPage()
        {
            // One right arrow moves the tips popup to its second page.
            Run("popuphelpers", "show tips\nwait 1\nrightArrow\n");
            var dots = UnityEngine.Object.FindObjectOfType<TalviNex.UI.Core.UVMP.Components.DotIndicatorUIView>().GetComponentsInChildren<UnityEngine.UI.Image>();
            // A null sprite joins as an empty name. The middle of three dots is selected on the
            // second page.
            Assert.Equal("Dot Selected Dot", string.Join(" ", dots.Select(d => d.sprite?.name)));
        }

        [Fact]
        public void MapPopupShowsNormalObstacleAndQuestMarkersInTheirGroupsPansOnTheArrowsAndClosesOnCancel()
        {
            var text = Run("minimap", "dump\nright\nright\nup\n", "markers");
            // Each marker is listed with its group, icon and map position.
            Assert.Contains("markers [Obstacle BoulderIcon at (-6.4, 9.6); Normal WellIcon at (0, 0); Gate LockedGate at (-16, -9.6); Quest LostCatIcon at (22.4, -3.2); Player WitchIcon at (16, 6.4)]", text);
            Assert.Contains("\nWhispering Forest\nafter the keys: Whispering Forest, map ForestMap at (-49, 9.1), ", text);
            // While the map is open, the game is paused, the HUD hidden and the map updated. A
            // separate run that presses escape restores all three.
            Assert.EndsWith("; paused True, HUD shown False, map updated True\n", text);
            Assert.EndsWith("after the keys: closed, paused False, HUD shown True, map updated False\n", Run("minimap", "esc\nwait 2\n", "markers"));
        }

        [Fact]
        public void BrewingPageListsOnlyTheTutorialsImportantRecipe()
        {
            var text = Run("brewingpage", "dump\n", "tutorial");
            // After AddImportantRecipe, the All recipes tab lists a single entry shown as "?".
            Assert.Contains("Lua AddImportantRecipe(GlowPotionRecipe), opened: tabs [All, Quest, Forest, Rainbow] on 'All recipes': [?]", text);
            Assert.EndsWith("All recipes\n> ?\n", text);
        }

        [Fact]
        public void BrewingPageRepairKeyOpensThePotRepairWhichReopensThePageOnClose()
        {
            var text = Run("brewingpage", "r\nrightArrow\nrightArrow\nhold enter x\nhold enter 1.2\nwait 2\nescape\nwait 2\n", "repair");
            // The hold duration must parse as a number, so "x" is refused with the parse error.
            Assert.Contains("hold enter x: refused, The input string 'x' was not in a correct format.", text);
            Assert.Contains("r: repair page open True, brewing page open False, input paused True\nr: rows Whetstone 0/3; preview Basement pot | 400 / 1000 | + 0", text);
            Assert.Contains("hold enter 1.2: rows Whetstone 0/1; preview Basement pot | 460 / 1000", text);
            // Two whetstones raise the pot from 400 to 460, which leaves 1 of 3. Closing the
            // repair page reopens the brewing page, then input resumes.
            Assert.EndsWith("pot durability 460, whetstones 1, brewing page open True, repair page open False\npage closed: input paused False\n", text);
        }

        [Fact]
        public void QuestHudBlockSubmittedWithEnterAsksForTheConsolidatedQuestPage()
        {
            var text = Run("questhud", "downArrow\ndump\nenter\nwait 1\n", "submit");
            // Down arrow moves the selection from Side to Main before Enter submits.
            Assert.Contains("quest view: HUD Moss(Side) Fish(Main), selected Moss\n", text);
            Assert.Contains("Side\n> Main\n", text);
            // Submitting closes the HUD and asks for the consolidated 'Quest' page rather than
            // opening the journal.
            Assert.EndsWith("HUD open False; consolidated page 'Quest'; opening [DefaultUI/ConsolidateUI]; journal open False\n", text);
        }

        [Fact]
        public void SavedGameLoadRunsTheSRankTutorialCheckerWhichShowsTheRankUpNotice()
        {
            var text = Run("encyclopedia", "dump\n", "srank");
            // Loading a save with a first S rank and an unplayed tutorial plays Slime's tier-up
            // animation.
            Assert.Contains("first S rank 'Slime', S rank tutorial played False\nloaded: Slime's tier-up animation True, latest page Slime\n", text);
            Assert.Matches("latest page Slime\n(Slime_Name|Slime)\n", text);
        }

        [Fact]
        public void NpcQuestPageRowJumpsTheRunningConversationToTheQuestsEntryAndCancelClosesThePage()
        {
            var text = Run("npcquestpage", "enter\nwait 1\nesc\nwait 1\n", "keys");
            // Enter on the page's row jumps the conversation from entry #0 to entry #12. Escape
            // closes the page and leaves the dialogue unpaused.
            Assert.Contains("conversation at #0 'Ellie! Got a minute?'; played: done\npage: A Cake for Anna In progress;", text);
            Assert.Contains("page: closed; conversation at #12 'Did you bake the cake?', dialogue paused False", text);
            Assert.Contains("Lua MarKDeliveryQuestDataAsInitialized(Anna): initialized True", text);
            // Also checked directly after the job, against the dialogue manager's own state.
            Assert.False(PixelCrushers.DialogueSystem.DialogueManager.isPaused);
        }

        [Fact]
        public void DeliveryViewerShowsTheOrdersTitleOfferingsAndReward()
        {
            var text = Run("delivery", "dump\n", "viewer");
            // Item and currency names come from the string tables, which other tests fill too.
            Assert.StartsWith("OpenDeliveryViewer(AppleOrder): open True\nApples for the pie\n", text);
            // The trailing $ makes the close report the last output line.
            Assert.Matches(" x5\n100 [^\n]+\nCloseDeliveryViewer: open False\n$", text);
        }

        [Fact]
        public void ADeliveryViewerOpenedAsTheSceneLoadsStaysShownAndClosesAndOpensAgain()
        {
            // The viewer is opened from the callback as the scene loads.
            DeliveryJob.Viewers(() => DeliveryManager.OpenDeliveryViewer("AppleOrder"), "DeliveryViewer");
            UnityEngine.PlayerLoopRunner.RunFrames(2);
            var viewer = UIManager.GetRootUI("DefaultUI").GetUIController<DeliveryViewerUI>();
            Assert.True(viewer.IsOpened && viewer.gameObject.activeSelf);
            DeliveryManager.CloseDeliveryViewer();
            DeliveryManager.OpenDeliveryViewer("AppleOrder");
            // After closing and opening again, the controller is open and its GameObject active.
            Assert.True(viewer.IsOpened && viewer.gameObject.activeSelf);
        }
    }
}
