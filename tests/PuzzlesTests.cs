/*
 * Checks content tables and puzzle props through their jobs. The tables cover presents and quests.
 * The props cover balloons, flame torches and circles, jump pads and gates, signal buttons, bells,
 * hanging anchors and floating stones. Report lines give the events a step logged after a colon,
 * then a state snapshot, so the text must match exactly. Direct tests call a job's Setup or Start
 * and then drive one prop by hand. They read the results through helpers such as State, Flush and
 * Jump; several jobs write to the log that BalloonJob keeps.
 */
using System.IO;
using System.Linq;
using TalviNex.Core.ContentDatabase;
using TalviNex.Player;
using Xunit;

namespace TalviNex.Tests
{
    public class PuzzlesTests
    {
        /// <summary>
        /// Fails unless the job returns 0, then hands back the raw report.
        /// </summary>
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString();
        }

        [Fact]
        public void PresentsMergeACharactersOwnEntriesOverTheGeneralOnes()
        {
            var text = Run("presents");
            // A character's own entries override the general ones for the same category or item. A
            // character without entries gets the general lists.
            Assert.Contains("Anna: categories Food=Love, Flowers=Like; items Rock=Neutral, Cake=Dislike;", text);
            Assert.Contains("Bob: categories Food=Like; items Rock=Hate;", text);
        }

        [Fact]
        public void PresentDataOfACharacterWithoutEntriesIsACopyOfTheGeneralLists()
        {
            // After the setup, GetPresentData must return copies. Clearing the returned lists
            // still leaves the next call with one definition for the second character and two
            // categories for the first.
            PresentsJob.Setup();
            var table = ContentDatabaseHandler.GetTable<NPCPresentTableAsset>("NPCPresentTableAsset");
            table.GetPresentData("Bob").PresentDefinitionInfos.Clear();
            table.GetPresentData("Anna").PresentCategoryInfos.Clear();
            Assert.Single(table.GetPresentData("Bob").PresentDefinitionInfos);
            Assert.Equal(2, table.GetPresentData("Anna").PresentCategoryInfos.Count);
        }

        [Fact]
        public void QuestTablesFindNotesByQuestCopiesAndChitchatTurnsUnreadAfterADay()
        {
            var text = Run("questtables");
            Assert.Contains("Chapter 1: A New Home: Bakery (copy), Fishing (copy)", text);
            // The Bakery quest's nodes are Start, Bake and Deliver, in that order, which the
            // sorting test below relies on.
            Assert.Contains("Bakery: \"Help Anna bake bread for the festival.\", rewards GoldIcon, FoodIcon, nodes Start, Bake, Deliver", text);
            Assert.Contains("NPC of the Bakery copy: Anna; of Fishing: none; Bob: none", text);
            Assert.Contains("quest page unlocked: False, note unlocked: False\nafter meeting: quest page unlocked: True, note unlocked: True", text);
            // A chitchat read at 09:00 on the fifth stays read through 20:00 that day and turns
            // unread at 09:00 the next day.
            Assert.Contains("chitchat never read: unread True\nread 09:00, now 1/3/5 20:00:00: unread False\nnow 1/3/6 09:00:00: unread True", text);
            // Fishing's friendship-2 condition is false until friendship reaches 2, and Bakery has
            // no such unlock.
            Assert.Contains("Fishing unlock: Friendship2 False\nFishing unlock at friendship 2: Friendship2 True; Bakery: none", text);
        }

        [Fact]
        public void ManualSortingKeepsOnlyTheListedNodesInTheListedOrder()
        {
            QuestTablesJob.Setup();
            var table = ContentDatabaseHandler.GetTable<QuestInfoTable>();
            var quest = QuestTablesJob.Bakery;
            // Builds an info for the Bakery quest, turns on manual sorting and lists Deliver
            // (index 2) and then Start (index 0).
            var info = new QuestInfoTable.QuestInfo(quest);
            Rows.Set(info, "_useManualSorting", true);
            info.QuestNodeIDs.Add(quest.nodeList[2].id);
            info.QuestNodeIDs.Add(quest.nodeList[0].id);
            // Replaces the table's quest infos with this one info, so the model is built from it
            // alone.
            Rows.Set(table, "_questInfos", new[] { info });
            // Only the listed nodes come back, in the listed order, so Bake is dropped.
            Assert.Equal(new[] { "Deliver", "Start" }, table.GetQuestInfoModel(quest).QuestNodes.Select(n => n.id.value));
        }
    
