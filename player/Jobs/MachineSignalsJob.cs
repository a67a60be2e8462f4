// Job (073): the workbench machines' animation signals. The juicer's animated child plays its 2 s working clip, whose
// events (through JuicerAnimationSignalForwarder) speed the clip up to the juicer's working speed (3) while it pulls
// and back to 1 after; the kneader's working clip fires its gas flush (KneaderAnimationSignalForwarder), which sets the
// kneader's trigger only past the first tenth of a step. Prints the animator speed as the juice plays and the trigger.
using System.IO;
using Opsive.Shared.Events;
using Opsive.UltimateInventorySystem.Crafting;
using TalviNex.Manufacture;
using TalviNex.Manufacture.Module.Progression;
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
            ManufactureJob.Setup();
            var inventory = InventoryUtility.PlayerInventory;
            inventory.AddItem(ManufactureJob.Flour, 6);

            var juicer = ManufactureJob.Machine<JuicerMachine>("Juicer", new GameObject().AddComponent<RealTimeProgressionModule>());
            juicer.WorkingSpeed = 3f;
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
            output.WriteLine($"juicer (working speed 3), animator speed:{speeds} juiced {inventory.GetItemAmount(ManufactureJob.Dough)} dough");

            var kneader = ManufactureJob.Machine<KneaderMachine>("Kneader", new GameObject().AddComponent<RealTimeProgressionModule>(),
                "<MaxCraftingQuantity>k__BackingField", 3, "<WorkingSpeed>k__BackingField", 1f, "<StepPerSecond>k__BackingField", 1f, "<TotalSteps>k__BackingField", 4,
                "AnimatorParameter_flushGasTrigger", Animator.StringToHash("FlushGas"));
            var kneading = Animated<KneaderAnimationSignalForwarder>(kneader, 0.5f, (0.05f, "AnimationEvent_FlushGasTrigger"), (0.4f, "AnimationEvent_FlushGasTrigger"));
            EventHandler.ExecuteEvent<string, CraftingRecipe, int>("Kneading", kneader.InstanceID, ManufactureJob.Recipe("Knead", ManufactureJob.Flour, 2, ManufactureJob.Dough, 1), 1);
            PlayerLoopRunner.RunFrames(5);
            output.WriteLine($"kneader {kneader.State}, progress {kneader.Progress:0.00}, flush early in the step: trigger {kneading.GetBool("FlushGas")}");
            PlayerLoopRunner.RunSeconds(0.35f);
            output.WriteLine($"kneader progress {kneader.Progress:0.00}, flush later in the step: trigger {kneading.GetBool("FlushGas")}");
            return 0;
        }
    }
}
