// The workbench machines' animation signals. The juicer and the kneader are props of the house, placed by its
// grid space (the juicer's craft is logged under its prop's ID). The juicer's animated child plays its 2 s working clip, whose
// events (through JuicerAnimationSignalForwarder) speed the clip up to the juicer's working speed (3) while it pulls
// and back to 1 after; the kneader's working clip fires its gas flush (KneaderAnimationSignalForwarder), which sets the
// kneader's trigger only past the first tenth of a step. Prints the animator speed as the juice plays and the trigger.
// A roaster's timer (RoasterTimer, 2 s for 3 coffee from beans) shows on its timer UI (ManufactureTimerUIViewModel):
// the gauge fills with the beans' icon, at the end the coffee's icon and the complete text, and taking it out hides it.
using System.IO;
using Opsive.Shared.Events;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using TalviNex.Core.ContentDatabase;
using TalviNex.Manufacture.Module;
using TalviNex.UI.Manufacture.ViewModels;
using TMPro;
using UnityEngine.UI;
using Opsive.UltimateInventorySystem.Crafting;
using TalviNex.Manufacture;
using UnityEngine;

namespace TalviNex.Player
{
    public static class MachineSignalsJob
    {
        /// <summary>The machine's animated child gets its controller (a working clip with the given events) and its forwarder.</summary>
        static Animator Animated<T>(ManufactureMachine machine, float length, params (float time, string function)[] events) where T : Component
        {
            var clip = new AnimationClip { name = "Working", length = length };
            foreach (var (time, function) in events) clip.AddEvent(new AnimationEvent { time = time, functionName = function });
            var animator = machine.transform.Find("Animator").GetComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController { clips = new[] { clip, new AnimationClip { name = "Idle", length = 1f } } };
            animator.gameObject.AddComponent<T>();
            return animator;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            // Placed as the manufacture job places its machines.
            GridBuildingJob.Setup(() =>
            {
                WorkbenchStatsJob.Placeable<JuicerMachine>("JuicerProp");
                WorkbenchStatsJob.Placeable<KneaderMachine>("KneaderProp", "AnimatorParameter_flushGasTrigger", Animator.StringToHash("FlushGas"));
                return null;
            }, () => ManufactureJob.Setup());
            var inventory = InventoryUtility.PlayerInventory;
            inventory.AddItem(ManufactureJob.Flour, 6);

            var juicer = WorkbenchStatsJob.Place<JuicerMachine>("JuicerProp", 0);
            juicer.WorkingSpeed = 3f;
            var logged = "nothing";
            LogManager.OnLogWritten += log => { if (log is Log_CraftIngredient c) logged = $"{c.ItemID} x{c.ItemCount} from {c.CostID} x{c.CostCount} by {c.ToolID}"; };
            var juicing = Animated<JuicerAnimationSignalForwarder>(juicer, 2f, (0.5f, "AnimationEvent_StartPulling"), (1.5f, "AnimationEvent_FinishPulling"));
            EventHandler.ExecuteEvent<string, CraftingRecipe, int>("Juicing", juicer.InstanceID, ManufactureJob.Recipe("Paste", ManufactureJob.Flour, 1, ManufactureJob.Dough, 1), 1);
            var speeds = "";
            float last = -1;
            for (int frame = 0; frame < 150; frame++)
            {
                PlayerLoopRunner.RunFrames(1);
                if (juicing.speed != last) speeds += $" {juicing.speed} at clip time {juicing.GetCurrentAnimatorStateInfo(0).normalizedTime * 2f:0.0} s;";
                last = juicing.speed;
            }
            output.WriteLine($"juicer (working speed 3), animator speed:{speeds} juiced {inventory.GetItemAmount(ManufactureJob.Dough)} dough, logged {logged}");

            var kneader = WorkbenchStatsJob.Place<KneaderMachine>("KneaderProp", 1);
            kneader.WorkingSpeed = 1f;
            var kneading = Animated<KneaderAnimationSignalForwarder>(kneader, 0.5f, (0.05f, "AnimationEvent_FlushGasTrigger"), (0.4f, "AnimationEvent_FlushGasTrigger"));
            EventHandler.ExecuteEvent<string, CraftingRecipe, int>("Kneading", kneader.InstanceID, ManufactureJob.Recipe("Knead", ManufactureJob.Flour, 2, ManufactureJob.Dough, 1), 1);
            PlayerLoopRunner.RunFrames(5);
            output.WriteLine($"kneader {kneader.State}, progress {kneader.Progress:0.00}, flush early in the step: trigger {kneading.GetBool("FlushGas")}");
            PlayerLoopRunner.RunSeconds(0.35f);
            output.WriteLine($"kneader progress {kneader.Progress:0.00}, flush later in the step: trigger {kneading.GetBool("FlushGas")}");

            // The roaster prop: its timer and, above it, the timer UI.
            ItemDefinition Item(string name)
            {
                var item = ItemDefinition.Create(name, ItemCategory.Create("Roasting"));
                var icon = Sprite.Create(null, new Rect(0, 0, 16, 16), Vector2.zero);
                icon.name = name + "Icon";
                item.Attributes.SetAttribute(new Attribute<Sprite>(InventoryPredefinedRule.ITEM_ICON_NAME_ATTRIBUTE_NAME, icon));
                return item;
            }
            var roaster = new GameObject("Roaster");
            roaster.SetActive(false);
            roaster.AddComponent<ObjectParent>();
            var timer = UIJobs.Child(roaster, "Timer").AddComponent<RoasterTimer>();
            var ui = UIJobs.Child(roaster, "TimerUI");
            var view = UIJobs.Add<ManufactureTimerUIViewModel>(ui, "_timerGaugeView", UIJobs.Child(ui, "Gauge").AddComponent<Image>(), "_craftIconView", UIJobs.Child(ui, "Icon").AddComponent<Image>(),
                "_quantityTextView", UIJobs.Child(ui, "Quantity").AddComponent<TextMeshProUGUI>(), "_timerCanvas", ui.AddComponent<Canvas>(), "_completeTextView", UIJobs.Child(ui, "Complete"));
            ui.GetComponent<Canvas>().enabled = false;
            roaster.SetActive(true);
            string Shown()
            {
                Component Part(string name) => ui.transform.Find(name).GetComponent(name == "Quantity" ? typeof(TextMeshProUGUI) : typeof(Image));
                var icon = ((Image)Part("Icon")).sprite;
                return $"shown {ui.GetComponent<Canvas>().enabled}, gauge {((Image)Part("Gauge")).fillAmount:0.00}, icon {(icon ? icon.name : "none")}, quantity '{((TextMeshProUGUI)Part("Quantity")).text}', complete {ui.transform.Find("Complete").gameObject.activeSelf}";
            }
            var ended = 0;
            timer.OnTimerEnd += () => ended++;
            timer.StartTimer(Item("Beans"), Item("Coffee"), 3, UnityEngine.Time.time, UnityEngine.Time.time + 2f);
            PlayerLoopRunner.RunSeconds(1f);
            output.WriteLine($"roasting, 1 s of 2: {Shown()}");
            PlayerLoopRunner.RunSeconds(1.2f);
            output.WriteLine($"roasted (timer ended {ended}): {Shown()}");
            timer.FinishTimer();
            output.WriteLine($"taken out: running {timer.IsRunning}, {Shown()}");
            return 0;
        }
    }
}