        [Fact]
        public void BalloonsFlyAtThePowerThresholdAndTheirFlamesAndFlightAreSaved()
        {
            var text = Run("balloon");
            // The first flame in balloon A both counts and activates it. The inflate events and
            // power 3 come with later flames.
            Assert.Contains("1st flame in A: BalloonA ManaFlameCountIncreased; BalloonA ActivateBegin; BalloonA ActivateComplete\n", text);
            Assert.Contains("BalloonA InflateBegin; BalloonA InflateComplete; power A 3\n", text);
            // Loaded with three flames the balloon is already inflated: the potion does not inflate it again.
            Assert.Contains("re-entered: BalloonA LoadCompletedActivate; A holds 3 flames\nheat potion (B has no flame): \n", text);
            // While the heat potion lasts, the first flame in balloon B is enough to fly it. It
            // ends at (12, 6, 1), and that position is loaded again on re-entry.
            Assert.Contains("1st flame in B while the potion lasts: BalloonB ManaFlameCountIncreased; fly begin;", text);
            Assert.Contains("fly complete at (12.00, 6.00, 1.00)", text);
            Assert.Contains("bridge: JointWest True, JointEast True", text);
            Assert.Contains("loaded flown, platform at (12.00, 6.00, 1.00)", text);
        }
    
        [Fact]
        public void ManaFlamesLightTorchesAndCirclesThatOpenTheShrineAndTheGate()
        {
            var text = Run("manaflames");
            // An unsolved bubble puzzle saved and loaded does not report itself solved.
            Assert.Contains("re-entered before any flame: \n", text);
            // The torch puzzle is solved and the door shown only once both torches are lit.
            Assert.Contains("flame in TorchLeft: TorchLeft lit; door hidden, cable off, gate closed", text);
            Assert.Contains("flame in TorchRight: TorchRight lit; TorchPuzzle solved; door shown", text);
            // The gate opens and its cable turns on only with the second circle lit, and this also
            // solves the bubble puzzle.
            Assert.Contains("flame in CircleWest: CircleWest lit; door shown, cable off, gate closed", text);
            Assert.Contains("flame in CircleEast: CircleEast lit; CaveGate opened; BubblePuzzle solved; door shown, cable on, gate open", text);
            // Re-entry restores every torch, circle, gate and puzzle, each reporting "loaded".
            Assert.Contains("re-entered: TorchLeft loaded lit; TorchRight loaded lit; TorchPuzzle loaded solved; CaveGate loaded open; CircleWest loaded lit; CircleEast loaded lit; BubblePuzzle loaded solved; door shown, cable on, gate open", text);
        }
    
        [Fact]
        public void JumpPadsJumpOnlyWithTheirConditionAndGatesCarryThePlayerAcross()
        {
            var text = Run("jumppads");
            // Without the feather potion the jump aims at the origin with power 0.5, fails and
            // leaves the landing marker shown. With the potion it reaches (2, 6).
            Assert.Contains("jump without the feather potion: jump to (0.00, 0.00, 0.00) (power 0.5, 0.3s); OnJumpStarted; OnJumpFailed; Ellie at (0.00, 0.00, 0.00), landing marker shown", text);
            Assert.Contains("jump with it: jump to (2.00, 6.00, 0.00) (power 3, 1s); OnJumpStarted; OnJumpSuccessed; Ellie at (2.00, 6.00, 0.00), landing marker hidden", text);
            // Each gate pauses input while it carries the player and releases it on arrival. The
            // cave mouth keeps input paused while its exit timeline plays.
            Assert.Contains("into GateWest: input paused True; Ellie at (40.00, 3.00, 0.00), input paused False", text);
            Assert.Contains("into GateEast: input paused True; Ellie at (-10.00, 0.00, 0.00), input paused False", text);
            Assert.Contains("into CaveMouth, 1 s on: input paused True, exit timeline Playing\n3 s later: input paused False", text);
        }

        [Fact]
        public void AJumpPadIgnoresJumpsUntilTheJumperLandsAndTheDestinationGateWaitsForTheTeleport()
        {
            JumpPadsJob.Start();
            // Applies the feather potion status for 60 s so the jump can succeed.
            JumpPadsJob.Ellie.GetComponentInChildren<StatusEffectHandler>().Apply(JumpPadsJob.Feather, StatusEffect.GiverType.Potion, null, 60f, null);
            JumpPadsJob.Pad.TryJump(JumpPadsJob.Ellie, "Jump");
            // This second try comes before the player has landed and must be ignored, so only one
            // "jump to" entry is logged.
            JumpPadsJob.Pad.TryJump(JumpPadsJob.Ellie, "Jump");
            UnityEngine.PlayerLoopRunner.RunSeconds(2);
            Assert.Single(BalloonJob.Log.FindAll(x => x.StartsWith("jump to")));
            var collider = JumpPadsJob.Ellie.GetComponent<UnityEngine.Collider2D>();
            // Entering GateWest starts the carry to (40, 3). Entering GateEast at once, while that
            // teleport runs, must not send her on, so she ends at GateWest's target.
            UnityEngine.GameObject.Find("GateWest").SendMessage("OnTriggerEnter2D", collider);
            UnityEngine.GameObject.Find("GateEast").SendMessage("OnTriggerEnter2D", collider);
            UnityEngine.PlayerLoopRunner.RunSeconds(2);
            Assert.Equal(new UnityEngine.Vector3(40, 3, 0), JumpPadsJob.Ellie.transform.position);
        }
    
