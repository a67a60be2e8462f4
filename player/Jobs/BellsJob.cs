// The signal puzzle's bell half: two bell towers in the Star Sea Cave. A tower rings when it has its bell and its
// button sends a signal: the first has no bell until one is put into its item receiver, the second has one from the
// start. Each ring reaches the bell gate through the connector, which lights one indicator a ring; with every
// indicator lit the gate unlocks and, when Ellie stands in its sensor (a ring while she is in asks again; she steps
// out before the last one, in after it), opens: its two gateposts (facing left and up) turn off. The gate's effect
// sounds on its clip's event until the bell group fades. Towers and gate are saved with the scene.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Core.ContentDatabase.Puzzle;
using TalviNex.Core.EventTriggerArea;
using TalviNex.Puzzles.StarSeaCave;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Player
{
    public static class BellsJob
    {
        public const string Scene = "StarSeaCaveBells";
        /// <summary>
        /// This is the same list object as BalloonJob.Log, so BalloonJob.Flush prints and clears
        /// these entries too.
        /// </summary>
        static readonly List<string> Log = BalloonJob.Log;
        public static ItemDefinition Bell;

        static BellTower Tower(string name, Transform root, SignalButton button, bool initialBell, List<Object> savables)
        {
            // The receiver is built inactive so its inventory, storage box and checker all have
            // their fields set before any of them wakes.
            var receiver = new GameObject(name + "Receiver", typeof(Inventory));
            receiver.SetActive(false);
            receiver.transform.SetParent(root, false);
            // One fixed-size Main collection becomes the inventory's only collection, and
            // PutBell's AddItem lands in it.
            Rows.Set(receiver.GetComponent<Inventory>(), "m_ItemCollections", new List<ItemCollection> { new FixedSizeItemCollection { Name = "Main", Purpose = ItemCollectionPurpose.Main } });
            var box = receiver.AddComponent<ItemStorageBox>();
            Rows.Set(box, "_storageID", name + "Receiver");
            var checker = receiver.AddComponent<ItemStorageBoxCorrectItemChecker>();
            Rows.Set(checker, "_itemStorageBox", box);
            // The checker accepts only the Bell definition, so Build must register Bell before any
            // tower is made.
            Rows.Set(checker, "_requiredItemDefinition", Bell);
            Rows.Set(checker, "_onCheckHasCorrectItem", new UnityEvent());
            receiver.SetActive(true);
            // The button is the tower's only transmitter. initialBell decides whether it can ring
            // before a bell is put into the receiver.
            var tower = BalloonJob.Add<BellTower>(name, root, "_signalTransmitters", new SignalTransmitterBase[] { button }, "_hasInitialBell", initialBell,
                "_bellItemChecker", checker, "_itemReceiverInteractable", receiver.AddComponent<TalviNex.Interaction.Interactable>(), "_spriteRenderersToDisappear", new SpriteRenderer[0]);
            ((UnityEvent<BellTower>)Setup.Get(tower, "_onBellInstall")).AddListener(t => Log.Add(t.name + " bell installed"));
            ((UnityEvent<BellTower>)Setup.Get(tower, "_onBellRingEnd")).AddListener(t => Log.Add(t.name + " rang"));
            var saver = tower.gameObject.AddComponent<BellTowerSaver>();
            Rows.Set(saver, "_bellTower", tower);
            // Tower savers join the same savables list that SignalsJob.Button receives, so all of
            // them end up on the root's one AutoSaveApplier.
            savables.Add(saver);
            return tower;
        }

        public static void Build()
        {
            // The inventory system is cleared before Bell is registered again, so each build works
            // against a newly created definition.
            InventorySystemManager.Clear();
            InventorySystemManager.RegisterItemDefinition(Bell = ItemDefinition.Create("Bell", ItemCategory.Create("Puzzle")));
            new GameObject("Ellie", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(ObjectParent)) { tag = "Player" };
            // Two rocks tagged WeightObject, one stepped onto each button in Run.
            new GameObject("Rock", typeof(Rigidbody2D), typeof(BoxCollider2D)) { tag = "WeightObject" };
            new GameObject("Rock2", typeof(Rigidbody2D), typeof(BoxCollider2D)) { tag = "WeightObject" };
            var root = new GameObject("BellPuzzle").transform;
            var savables = new List<Object>();
            // The west tower has a Blue button at x 0 and no bell; the east tower has a Yellow
            // button at x 6 and a bell from the start.
            Tower("TowerWest", root, SignalsJob.Button("ButtonWest", root, new Vector3(0, 0, 0), SignalType.Blue, 1, savables), false, savables);
            Tower("TowerEast", root, SignalsJob.Button("ButtonEast", root, new Vector3(6, 0, 0), SignalType.Yellow, 1, savables), true, savables);
            Setup.Notifications();
            // Depth 2 fills the gate's nested references. Its transmitter list is empty, so no
            // button signals the gate directly.
            var gate = BalloonJob.Add<SignalGate>("BellDoor", root, 2, "_signalTransmitters", new SignalTransmitterBase[0], "_obstacleCollider", new GameObject("BellDoorBlock").AddComponent<BoxCollider2D>());
            ((Component)Setup.Get(gate, "_obstacleCollider")).transform.SetParent(((Component)Setup.Get(gate, "_witchBarrier")).transform, false);
            var gateSaver = gate.gameObject.AddComponent<SignalGateSaver>();
            Rows.Set(gateSaver, "_signalGate", gate);
            savables.Add(gateSaver);
            var bellGroup = new GameObject("BellGroup");
            bellGroup.transform.SetParent(root, false);
            // Direction is a nested enum parsed by name, so Left and Up must be member names of
            // it; each post also gets its own disappearing sprite object.
            foreach (var post in new[] { "Left", "Up" })
                BalloonJob.Add<SignalGatepost>("Post" + post, gate.transform, "_doorDirection", System.Enum.Parse(Rows.Nested(typeof(SignalGatepost), "Direction"), post),
                    "_disappearObject", new GameObject("Post" + post + "Sprite").AddComponent<DisappearObject>());
            var fx = BalloonJob.Add<BellSignalGateFX>("BellGateFX", root, "_fxAudioID", "BellGateFX");
            // The effect gets a LocationalAudioPlayer to play its BellGateFX sound through.
            Rows.Set(fx, "_locationalAudioPlayer", fx.gameObject.AddComponent<TalviNex.AudioControl.LocationalAudioPlayer>());
            // There are two indicators, one per tower, so two rings light every indicator.
            var bellGate = BalloonJob.Add<BellSignalGate>("BellGate", root, "_signalGate", gate, "_bellGroup", bellGroup, "_bellSignalGateFX", fx, "_bellIndicators", new[] {
                BalloonJob.Add<BellIndicator>("IndicatorWest", bellGroup.transform), BalloonJob.Add<BellIndicator>("IndicatorEast", bellGroup.transform) });
            ((UnityEvent<BellSignalGate, int>)Setup.Get(bellGate, "_onBellCountIncreased")).AddListener((g, n) => Log.Add($"gate counts {n} bells"));
            ((UnityEvent<BellSignalGate>)Setup.Get(bellGate, "_onUnlocked")).AddListener(g => Log.Add("gate unlocked"));
            ((UnityEvent<BellSignalGate>)Setup.Get(bellGate, "_onLoadUnlocked")).AddListener(g => Log.Add("gate loaded unlocked"));
            ((UnityEvent<SignalGate>)Setup.Get(gate, "_onOpenCompleted")).AddListener(g => Log.Add("door opened"));
            BalloonJob.Add<BellSignalConnector>("BellConnector", root);
            BalloonJob.Add<BellSignalGateSensor>("BellSensor", root, "_bellSignalGates", new[] { bellGate });
            // Every saver collected above (buttons, towers, gate) applies through one
            // AutoSaveApplier on the root, in the order they were added.
            Rows.Set(root.gameObject.AddComponent<AutoSaveApplier>(), "_savables", savables.ToArray());
        }

        public static void Start()
        {
            BalloonJob.Fresh();
            // BulkUp is set before Boot.Start runs Build, so it is ready when the scene is built.
            SignalsJob.BulkUp = Rows.Asset<ForceSleepShieldStatusEffectDefinition>("BulkUpPotion");
            Boot.Start(Scene, s => Build());
            PlayerLoopRunner.RunFrames(2);
        }

        /// <summary>The bell put into a tower's item receiver, which checks what it holds.</summary>
        public static void PutBell(string tower)
        {
            var receiver = GameObject.Find(tower + "Receiver");
            // A new Bell item, count 1, goes into the receiver's inventory. The checker's event is
            // then run by hand, as the receiver's interaction would.
            receiver.GetComponent<Inventory>().AddItem(new ItemInfo(InventorySystemManager.CreateItem(Bell), 1));
            receiver.GetComponent<ItemStorageBoxCorrectItemChecker>().InvokeHasCorrectItemEvent();
            // Three seconds let the bell install and the ring it allows finish.
            PlayerLoopRunner.RunSeconds(3);
        }

        static string Rung(string tower) => GameObject.Find(tower).GetComponent<BellTower>().IsBellRung ? "rung" : "silent";

        /// <summary>
        /// Flush empties the shared log, so each State call shows only the events since the
        /// previous one.
        /// </summary>
        public static string State() => $"{BalloonJob.Flush()}; towers {Rung("TowerWest")}/{Rung("TowerEast")}, door {(GameObject.Find("BellDoor").GetComponent<SignalGate>().IsCompleted ? "open" : "closed")}";

        /// <summary>
        /// Reads each post's private animator: dirX and dirY give its facing, and TurnOff whether
        /// it is off.
        /// </summary>
        static string Posts() => string.Join(", ", new[] { "PostLeft", "PostUp" }.Select(p => (p, a: (Animator)Setup.Get(GameObject.Find(p).GetComponent<SignalGatepost>(), "_animator"))).Select(((string p, Animator a) x) =>
            $"{x.p} dir ({x.a.GetFloat("dirX")}, {x.a.GetFloat("dirY")}) {x.a.GetBool("TurnOff")}"));

        /// <summary>The gate effect's clip reaching its sound event; the count of that sound played so far.</summary>
        static int FxEvent()
        {
            // SendMessage calls the animation event method by name, standing in for the clip's
            // event.
            GameObject.Find("BellGateFX").SendMessage("AnimationEvent_PlayEffectWhenBellRing");
            // The count of BellGateFX objects playing after the event.
            return AudioController.GetPlayingAudioObjects("BellGateFX").Count;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Start();
            output.WriteLine($"gateposts (direction, off): {Posts()}");
            // The sensor's trigger message is sent by hand with Ellie's collider, so she counts as
            // inside before any ring.
            GameObject.Find("BellSensor").SendMessage("OnTriggerEnter2D", GameObject.Find("Ellie").GetComponent<Collider2D>());
            // A flame and then a rock on the west button send its signal; with no bell in the west
            // tower yet, there is nothing to ring.
            SignalsJob.Flame("ButtonWest");
            SignalsJob.StepOn("Rock", "ButtonWest");
            output.WriteLine($"signal to the west tower, no bell: {State()}");
            PutBell("TowerWest");
            output.WriteLine($"bell put into its receiver: {State()}");
            // Ellie leaves the sensor before the last ring, so the gate can unlock without
            // opening.
            GameObject.Find("BellSensor").SendMessage("OnTriggerExit2D", GameObject.Find("Ellie").GetComponent<Collider2D>());
            SignalsJob.Flame("ButtonEast");
            SignalsJob.StepOn("Rock2", "ButtonEast");
            output.WriteLine($"Ellie out of the sensor, signal to the east tower (bell from the start): {State()}; FX trigger {((Animator)Setup.Get(GameObject.Find("BellGateFX").GetComponent<BellSignalGateFX>(), "_animator")).GetBool("Play")}, its sound event plays {FxEvent()}");
            // Entering again makes the sensor ask the gate again. Four seconds let the door open
            // and the posts turn off.
            GameObject.Find("BellSensor").SendMessage("OnTriggerEnter2D", GameObject.Find("Ellie").GetComponent<Collider2D>());
            PlayerLoopRunner.RunSeconds(4);
            output.WriteLine($"Ellie in the sensor: {State()}; {Posts()}; FX sounds {AudioController.GetPlayingAudioObjects("BellGateFX").Count}, after its sound event {FxEvent()}");
            // On reload the gate's saver restores its state, which the _onLoadUnlocked listener
            // logs.
            BalloonJob.Reenter(Scene);
            output.WriteLine($"re-entered: {State()}");
            return 0;
        }
    }
}