        [Fact]
        public void SignalButtonsPressedToTheirWeightLightTheHubAndOpenTheGate()
        {
            var text = Run("signals");
            // A rock on the unlit blue button does nothing. Once that button has a flame, the rock
            // lowers its platform to 0.0 and turns its cable on.
            Assert.Contains("rock on the unlit blue button: ; platforms at 0.0/1.0, cables off/off, hub off, gate closed", text);
            Assert.Contains("flame in the blue button: ; platforms at 0.0/1.0, cables on/off, hub off, gate closed", text);
            // The yellow button needs weight 2: the player alone lowers its platform only to 0.5.
            // The bulk-up potion takes it to 0.0, lights the hub and opens the gate.
            Assert.Contains("Ellie on the lit yellow button (needs 2): ; platforms at 0.0/0.5, cables on/off, hub off, gate closed", text);
            Assert.Contains("bulk-up potion: gate opened; puzzle solved; platforms at 0.0/0.0, cables on/on, hub on, gate open; balance weight alpha 0", text);
            // Halfway through, the barrier still blocks at height 0.24, and it stops blocking only
            // at 0.
            Assert.Contains("the hall barrier opening, 1.5 s: ; height 0.24, blocking True\n3.5 s: barrier opened; height 0.00, blocking False; balance weight gone", text.Replace("\r", ""));
            Assert.Contains("re-entered: loaded solved; gate open, blue button lit True", text);
        }

        [Fact]
        public void BellsRingWithBellAndSignalAndEveryRingUnlocksTheBellGate()
        {
            var text = Run("bells");
            Assert.Contains("signal to the west tower, no bell: ; towers silent/silent, door closed", text);
            // A bell installed on a tower whose signal is on rings at once and raises the gate's
            // bell count.
            Assert.Contains("bell put into its receiver: TowerWest bell installed; gate counts 1 bells; TowerWest rang; towers rung/silent, door closed", text);
            Assert.Contains("gateposts (direction, off): PostLeft dir (-1, 0) False, PostUp dir (0, 1) False", text);
            // The second bell unlocks the gate, but the door opens only when the player enters the
            // sensor, which also turns the gateposts on.
            Assert.Contains("signal to the east tower (bell from the start): gate counts 2 bells; TowerEast rang; gate unlocked; towers rung/rung, door closed; FX trigger True, its sound event plays 1", text);
            Assert.Contains("Ellie in the sensor: door opened; towers rung/rung, door open; PostLeft dir (-1, 0) True, PostUp dir (0, 1) True; FX sounds 0, after its sound event 0", text);
            Assert.Contains("re-entered: gate loaded unlocked; towers rung/rung, door open", text);
        }

        [Fact]
        public void ASignalTurnedOffBeforeTheBellIsInstalledLeavesTheTowerSilent()
        {
            BellsJob.Start();
            SignalsJob.Flame("ButtonWest");
            // The rock turns the lit west button's signal on, and lifting it turns the signal off
            // again before the bell is installed.
            SignalsJob.StepOn("Rock", "ButtonWest");
            SignalsJob.StepOff("Rock", "ButtonWest");
            BellsJob.PutBell("TowerWest");
            // Only the installation is logged, so the tower does not ring from a signal that has
            // already ended.
            Assert.EndsWith("TowerWest bell installed; towers silent/silent, door closed", BellsJob.State());
        }

        [Fact]
        public void LiftingTheWeightOffAButtonTurnsItsSignalOff()
        {
            SignalsJob.Start();
            SignalsJob.Flame("ButtonBlue");
            SignalsJob.StepOn("Rock", "ButtonBlue");
            // With the rock on, the blue platform is down at 0.0 and its cable on.
            Assert.EndsWith("platforms at 0.0/1.0, cables on/off, hub off, gate closed", SignalsJob.State());
            SignalsJob.StepOff("Rock", "ButtonBlue");
            // Lifting the rock raises the platform back to 1.0 and turns the cable off.
            Assert.EndsWith("platforms at 1.0/1.0, cables off/off, hub off, gate closed", SignalsJob.State());
        }
    
        [Fact]
        public void AHangingAnchorSinksToThePlayersWeightAndRisesWhenSheDrops()
        {
            var text = Run("hanging");
            // The player's weight of 2 sinks the anchor so that she hangs at y 6. On the action
            // key she lands, and the anchor goes back to 0 with the rope end at 10.
            Assert.Contains("hang: anchor at weight 2 (Heavy); Ellie at (0.00, 6.00, 0.00), hanging True", text);
            Assert.Contains("action key: anchor at weight 0 (0); landed at (0.00, 0.00, 0.00); rope end at 10.0, hanging False", text);
            // With the diet potion her weight is 1, so the anchor sinks less and she hangs at y 8.
            Assert.Contains("diet potion, hang: anchor at weight 1 (Light); Ellie at (0.00, 8.00, 0.00), hanging True", text);
            // The weight prop reports both the player and a rock snapped onto it, each with its
            // weight.
            Assert.Contains("weight prop, Ellie hangs (diet potion on): WeightProp hears Ellie hang, weight Light; Ellie at (20.00, 5.00, 0.00), hang interactable shown False\nshe lets go: WeightProp hears Ellie let go; Ellie at (20.00, 0.00, 0.00)\na rock snapped to the prop: WeightProp hears Rock hang, weight Light; rock under PropHangPoint", text);
        }
    
        [Fact]
        public void AFloatingStoneLitByAFlameCarriesThePlayerAlongItsPathsInTurn()
        {
            var text = Run("floatingstones");
            Assert.Contains("on the unlit stone: ; stone at (0.00, 0.00, 0.00), Ellie at (0.00, 0.00, 0.00), open Left", text);
            // Each ride on the lit stone takes the next path: ToIsland to (12, 4), then ToShore
            // back to the origin. The open side flips between Right and Left.
            Assert.Contains("on its circle: ToIsland travelled; stone at (12.00, 4.00, 0.00), Ellie at (12.00, 4.00, 0.00), open Right", text);
            Assert.Contains("on its circle again: ToShore travelled; stone at (0.00, 0.00, 0.00), Ellie at (0.00, 0.00, 0.00), open Left", text);
            Assert.Contains("re-entered: FloatingStone loaded lit;", text);
            Assert.Contains("the ferry switch, loaded without a flame, takes one: True", text);
            Assert.Contains("flames in the ferry stone and its switch, Ellie on the switch: FerryStone lit; switch activated; FerryToSwitch travelled; ferry at (30.00, 0.00, 0.00)", text);
            Assert.Contains("cube slot opened, cube dropped in: slot open; cube snapped; slot activated; cube snapped True", text);
            // An apple does nothing. The first heat potion melts the ice to alpha 0, and a second
            // one finds nothing to melt and logs nothing.
            Assert.Contains("an apple thrown on the ice: ; ice alpha 1\na heat potion thrown on the ice: ice melting; ice melted; ice alpha 0\nanother heat potion: \n", text);
            // The pillar sinks under the player and rises once she steps off. The arrows show
            // which way it can move next, and both are hidden while she stands on it at the
            // bottom.
            Assert.Contains("0.5 s on the pillar, arrows up/down alpha 0.0/1.0\nEllie lands on the pillar: pillar GoingDownStarted; pillar GoingDownStopped; pillar top at 0.0, Ellie at 0.0, arrows up/down alpha 0.0/0.0\n" +
                "0.5 s after stepping off, arrows up/down alpha 1.0/0.0\nshe steps off: pillar GoingUpStarted; pillar GoingUpStopped; pillar top at 3.0", text.Replace("\r", ""));
            Assert.Contains("re-entered: ferry switch lit True", text);
        }
    
        [Fact]
        public void ATorchPuzzleLoadedWithOneTorchLitStaysUnsolved()
        {
            ManaFlamesJob.Setup();
            // Lights only TorchLeft, then re-enters the scene so the torch is loaded from its
            // saved state.
            ManaFlamesJob.Snap("TorchLeft");
            BalloonJob.Reenter(ManaFlamesJob.Scene);
            Assert.Equal("TorchLeft lit; TorchLeft loaded lit", BalloonJob.Flush());
            // With one torch, the puzzle must not load as solved, and the door stays hidden.
            Assert.StartsWith("door hidden", ManaFlamesJob.State());
        }
    
        [Fact]
        public void AJumpPadTriedByAnObjectThatCannotJumpStaysFreeForTheNextJumper()
        {
            JumpPadsJob.Start();
            // A crate with only an ObjectParent cannot jump. The player's next jump must still run
            // and report the same failed jump as the no-potion case, so the pad was not left busy.
            JumpPadsJob.Pad.TryJump(new UnityEngine.GameObject("Crate", typeof(ObjectParent)), "Jump");
            Assert.StartsWith("jump to (0.00, 0.00, 0.00) (power 0.5, 0.3s); OnJumpStarted; OnJumpFailed", JumpPadsJob.Jump());
        }
    }
}
